/*
 * Keeps one instance of T per type that survives scene loads. GetInstance finds an existing object
 * or creates one on demand and caches it. Awake then compares each new component with that
 * instance and destroys any duplicate.
 */
using System;
using UnityEngine;

public class MonoSingleton<T> : Base where T : Base {

	static private T m_instance;

	static public T GetInstance() {
		if( m_instance == null ) {
			Type classType = typeof(T);
			// 生成済みならそれを使用する
			m_instance = (T) FindObjectOfType(classType);	
			if( m_instance == null ) {
				// 生成されていなけれご自身で生成する
				string className = classType.ToString();	// クラス名の取得
				// Listing T among the new GameObject's components adds T when the object is built,
				// so GetComponent below can find it.
				GameObject obj = new GameObject(className, new [] { classType } );
				m_instance = obj.GetComponent<T>();
				if( m_instance == null )
					Debug.LogError("Problem during the creation of " + className, obj);
			}
			if (m_instance != null) {
				DontDestroyOnLoad(m_instance);
			}
		}
		return m_instance;
	}
	
	protected void Awake() {
		CheckInstance();
	}

	protected bool CheckInstance() {
		if ( this == GetInstance()) {
			return true;
		} else {
			Destroy(this);
			return false;
		}
	}

	protected void OnApplicationQuit() {
		Destroy(this);
	}
}
