/*
 * Creates one shared T on the first GetInstance call and returns that same instance afterwards.
 * Destroy drops the reference, so the next call builds a new one.
 */
using UnityEngine;

//--------------------------------------------------------
//
// 	Singleton のテンプレートクラス
//
//--------------------------------------------------------
public class Singleton<T> where T : class, new()
{
	//メンバ変数
	private static T m_instance = null;


    public static T GetInstance()
	{
		if( null == m_instance )
		{
			m_instance = new T();
		}

		return m_instance;
	}
 
	//--------------------------------------------------------
	//メモリー解放
	//--------------------------------------------------------
	public static void Destroy()
	{
		m_instance = null;
	}
}
