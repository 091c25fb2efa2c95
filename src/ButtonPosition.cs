/*
 * Holds serialized positions for decide, back and buy-stone buttons.
 */
using UnityEngine;

[System.Serializable]
public class ButtonPosition
{
//"決定"のポジション
    public Vector3 decide;
//"戻る"のポジション
	public Vector3 cancel;
//"ショップで石を買う"のポジション
	public Vector3 buystone;
}
