/*
 * Counts like the fruit effect updater. Each effect is placed at the parent's plus this object's
 * local position, raised 224 and shifted randomly by up to 48 left or right.
 */
using UnityEngine;

public class VisitorMoveEffectUpdate : MonoBehaviour 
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

	void Update()
	{
		if( !CountUpdate() )
		{
			return;
		}
		
		m_Count = 0f;
		Singleton<TheaterComponent>.GetInstance().effectFruitMoveCtrl.Disp( transform.parent.localPosition + transform.localPosition + new Vector3( Random.Range( -48f,48f ),224f,0f ),1f,dulation,-1,false );
	}
}
