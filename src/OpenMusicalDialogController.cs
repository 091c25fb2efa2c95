/*
 * Shows a dialog announcing that a musical's difficulty was unlocked, with the title and rank name
 * in the message and the jacket image. The decide button scales it out; when the scale-out ends,
 * the object hides and m_finishCallback runs.
 */
using UnityEngine;

public class OpenMusicalDialogController : MonoBehaviour
{
	private UILabel m_subTitleLabel;
	private UITexture m_itemTexture;
	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	public EventDelegate m_finishCallback;

	void Awake() {
		m_subTitleLabel = this.transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_itemTexture = this.transform.SafeFind("Dialog/ItemData/Item_0/Base/Image").GetComponent<UITexture>();
		m_dialogTransform = this.transform.SafeFind("Dialog");
		m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
		this.gameObject.SetActive(false);
	}
	
	void Start() {}
	void Update() {}

	public void OpenDialog(MusicalGameData mgd, Texture jacket = null)
	{
		if(this.gameObject.activeSelf) return;

		m_subTitleLabel.text = "演目【"+mgd.mm_title+"】の\n難易度【"+MusicalGameUtill.Rank2Name(mgd.mm_rank)+"】が開放されました！";
		// A supplied jacket texture is used directly; otherwise the jacket is loaded from its file
		// name.
		if(jacket == null)
		{
			new TextureAssetCallBack(ref m_itemTexture, mgd.GetJacketFileName(false), null);
		}
		else
		{
			m_itemTexture.mainTexture = jacket;
		}

		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();

		this.gameObject.SetActive(true);
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	public void OnClickBtnDecide()
	{
		EventDelegate nextShow = new EventDelegate (this, "OnFinishedScale");
		// One-shot, so each closing runs OnFinishedScale once.
		EventDelegate.Add (m_tweenScale.onFinished, nextShow, true);
		m_tweenScale.PlayReverse ();
	}

	public void OnFinishedScale()
	{
		m_tweenScale.enabled = false;

		this.gameObject.SetActive(false);

		if(m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

	public void OpenTest()
	{
		OpenDialog(Rhythm.SelectorMusicalData.GetDummyData(1, 0).UnionData);
	}
}
