/*
 * Holds inspector references to one gacha button's widgets and its ButtonType; OnPressButton has
 * an empty body, so a press does nothing here.
 */
using UnityEngine;

public class GachaButton : MonoBehaviour
{

    //-----------------------------------------

    public enum ButtonType
    {
        None,
        Jewel,
        TollJewel,
        Ticket,
        Friend,
        Max
    };

    public ButtonType buttonType;

    public UIButtonCustom buttonCustom;

    GameObject parentObject;

    public VariableBalloon balloon;

    public UILabel drawCount;

    public UISprite bg;

    public UITexture itemIconTex;
    public UISprite itemIconSpr;

    public UILabel itemName;

    public UILabel itemNum;

	//-----------------------------------------

	public void OnPressButton()
	{
	}


}
