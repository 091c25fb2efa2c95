/*
 * Each frame compares a scroll bar's value with checkValue and shows or hides the image and button
 * together. With MIN they hide at or below the value, and with MAX at or above it.
 */
using UnityEngine;

public class AllowDispCtrl : MonoBehaviour 
{
	public enum CHECK
	{
		MIN,
		MAX,
	};

	public GameObject imageObj = null;
	public UIButton button = null;

	public UIScrollBar scrollBar = null;
	public CHECK		checkType = CHECK.MIN;
	public float 		checkValue = 0;

	public void SetDisp(bool isDisp_)
	{
		if( isDisp_ )
		{
			imageObj.SetActive( true );
			button.enabled = true;
		}
		else
		{
			imageObj.SetActive( false );
			button.enabled = false;
		}
	}

	void Update()
	{
		if( checkType == CHECK.MIN )
		{
			if( scrollBar.value <= checkValue )
			{
				SetDisp( false );
			}
			else
			{
				SetDisp( true );
			}

		}else if( checkType == CHECK.MAX )
		{
			if( scrollBar.value >= checkValue )
			{
				SetDisp( false );
			}
			else
			{
				SetDisp( true );
			}
		}
	}
}
