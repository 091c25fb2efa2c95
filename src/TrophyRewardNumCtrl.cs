/*
 * Shows an integer as three digit sprites, finding the sprites on the first call only.
 */
using UnityEngine;

public class TrophyRewardNumCtrl : MonoBehaviour
{	
	UISprite m_num100;
	UISprite m_num010;
	UISprite m_num001;
	
	public void Setting(int num_)
	{
		if(m_num100==null)
		{
			m_num100 = transform.SafeFind("NumSpr_100").GetSafeComponent<UISprite>();
			m_num010 = transform.SafeFind("NumSpr_010").GetSafeComponent<UISprite>();
			m_num001 = transform.SafeFind("NumSpr_001").GetSafeComponent<UISprite>();
		}

		// Example: 357 gives 3, 5, 7; values of 1000 or more leave more than one digit in the
		// hundreds place, so 1234 gives 12, 3, 4.
		int _num100	 = num_/100;
		int _num010	 = num_%100/10;
		int _num001	 =  num_%10;

		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_num100, "drama_count_"+ _num100);
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_num010, "drama_count_"+ _num010);
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_num001, "drama_count_"+ _num001);
	}
}
