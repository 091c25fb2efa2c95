/*
 * While enabled, adds a per-frame count from a shared source. Each time the count reaches
 * popTiming, it resets and shows a fruit move effect at this local position for dulation.
 */
using UnityEngine;

public class FruitMoveEffectUpdate : MonoBehaviour 
{
	public float popTiming = 0.0f;
	public float dulation = 0.0f;
	float m_Count;

	//========================
	/// <summary>
	/// カウント計算
	/// </summary>
	//========================
	bool CountUpdate()
	{
		m_Count += Singleton<DorviTra>.GetInstance().GetCountValue();

		if( m_Count >= popTiming )
		{
			return true;
		}

		return false;
	}
	//========================
	/// <summary>
	/// 更新
	/// </summary>
	//========================
	void Update()
	{
		if( !CountUpdate() )
		{
			return;
		}

		m_Count = 0f;
		Singleton<TheaterComponent>.GetInstance().effectFruitMoveCtrl.Disp( transform.localPosition,1f,dulation,-1,false );
	}
}
