/*
 * On wake, loads the my_base_button texture into the UITexture "Bg" under RightAnchor/BoxBtnBase.
 */
using UnityEngine;

public class TutorialMenuHomeMain : MenuBase
{
	private void Awake()
	{
		Setting();
	}
	
	private void Setting()
	{
		// ボックスボタン
		Transform boxBtnBase = base.transform.SafeFind( "RightAnchor/BoxBtnBase" );
		UITexture bg = boxBtnBase.SafeFind("Bg").GetSafeComponent<UITexture>();
		new TextureAssetCallBack( ref bg, "my_base_button");
	}
}
