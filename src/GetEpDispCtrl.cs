/*
 * Shows a gained-point number with one label per digit, and destroys itself when OnFinishedWait is
 * called.
 */
using UnityEngine;

public class GetEpDispCtrl : MonoBehaviour
{
	public UILabel[] labelList;

	public void OnFinishedWait()
	{
		Object.Destroy(base.gameObject);
	}

	public void Setting(int epNum_, Color color_)
	{
		// Counts the digits and the highest place value; 305 gives 3 digits and 100.
		int num = 1;
		int num2 = epNum_;
		int num3 = 1;
		while (true)
		{
			num2 /= 10;
			if (num2 <= 0)
			{
				break;
			}
			num++;
			num3 *= 10;
		}
		labelList[0].color = color_;
		int num4 = epNum_;
		// Label 0 is only tinted. Labels from index 1 get the digits in order, most significant
		// first, so 305 gives "3", "0", "5"; any labels left over are cleared.
		for (int i = 0; i < labelList.Length - 1; i++)
		{
			if (i < num)
			{
				labelList[1 + i].text = (num4 / num3).ToString();
				labelList[1 + i].color = color_;
			}
			else
			{
				labelList[1 + i].text = string.Empty;
			}
			if (num3 > 0)
			{
				num4 %= num3;
				num3 /= 10;
			}
		}
		base.gameObject.SetActive(true);
	}
}
