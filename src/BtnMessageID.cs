/*
 * Forwards a button press by calling FunctionName on MessageNotify with ID, through SendMessageID
 * or Send.
 */
using UnityEngine;

public class BtnMessageID : MonoBehaviour {
	
	public int 		ID;
	public GameObject MessageNotify;
	public string	FunctionName = "MessageID" ;

	//---
	// ボタン専用メソッド
	//---
	public void SendMessageID()
	{
		MessageNotify.SendMessage(FunctionName,ID);
	}

	//---
	// おいらのメソッド
	//---
	public void Send()
	{
		MessageNotify.SendMessage(FunctionName,ID);
	}
}
