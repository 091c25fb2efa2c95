/*
 * Swaps the face sprite of an idol model under this object, using the same face table as IdolCtrl.
 * Start caches the sprite. ChangeFace skips out-of-range or unchanged faces.
 */
using UnityEngine;

public class IdolFaceCtrl : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NONE,
		NORMAL,
		SMILE,
		SORROW,
		ANGRY,
		SURPRISE,
		SHY
	}

	private UISprite m_faceSpr;

	private FACE_TYPE m_nowFace;

	private string[] faceSpriteName = new string[7] { "face", "face", "face_laugh", "face_dilemma", "face_angry", "face_surprise", "face_shy" };

	private void Start()
	{
		if (m_faceSpr == null)
		{
			m_faceSpr = base.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
			m_nowFace = FACE_TYPE.NORMAL;
		}
	}

	public void ChangeFace(FACE_TYPE type_)
	{
		if (faceSpriteName.Length <= (int)type_)
		{
			Debug.LogError("unknown sd chara facetype.");
			return;
		}
		if (type_ == m_nowFace)
		{
			return;
		}
		// Handles ChangeFace calls that arrive before Start has run.
		if (m_faceSpr == null)
		{
			m_faceSpr = base.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
			m_nowFace = FACE_TYPE.NORMAL;
		}
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(m_faceSpr, faceSpriteName[(int)type_]);
		m_nowFace = type_;
	}
}
