/*
 * Lays out a fixed set of objects as a vertical list inside a scroll view when the component
 * starts. It also holds button handlers that only log their own names.
 */
using UnityEngine;

public class ScrollListSetting : MonoBehaviour {

	public UIScrollView scrollView;
	public GameObject[] SortObjectList;
	public float ObjectDrawStart = -20.0f;
	public float ObjectDrawHeight = 45.0f;
	
	// Use this for initialization
	void Awake () {
	}

	// Use this for initialization
	void Start () {
		if( scrollView != null )
		{
			// 個別の登録オブジェクト毎に位置指定してあげる
			for( int i = 0; i < SortObjectList.Length; i++ )
			{
				GameObject obj = SortObjectList[i];
				obj.transform.parent = scrollView.transform;
				// y方向への並び
				obj.transform.localPosition = new Vector3( 0 , ObjectDrawStart + ( ObjectDrawHeight * i * -1 ) , 0 );
				obj.transform.localScale = new Vector3( 1 , 1 , 1 );

				// The UIDragScrollView lets a drag that starts on an item scroll the view.
				UIDragScrollView drag = obj.GetComponent<UIDragScrollView>();
				if( drag == null )
				{
					drag = obj.AddComponent<UIDragScrollView>();
				}

				drag.scrollView = scrollView;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}


	public void PressOpenDeckRename()
	{
		Debug.Log ("PressOpenDeckRename");
	}

	public void PressOpenDeckChangeLeft()
	{
		Debug.Log ("PressOpenDeckChangeLeft");
	}

	public void PressOpenDeckChangeRight()
	{
		Debug.Log ("PressOpenDeckChangeRight");
	}

}
