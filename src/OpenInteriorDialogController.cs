/*
 * Shows a dialog announcing up to five unlocked interior items. OpenDialog sets the message and
 * matches each listed theater avatar ID against the user's avatar list. For each match it fills
 * that slot's name and starts its icon load; slots past the list are hidden. The dialog then
 * scales in with a sound. The decide button scales it out, and once that finishes the object hides
 * and m_finishCallback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpenInteriorDialogController : MonoBehaviour
{
	/// <summary>
	/// Matches the five slots cached by PanelInterior; list entries past the fifth are never shown.
	/// </summary>
	private static readonly int MAX_DISP_INTERIOR_NUM = 5;
	private UILabel m_subTitleLabel;
	private PanelInterior m_panelInterior;
	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	public EventDelegate m_finishCallback;

	/// <summary>
	/// Holds the sprite, icon texture and label of each of the five reward slots, found by child
	/// names ending in 0 to 4, so slot i's parts share index i.
	/// </summary>
	class PanelInterior
	{
		public UISprite[] m_SpriteInteriorReward = new UISprite[5];
		public UITexture[] m_TextureReward = new UITexture[5];
		public UILabel[] m_LabelInfo = new UILabel[5];

		public PanelInterior(Transform tr)
		{
			m_SpriteInteriorReward[0] = tr.FindChild("SpriteInteriorReward0").GetComponent<UISprite>();
			m_SpriteInteriorReward[1] = tr.FindChild("SpriteInteriorReward1").GetComponent<UISprite>();
			m_SpriteInteriorReward[2] = tr.FindChild("SpriteInteriorReward2").GetComponent<UISprite>();
			m_SpriteInteriorReward[3] = tr.FindChild("SpriteInteriorReward3").GetComponent<UISprite>();
			m_SpriteInteriorReward[4] = tr.FindChild("SpriteInteriorReward4").GetComponent<UISprite>();

			m_TextureReward[0] = tr.FindChild("SpriteInteriorReward0/TextureReward").GetComponent<UITexture>();
			m_TextureReward[1] = tr.FindChild("SpriteInteriorReward1/TextureReward").GetComponent<UITexture>();
			m_TextureReward[2] = tr.FindChild("SpriteInteriorReward2/TextureReward").GetComponent<UITexture>();
			m_TextureReward[3] = tr.FindChild("SpriteInteriorReward3/TextureReward").GetComponent<UITexture>();
			m_TextureReward[4] = tr.FindChild("SpriteInteriorReward4/TextureReward").GetComponent<UITexture>();

			m_LabelInfo[0] = tr.FindChild("SpriteInteriorReward0/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[1] = tr.FindChild("SpriteInteriorReward1/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[2] = tr.FindChild("SpriteInteriorReward2/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[3] = tr.FindChild("SpriteInteriorReward3/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[4] = tr.FindChild("SpriteInteriorReward4/LabelInfo").GetComponent<UILabel>();
		}
	}

	void Awake() {
		m_subTitleLabel = this.transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_panelInterior = new PanelInterior(this.transform.SafeFind("Dialog/ItemData"));
		m_dialogTransform = this.transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
		// Starts hidden; OpenDialog is what shows it.
		this.gameObject.SetActive(false);
	}
	
	void Start() {}
	void Update() {}

	public void OpenDialog(string message, List<MusicalData.TheaterAvatarInfo> interiorList)
	{
		// Ignored while the dialog is already open.
		if(this.gameObject.activeSelf) return;

		m_subTitleLabel.text = message;

		bool bDisp = false;
		List<AvatarData> avatarList = UserStatus.GetInstance().allAvatarList;
		for(int i=0; i<MAX_DISP_INTERIOR_NUM; ++i)
		{
			if(i < interiorList.Count)
			{
				// Matches by master ID; an ID missing from the user's avatar list skips its slot,
				// leaving that slot's active state as it was.
				AvatarData ad = avatarList.Find(x => x.id == interiorList[i].theaterAvatarMstID);
				if(ad == null)
				{
					continue;
				}
				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(true);
				m_panelInterior.m_LabelInfo[i].text = ad.name;
				// The icon file name is "icon_" plus the avatar's asset name, loaded with no
				// completion callback.
				new TextureAssetCallBack(ref m_panelInterior.m_TextureReward[i], "icon_" + ad.assetName, null);
				bDisp = true;
			}
			else
			{
				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(false);
			}
		}

		// Logged when no slot was filled; the dialog still opens.
		if(!bDisp) Debug.LogError("Error:無効なインテリア");

		// Clearing drops any one-shot close listener before the forward scale plays.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();

		this.gameObject.SetActive(true);
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	public void OnClickBtnDecide()
	{
		EventDelegate nextShow = new EventDelegate (this, "OnFinishedScale");
		// One-shot listener that fires once the reverse scale ends.
		EventDelegate.Add (m_tweenScale.onFinished, nextShow, true);
		m_tweenScale.PlayReverse ();
	}

	public void OnFinishedScale()
	{
		// Leaves the tween disabled while the dialog is hidden.
		m_tweenScale.enabled = false;

		this.gameObject.SetActive(false);

		if(m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

	public void OpenTest()
	{
		List<MusicalData.TheaterAvatarInfo> dispInterior = new List<MusicalData.TheaterAvatarInfo> ();
		// The test entries use master table rows 1, 2 and 7, all with the FULL_COMBO unlock type.
		dispInterior.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[1].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		dispInterior.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[2].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		dispInterior.Add(new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[7].id, MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		OpenDialog("フルコンボを達成したので\n新しいインテリアが開放されました！", dispInterior);
	}
}
