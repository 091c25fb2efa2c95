/*
 * Looks up basic components on Awake, writes fixed text into a child label on Start, and swaps a
 * child sprite and logs when its tween callback fires.
 */
using System.Xml.Serialization;
using UnityEngine;
using live2d;
 

public class TestMainBase : SystemCtrlBase {

	ComponentCtrl m_componentCtrl;

	public TestMainBase(){}
     
	void Awake()
	{
		SearchBasicComponent(false);
	}
	
	private void Start()
	{
		AccessComponent<UILabel>("Label").text = "システムから呼び出し";
	}

	public void OnFinishedTween()
	{
		SpriteCtrl sideCtrl = transform.SafeFind("TestSpriteCtrl").GetSafeComponent<SpriteCtrl>();
		sideCtrl.Change("common_hs_cover", true);

		Debug.Log("Finished Tween Callback");
			
	}
}
