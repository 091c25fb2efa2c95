/*
 * On click, calls FunctionName on OnClickNotify with ID through SendMessage.
 */
using UnityEngine;

public class BtnMessageOnClickID : MonoBehaviour {
	
	public int 		ID;
	public GameObject OnClickNotify;
	public string	FunctionName = "OnClickID" ;
	
	//---
	// ボタン専用メソッド
	//---
	public void OnClick()
	{
		OnClickNotify.SendMessage(FunctionName,ID);
	}
}
