/*
 * Loads a small character model from Resources as a child of this object, optionally reusing one
 * prepared in advance, and swaps the sprite on its face. ChangeIdolModel destroys the previous
 * model before placing the new one; ChangeFace needs a model loaded by ChangeIdolModel, because it
 * uses the face sprite found there.
 */
using UnityEngine;

public class SDCharaCtrl : MonoBehaviour {

	public enum FACE_TYPE:int{
		NONE = 0,
		NORMAL = 1,
		SMILE = 2,
		SORROW = 3,
		ANGRY = 4,
		SURPRISE = 5,
		SHY = 6
	};

	/// <summary>
	/// Indexed by character id; entry 0 is empty, so usable ids run from 1 to 7.
	/// </summary>
	public static string[] 	idolResourcePath = new string[]{
		string.Empty,
		"DORVELIO/SDIdol/sd_chr_00",
		"DORVELIO/SDIdol/sd_chr_01",
		"DORVELIO/SDIdol/sd_chr_02",
		"DORVELIO/SDIdol/sd_chr_03",
		"DORVELIO/SDIdol/sd_chr_04",
		"DORVELIO/SDIdol/sd_chr_05",
		"DORVELIO/SDIdol/sd_chr_06"
	};

	private GameObject		m_idol;
	private int 			m_idolModelId;

	private UISprite		m_faceSpr;
	/// <summary>
	/// Indexed by FACE_TYPE; NONE and NORMAL both show the plain face.
	/// </summary>
	private string[]		faceSpriteName = new string[]{
		"face",
		"face",
		"face_laugh",
		"face_dilemma",
		"face_angry",
		"face_surprise",
		"face_shy"
	};

	private FACE_TYPE 		m_nowFace;

	/// <summary>
	/// Id last asked for, 0 when no model is shown.
	/// </summary>
	private int				m_charaId = 0;


	private GameObject		m_reserveModel = null;

	/// <summary>
	/// Changes the model.
	/// </summary>
	/// <param name="id_">Identifier_.</param>
	public void ChangeIdolModel(int id_, bool isFlip_ = false){
		// Repeating the current id does nothing.
		if( m_charaId == id_ ){ return; }
		DestroyModel();

		m_charaId = id_;

		// Ids past the table get a random one: Random.Range excludes its upper bound, so with 8
		// entries it picks 1 to 7. m_charaId keeps the id asked for, so asking again doesn't pick
		// another.
		if( id_ >= idolResourcePath.Length ){ id_ = Random.Range(1, idolResourcePath.Length); }

		GameObject	p_resour = null;
		// A reserved model is used as it is, whatever id it was made for.
		if( m_reserveModel == null ){
			p_resour = (GameObject)Resources.Load(idolResourcePath[id_]);
			m_idol = (GameObject)Instantiate(p_resour);
		}else{
			m_idol = m_reserveModel;
			m_reserveModel = null;
			m_idol.SetActive(true);
		}

		m_idol.transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(id_, string.Empty);

		m_idol.transform.parent = transform;
		m_idol.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		m_idol.transform.localScale = !isFlip_ ? new Vector3(1.0f,1.0f,1.0f) : new Vector3(-1.0f,1.0f,1.0f);
		m_idol.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));

		m_faceSpr = m_idol.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
		m_nowFace = FACE_TYPE.NORMAL;
	}

	public bool IsCreateModel(){
		return m_idol != null ? true : false;
	}

	public void CreateReserveModel(int id_){
		if( m_reserveModel != null ){ Destroy(m_reserveModel); }
		m_reserveModel = (GameObject)Instantiate(Resources.Load(idolResourcePath[id_]));
		m_reserveModel.SetActive(false);
	}

	public void DestroyModel(){
		if( m_idol != null ){
			Destroy(m_idol);
		}
		// Resetting the id lets the next ChangeIdolModel load even the same character again.
		m_charaId = 0;
	}

	public int GetSdCharaId()
	{
		return m_charaId;
	}

	public FACE_TYPE GetFaceTypeNow(){
		return m_nowFace;
	}

	public void ChangeFace(FACE_TYPE type_){
		// Values beyond the sprite table are logged and ignored; repeating the current face does
		// nothing.
		if( faceSpriteName.Length <= (int)type_ ){ Debug.LogError("unknown sd chara facetype."); return; }
		if( type_ == m_nowFace ){ return; }

		DorviTra.GetInstance().ChangeSpriteNGUINoFit(m_faceSpr, faceSpriteName[(int)type_]);
		m_nowFace = type_;
	}
}
