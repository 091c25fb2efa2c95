/*
 * Spawns an idol model under this object and controls its face sprite. Awake picks the leader
 * character, from player state or from the stored friend when no menu controller exists, and
 * passes it to ChangeIdolModel. That method destroys any previous model, instantiates the prefab,
 * sets its atlas and resets its transform, mirrored if flipped. It then finds the face sprite and
 * calls Setting on the linked IdolCommentCtrl. ChangeFace swaps the face sprite by name.
 */
using UnityEngine;

public class IdolCtrl : MonoBehaviour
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

	public IdolCommentCtrl idolCommentCtrl;

	private GameObject m_idol;

	private GameObject m_idol2;

	private int m_idolModelId;

	private UISprite m_faceSpr;

	private FACE_TYPE m_nowFace;

	private int m_charaId;

	private string m_extName;

	private IdolCommentCtrl m_idolCommentCtrl;

	private GameObject m_tmpAsset;

	/// <summary>
	/// Indexed by FACE_TYPE; NONE and NORMAL share the plain face.
	/// </summary>
	private string[] faceSpriteName = new string[7] { "face", "face", "face_laugh", "face_dilemma", "face_angry", "face_surprise", "face_shy" };

	private bool m_isFlip;

	/// <summary>
	/// Indexed by character id; entry 0 is empty, so ids 1 to 7 map to prefabs.
	/// </summary>
	public static string[] idolResourcePath = new string[8] { string.Empty, "DORVELIO/SDIdol/sd_chr_00", "DORVELIO/SDIdol/sd_chr_01", "DORVELIO/SDIdol/sd_chr_02", "DORVELIO/SDIdol/sd_chr_03", "DORVELIO/SDIdol/sd_chr_04", "DORVELIO/SDIdol/sd_chr_05", "DORVELIO/SDIdol/sd_chr_06" };

	public void ChangeIdolModel(int id_, bool isFlip_ = false, string ext_ = "")
	{
		if (m_idol != null)
		{
			Object.Destroy(m_idol);
		}
		// An id past the table is replaced by a random id from DORVELIOCmnLib.
		if (id_ >= idolResourcePath.Length)
		{
			id_ = Singleton<DORVELIOCmnLib>.GetInstance().GetRandomReaderCharacterId();
		}
		m_charaId = id_;
		m_extName = ext_;
		m_isFlip = isFlip_;
		GameObject original = (GameObject)Resources.Load(idolResourcePath[id_]);
		m_idol = (GameObject)Object.Instantiate(original);
		((Object)m_idol.transform).name = idolResourcePath[id_].Split('/')[2];
		m_idol.transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(id_, ext_);
		m_idol.transform.parent = base.transform;
		m_idol.transform.localPosition = Vector3.zero;
		// A negative X scale mirrors the model.
		m_idol.transform.localScale = ((!m_isFlip) ? Vector3.one : new Vector3(-1f, 1f, 1f));
		m_idol.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		m_faceSpr = m_idol.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
		m_nowFace = FACE_TYPE.NORMAL;
		// Without an assigned comment controller, the menu's controller is used. Its Setting
		// ignores repeat calls, so it keeps the character id from the first model only.
		if (idolCommentCtrl == null)
		{
			m_idolCommentCtrl = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetIdolCommentCtrl();
		}
		else
		{
			m_idolCommentCtrl = idolCommentCtrl;
		}
		m_idolCommentCtrl.Setting(this);
	}

	private void OnFinishedCharaAssetLoad()
	{
	}

	private void Awake()
	{
		string ext_ = string.Empty;
		if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
		{
			m_idolModelId = Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter;
		}
		else
		{
			m_idolModelId = MenuController.GetFriendTheaterData().friendData.LeaderCharacter;
		}
		ChangeIdolModel(m_idolModelId, false, ext_);
	}

	public int GetSdCharaId()
	{
		return m_charaId;
	}

	public FACE_TYPE GetFaceTypeNow()
	{
		return m_nowFace;
	}

	public void ChangeFace(FACE_TYPE type_)
	{
		if (faceSpriteName.Length <= (int)type_)
		{
			Debug.LogError("unknown sd chara facetype.");
		}
		else if (type_ != m_nowFace)
		{
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(m_faceSpr, faceSpriteName[(int)type_]);
			m_nowFace = type_;
		}
	}

	public void OnClickIdol()
	{
	}
}
