/*
 * Exec sets a delay of popTiming plus a random extra of up to randomTiming. Update counts toward
 * that delay, then activates the target, sends it SettingSprite and disables itself.
 */
using UnityEngine;

public class PopSpriteAction : MonoBehaviour 
{
	public GameObject tgtObj;
	public float popTiming;
	public float randomTiming;
	
	float m_PopFrame;
	float m_Count;
	
	
	public void Exec()
	{
		m_Count = 0;
		m_PopFrame = popTiming + Random.Range( 0, randomTiming );
	}
	
	//========================
	/// <summary>
	/// カウント計算
	/// </summary>
	//========================
	bool CountUpdate()
	{
		m_Count += Singleton<DorviTra>.GetInstance().GetCountValue();
		
		if( m_Count >= m_PopFrame )
		{
			return true;
		}
		
		return false;
	}
	
	
	void Update()
	{
		if( !CountUpdate() )
		{
			return;
		}
		
		tgtObj.SetActive(true);
		tgtObj.SendMessage("SettingSprite");
		this.enabled = false;
		
	}
}
