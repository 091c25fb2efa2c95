/*
 * Keeps child textures in slots numbered by their names and darkens or restores group C. It plays
 * each texture's color tween forward or in reverse, and ignores calls that repeat the current
 * state.
 */
using System;
using UnityEngine;

public class AvatorEffectMain : MonoBehaviour {

	//並び順が依存しているところあり
	public enum AVATOR_GROUP 
	{
		/// <summary>
		/// Each group is an offset (OW) plus a count (NUM), so group C covers slots 8 to 11.
		/// </summary>
		OW_A =   0,
		NUM_A =  4,
		OW_B =   4,
		NUM_B =  4,
		OW_C =   8,
		NUM_C =  4,
	};
	
	UITexture[] pool;
	
	bool isDark;

	void Awake()
	{
		UITexture[] tList = transform.GetComponentsInChildren<UITexture>();
		pool = new UITexture[tList.Length];
		for( int i = 0; i < pool.Length; i++ )
		{
			// The slot is the number after the first underscore, so "x_9" goes to slot 9; the
			// numbers must run from 0 to the child count minus one.
			int idxNo = int.Parse( tList[ i ].name.Split( '_' )[ 1 ] );
			pool[ idxNo ] = tList[ i ];
		}
		
		isDark = false;
	}
	
	public void ExecColorDarkGrpC( bool flag_ )
	{
		if( isDark == flag_ )
		{
			return;
		}
		
		isDark = flag_;
		
		if( isDark )
		{
			for( int i = 0; i < (int)AVATOR_GROUP.NUM_C; i++ )
			{
				TweenColor tween = pool[ i + (int)AVATOR_GROUP.OW_C ].transform.GetSafeComponent<TweenColor>();
				tween.PlayForward();
			}
		}
		else
		{
			for( int i = 0; i < (int)AVATOR_GROUP.NUM_C; i++ )
			{
				TweenColor tween = pool[ i + (int)AVATOR_GROUP.OW_C ].transform.GetSafeComponent<TweenColor>();
				tween.PlayReverse();
			}
		}
	}
}
