/*
 * Shows one character's profile screen. On enable it tints the name plate and play button, picks
 * the name sprite, loads the character's model and the stage background, and starts two polling
 * coroutines. The first lifts the screen fade once both the model and the background are ready.
 * The second reveals the play button whenever the profile animation can be played. Pressing play
 * lowers the BGM, runs the animation and hides the button until it can play again; closing fades
 * out, disposes the model, restores BGM volume and hands control back to the main profile object.
 */
using UnityEngine;
using System.Collections;

public class CharaProfileCastView : MonoBehaviour {

	public CharaProfileController		controller;
	public GameObject					CharaProfileMain;
	public string						ViewCast;
	public LAppModelTheatreBase			l2dBase;
	public GameObject					CharaPlayBtn;
	public UITexture					CharaBg;

	public UISprite						NamePlate;
	public UISprite						NameSprite;
	public UISprite						BtnPlate;

	private Color[] namePlateColorList = {	new Color32(229, 40, 75, 255),
											new Color32(50, 127, 232, 255),
											new Color32(63, 219, 225, 255),
											new Color32(235, 224, 48, 255),
											new Color32(250, 170, 30, 255),
											new Color32(198, 80, 227, 255),
											new Color32(79, 197, 42, 255)
										};

	private string[] nameSpriteNameList = {	"charaprof_name_kyo",
											"charaprof_name_iori",
											"charaprof_name_sousei",
											"charaprof_name_hinata",
											"charaprof_name_takuto",
											"charaprof_name_amane",
											"charaprof_name_subaru"
										  };

	private TextureAdxCallBack m_bgTexAdxCb;

	public void OnClickCastViewOff() {
		// The fade-out has zero duration; all teardown happens in the callback rather than here.
		controller.GetFadeCtrl().Out( new EventDelegate.Callback (this.OnFinishedFadeOutCastViewOff), 0.0f );
	}
	
	private void OnFinishedFadeOutCastViewOff() {
		// Model, sound and coroutine teardown is skipped when no model is loaded, but the view is
		// still swapped back to the main profile below.
		if(l2dBase.GetModel() != null) {
			l2dBase.ModelDispose();
			AssetbundleLoader.UnloadUnusedAssets();

			// Setting 1.0 undoes the 0.6 ducking applied while the profile animation plays.
			if(AdxSoundManager.GetInstance().CriAtomSourceBGM != null) {
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1.0f;
			}

			// Both coroutines were started by name, so the string overload can stop them; left
			// running they would keep polling the disposed model.
			StopCoroutine("WaitCanPlayProfAnimation");
			StopCoroutine("StartWaitCanPlayProfAnimation");
			CharaPlayBtn.SetActive(false);
			CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
		}

		this.gameObject.SetActive(false);
		CharaProfileMain.SetActive(true);
		CharaProfileMain.GetSafeComponent<CharaProfileMainBaseMain>().OnFinishedFadeInCastView();
		controller.GetFadeCtrl().In( null, 0.0f );
	}

	private void OnEnable()
	{

		// The background loader is built on the first enable only and kept for later enables.
		if(m_bgTexAdxCb == null) {
			m_bgTexAdxCb = new TextureAdxCallBack(ref CharaBg,
													"drama_bg_butai1",
													"drama/BG/drama_bg_butai1.jpg"
												  );
		}

		int charaID = StorySceneView.GetCharaID(ViewCast);
		// Character IDs are 1-based and both tables hold seven entries, so ID 1 reads index 0 and
		// only IDs 1 to 7 are in range.
		NamePlate.color = namePlateColorList[charaID-1];
		NameSprite.spriteName = nameSpriteNameList[charaID-1];

		// Resizes the name sprite to its atlas entry's own width and height, so each name shows at
		// its source size.
		UISpriteData atlasSprite = NameSprite.GetAtlasSprite();
		NameSprite.width = atlasSprite.width;
		NameSprite.height = atlasSprite.height;

		BtnPlate.color = namePlateColorList[charaID-1];

		l2dBase.SetModel(ViewCast);

		// Stopping before starting keeps a re-enable from running two copies of each coroutine;
		// the button stays hidden until the wait reveals it.
		StopCoroutine("StartWaitCanPlayProfAnimation");
		StopCoroutine("WaitCanPlayProfAnimation");
		ProfAnimPlayBtnOff();
		StartCoroutine("StartWaitCanPlayProfAnimation");
		StartCoroutine("WaitCanPlayProfAnimation");

	}

	public void OnClickPlayBtn() {

		// Taps while CanPlayProfAnimation is false do nothing.
		if(l2dBase.CanPlayProfAnimation()) {

			if(AdxSoundManager.GetInstance().CriAtomSourceBGM != null) {
				AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 0.6f;
			}
	        l2dBase.PlayProfAnimation();
			// The wait is restarted so the button returns and BGM goes back to 1.0 once the
			// animation can play again.
			StopCoroutine("WaitCanPlayProfAnimation");
			ProfAnimPlayBtnOff();
			StartCoroutine("WaitCanPlayProfAnimation");
		}
	}

	public IEnumerator StartWaitCanPlayProfAnimation() {
		while(!l2dBase.CanPlayProfAnimation() || !m_bgTexAdxCb.IsReady) {
			yield return null;
		}

		controller.GetFadeCtrl().In( null, 0.0f );
	}

	public IEnumerator WaitCanPlayProfAnimation() {
		// タメがあるので、ちょっと待ち
		while(!l2dBase.CanPlayProfAnimation()) {
			yield return null;
		}

		if(AdxSoundManager.GetInstance().CriAtomSourceBGM != null) {
			AdxSoundManager.GetInstance().CriAtomSourceBGM.volume = 1.0f;
		}
		ProfAnimPlayBtnOn();
	}

	private void ProfAnimPlayBtnOn() {
		CharaPlayBtn.SetActive(true);
		TweenAlpha ta = CharaPlayBtn.GetComponent<TweenAlpha>();
		
		// Clearing onFinished drops a pending hide callback; ResetToBeginning between the two
		// PlayForward calls makes the fade start from its first frame even if a reverse fade was
		// midway.
		ta.onFinished.Clear();
		ta.PlayForward();
		ta.ResetToBeginning();
		ta.PlayForward();
			
		EventDelegate final = new EventDelegate(this, "ProfAnimPlayBtnOnFinish");
		// One-shot listener, so the button only accepts taps after the fade-in has finished.
		EventDelegate.Add(ta.onFinished, final, true);
	}

	public void ProfAnimPlayBtnOnFinish() {
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = true;
	}

	private void ProfAnimPlayBtnOff() {
        // The collider is disabled at once so taps during the fade-out are ignored; the object is
        // deactivated only when the reverse tween finishes.
        CharaPlayBtn.transform.FindChild("PlayBtn").collider.enabled = false;
		TweenAlpha ta = CharaPlayBtn.GetSafeComponent<TweenAlpha>();
		
		ta.onFinished.Clear();
		ta.PlayReverse();

		EventDelegate final = new EventDelegate(this, "ProfAnimPlayBtnOffFinish");
		EventDelegate.Add(ta.onFinished, final, true);
	}

	public void ProfAnimPlayBtnOffFinish() {
		CharaPlayBtn.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
