/*
 * Shared helpers for scene classes: an assert that only runs when DEBUG is defined and that logs
 * and throws, and a destroy helper that also nulls the caller's field.
 */
using UnityEngine;
using System.Diagnostics;	//ConditionalAttribute
using Dorbetor;
using System;

//各シーンのベースになるクラス
//全シーンで使うであろう共通処理を書いておく
public class Base:MonoBehaviour
{
	//アサート
	[ConditionalAttribute("DEBUG")]
	protected static void Assert( bool _isCond , string _msg ){
		if( !_isCond ){
			Log.e(_msg);
			throw new Exception();
		}
	}
	//=========================================

	//指定したオブジェクトを安全に削除 （nullを入れる）
	protected static void SafeDestroy<T>( ref T _obj ) where T : MonoBehaviour{
		if( _obj != null ){
			Destroy(_obj);
			_obj	=	null;
		}
	}
}
