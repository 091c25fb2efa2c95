/*
 * Drives the page-peel screen shown before cards are revealed. Setting resets state and plays the
 * intro clip. Update then moves through m_step 1, which waits for the intro and then freezes the
 * peel clip at its start and enables the collider, and step 2, which follows the drag and calls
 * the finish callback. OnPress starts and ends a drag, and DragAction turns drag distance into the
 * frozen clip's normalized time until a threshold commits the peel. For the slow type,
 * DelayWhiteOut times the sounds and the fade.
 */
using System.Collections;
using UnityEngine;

public class GachaGrindAnimeController : MonoBehaviour
{
	/// <summary>
	/// ta is the fade that must finish before the callback fires; it may be null.
	/// </summary>
	public void Setting(GachaGrindAnimeController.CallbackFinish cb, TweenAlpha ta)
	{
		base.gameObject.SetActive(true);
		this.m_callBackFinish = cb;
		this.mFadeTweenAlpha = ta;
		this.m_isDecideSE = false;
		this.m_isDecidePlay = false;
		this.m_isFinishPlay = false;
		this.m_isDragging = false;
		this.m_step = 1;
		this.m_playAnime.Play("mekuri00");
		this.m_colider.enabled = false;
		this.m_gachaEffects.gameObject.SetActive(true);
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	/// <summary>
	/// On first use, fills m_underPaper from children paper0, paper1 and so on, then activates only
	/// the entry whose index equals type; a type outside the array hides all of them.
	/// </summary>
	public void SwichUnderPaper(int type)
	{
		this.m_isSlowAnimation = (type == 3);
		bool flag = this.m_underPaper[0] == null;
		if (flag)
		{
			for (int i = 0; i < this.m_underPaper.Length; i++)
			{
				this.m_underPaper[i] = this.m_underPaperBase.FindChild("paper" + i).gameObject;
			}
		}
		for (int j = 0; j < this.m_underPaper.Length; j++)
		{
			this.m_underPaper[j].SetActive(type == j);
		}
	}

	public void SetBoardColor(Color32 col)
	{
		this.m_boardSprite.color = col;
	}

	/// <summary>
	/// Hides all effects and starts loading the gray background, then per grade loads its coloured
	/// background, top-paper sprite and one board effect; loaded sprites arrive through the two
	/// OnLoad callbacks. Blue hides the gray layer, red adds the white-out, and yellow adds both
	/// white-out and binder effects.
	/// </summary>
	public void SetGachaGrade(GachaEffectData.GachaGrade _grade)
	{
		string text = "DORVELIO/GachaMain/GachaEffect/";
		foreach (object obj in this.m_gachaEffects.transform)
		{
			Transform transform = (Transform)obj;
			transform.gameObject.SetActive(false);
		}
		this.m_binderEffects.gameObject.SetActive(false);
		this.m_whiteOut.gameObject.SetActive(false);
		Sprite sprite = this.m_backGround.GetComponent<SpriteRenderer>().sprite;
		SpriteAssetCallBack spriteAssetCallBack = new SpriteAssetCallBack(ref sprite, "gacha_bg_gray", new SpriteAssetCallBack.CallBack(this.OnLoadBackGroundGrayAssetBundleComplete));
		this.m_backGroundGray.gameObject.SetActive(true);
		switch (_grade)
		{
		case GachaEffectData.GachaGrade.GG_BLUE:
		{
			Sprite sprite2 = this.m_backGround.GetComponent<SpriteRenderer>().sprite;
			SpriteAssetCallBack spriteAssetCallBack2 = new SpriteAssetCallBack(ref sprite2, "gacha_bg_blue", new SpriteAssetCallBack.CallBack(this.OnLoadBackGroundAssetBundleComplete));
			this.m_topPaper.sprite = Resources.Load<Sprite>(text + "mekuri_mekuri");
			this.m_gachaEffects.transform.FindChild("eff_gacha_board1").gameObject.SetActive(true);
			this.m_backGroundGray.gameObject.SetActive(false);
			break;
		}
		case GachaEffectData.GachaGrade.GG_RED:
		{
			Sprite sprite3 = this.m_backGround.GetComponent<SpriteRenderer>().sprite;
			SpriteAssetCallBack spriteAssetCallBack3 = new SpriteAssetCallBack(ref sprite3, "gacha_bg_red", new SpriteAssetCallBack.CallBack(this.OnLoadBackGroundAssetBundleComplete));
			this.m_topPaper.sprite = Resources.Load<Sprite>(text + "mekuri_mekuri2");
			this.m_gachaEffects.transform.FindChild("eff_gacha_board2").gameObject.SetActive(true);
			this.m_whiteOut.gameObject.SetActive(true);
			break;
		}
		case GachaEffectData.GachaGrade.GG_YELLOW:
		{
			Sprite sprite4 = this.m_backGround.GetComponent<SpriteRenderer>().sprite;
			SpriteAssetCallBack spriteAssetCallBack4 = new SpriteAssetCallBack(ref sprite4, "gacha_bg_yellow", new SpriteAssetCallBack.CallBack(this.OnLoadBackGroundAssetBundleComplete));
			this.m_topPaper.sprite = Resources.Load<Sprite>(text + "mekuri_mekuri3");
			this.m_gachaEffects.transform.FindChild("eff_gacha_board3").gameObject.SetActive(true);
			this.m_binderEffects.gameObject.SetActive(true);
			this.m_whiteOut.gameObject.SetActive(true);
			break;
		}
		}
	}

	public void OnLoadBackGroundGrayAssetBundleComplete(Sprite _sprite)
	{
		this.m_backGroundGray.GetComponent<SpriteRenderer>().sprite = _sprite;
	}

	public void OnLoadBackGroundAssetBundleComplete(Sprite _sprite)
	{
		this.m_backGround.GetComponent<SpriteRenderer>().sprite = _sprite;
	}

	private void Update()
	{
		switch (this.m_step)
		{
		// Step 1: once the intro clip stops, the peel clip is started but frozen at time 0, and
		// input is enabled.
		case 1:
			if (!this.m_playAnime.isPlaying)
			{
				this.m_step++;
				string animationPath = this.GetAnimationPath(this.m_isSlowAnimation);
				this.m_playAnime.Play(animationPath);
				this.m_playAnime[animationPath].time = 0f;
				this.m_playAnime[animationPath].speed = 0f;
				this.m_colider.enabled = true;
				this.m_infoAttention.SetActive(true);
				this.m_infoAttention.transform.FindChild("SpriteFinger").GetComponent<TweenPosition>().ResetToBeginning();
			}
			break;
		case 2:
		{
			// The drag is applied before the hint check, so the hint sees the updated clip time.
			bool isDragging = this.m_isDragging;
			if (isDragging)
			{
				this.DragAction();
			}
			string animationPath = this.GetAnimationPath(this.m_isSlowAnimation);
			// The finger hint shows only while the peel sits exactly at time 0 and hasn't been
			// committed.
			bool flag2 = !this.m_isDecidePlay && this.m_playAnime[animationPath].time == 0f;
			if (flag2)
			{
				bool flag3 = !this.m_infoAttention.activeSelf;
				if (flag3)
				{
					this.m_infoAttention.SetActive(true);
					this.m_infoAttention.transform.FindChild("SpriteFinger").GetComponent<TweenPosition>().ResetToBeginning();
				}
			}
			else
			{
				this.m_infoAttention.SetActive(false);
			}
			// m_isFinishPlay makes the callback fire once, after the committed clip stops and the
			// fade tween is absent or disabled.
			bool flag4 = this.m_isDecidePlay && !this.m_isFinishPlay && !this.m_playAnime.isPlaying;
			if (flag4)
			{
				bool flag5 = this.mFadeTweenAlpha == null || !this.mFadeTweenAlpha.enabled;
				if (flag5)
				{
					this.m_isFinishPlay = true;
					bool flag6 = this.m_callBackFinish != null;
					if (flag6)
					{
						this.m_callBackFinish();
					}
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Ignored while the collider is disabled, which is before step 2 and after the peel is
	/// committed.
	/// </summary>
	public void OnPress(bool isDown)
	{
		bool enabled = this.m_colider.enabled;
		if (enabled)
		{
			bool flag = isDown;
			if (flag)
			{
				string animationPath = this.GetAnimationPath(this.m_isSlowAnimation);
				this.m_playAnime.Play(animationPath);
				this.m_playAnime[animationPath].speed = 0f;
				this.startPos = this.GetMousePosition();
				this.m_isDragging = true;
				bool isSlowAnimation = this.m_isSlowAnimation;
				if (isSlowAnimation)
				{
					// These equal half of defaultPow_slow and defaultPow (0.0625 * 0.5 and 0.25 *
					// 0.5), which is the frame DragAction shows for a zero-length drag, so
					// pressing doesn't jump the page.
					this.m_playAnime[animationPath].normalizedTime = 0.03125f;
				}
				else
				{
					this.m_playAnime[animationPath].normalizedTime = 0.125f;
				}
				bool flag2 = !this.m_isDecideSE;
				if (flag2)
				{
					this.m_isDecideSE = true;
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_52", false);
				}
			}
			else
			{
				// On release both peel clips play backward at speed -1 toward the start, and the
				// next press may replay the sound.
				this.m_isDragging = false;
				this.m_isDecideSE = false;
				this.m_playAnime["mekuri01"].speed = -1f;
				this.m_playAnime["mekuri02"].speed = -1f;
			}
		}
	}

	/// <summary>
	/// A drag more than 10 units left or down holds the current frame. Normal mode: f =
	/// distance/200 + 0.25 commits above 1, i.e. beyond 150 units, and below that the frame is f *
	/// 0.5, e.g. 100 units gives 0.375. Slow mode: f2 = distance/300 + 0.0625 commits above 0.2,
	/// i.e. beyond 41.25 units, e.g. 30 units gives 0.08125.
	/// </summary>
	private void DragAction()
	{
		bool flag = !this.m_colider.enabled;
		if (!flag)
		{
			Vector3 vector = this.GetMousePosition() - this.startPos;
			bool flag2 = vector.x < -10f || vector.y < -10f;
			if (!flag2)
			{
				float f = vector.magnitude / 200f + 0.25f;
				float f2 = vector.magnitude / 300f + 0.0625f;
				bool flag3 = f2 > 0.2f && this.m_isSlowAnimation;
				if (flag3)
				{
					this.m_binderEffects.gameObject.SetActive(false);
					this.m_gachaEffects.gameObject.SetActive(false);
					this.m_colider.enabled = false;
					this.m_isDecidePlay = true;
					this.m_playAnime["mekuri01"].speed = 1f;
					// Slow peel: sounds and fade are staged by DelayWhiteOut instead of firing at
					// once.
					base.StartCoroutine("DelayWhiteOut");
				}
				else
				{
					bool flag4 = f > 1f;
					if (flag4)
					{
						this.m_binderEffects.gameObject.SetActive(false);
						this.m_gachaEffects.gameObject.SetActive(false);
						this.m_colider.enabled = false;
						this.m_isDecidePlay = true;
						this.m_playAnime["mekuri02"].speed = 1f;
						AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_48", false);
						// The normal peel starts the fade immediately.
						GachaAnimeBase.SetTweenAlphaFadeStart(this.mFadeTweenAlpha, 0.4f);
					}
					else
					{
						string animationPath = this.GetAnimationPath(this.m_isSlowAnimation);
						AnimationState animationState = this.m_playAnime[animationPath];
						float num = (!this.m_isSlowAnimation) ? f : f2;
						animationState.normalizedTime = num * 0.5f;
						this.m_playAnime[animationPath].speed = 0f;
						bool flag5 = !this.m_isDecideSE;
						if (flag5)
						{
							this.m_isDecideSE = true;
							AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_52", false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Times the slow peel: a sound at 0.6 s, the fade at 2.29 s and a second sound at 2.49 s after
	/// commit.
	/// </summary>
	private IEnumerator DelayWhiteOut()
	{
		yield return new WaitForSeconds(0.6f);
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_48", false);
		yield return new WaitForSeconds(1.69f);
		GachaAnimeBase.SetTweenAlphaFadeStart(this.mFadeTweenAlpha, 0.5f);
		yield return new WaitForSeconds(0.2f);
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_48", false);
		yield break;
	}

	/// <summary>
	/// Converts the mouse to a 1136x640 space centred on the screen, scaled by the first camera's
	/// pixel size, e.g. a 2272x1280 camera with the mouse at its top-right corner gives (568, 320).
	/// </summary>
	private Vector3 GetMousePosition()
	{
		float num = 1136f;
		float num2 = 640f;
		float num3 = (Camera.allCameras != null) ? ((float)Camera.allCameras[0].pixelWidth) : num;
		float num4 = (Camera.allCameras != null) ? ((float)Camera.allCameras[0].pixelHeight) : num2;
		float num5 = num / num3;
		float num6 = num2 / num4;
		Vector3 mousePosition = Input.mousePosition;
		return new Vector3((mousePosition.x - num3 / 2f) * num5, (Input.mousePosition.y - num4 / 2f) * num6, 0f);
	}

	private string GetAnimationPath(bool _isSlow = false)
	{
		return _isSlow ? "mekuri01" : "mekuri02";
	}

	private GachaGrindAnimeController.CallbackFinish m_callBackFinish;

	public Animation m_playAnime;

	public BoxCollider m_colider;

	public GameObject m_infoAttention;

	/// <summary>
	/// Four slots, filled lazily by SwichUnderPaper.
	/// </summary>
	public GameObject[] m_underPaper = new GameObject[4];

	public Transform m_underPaperBase;

	public SpriteRenderer m_boardSprite;

	public SpriteRenderer m_backGround;

	public SpriteRenderer m_topPaper;

	public GameObject m_gachaEffects;

	public GameObject m_binderEffects;

	public GameObject m_backGroundGray;

	public GameObject m_whiteOut;

	private bool m_isSlowAnimation;

	private bool m_isDecideSE;

	private bool m_isDecidePlay;

	private bool m_isFinishPlay;

	private bool m_isDragging;

	private const float defaultPow = 0.25f;

	private const float defaultPow_slow = 0.0625f;

	private TweenAlpha mFadeTweenAlpha;

	public delegate void CallbackFinish();

	/// <summary>
	/// 0 until Setting sets it to 1; Update advances it to 2, where it stays.
	/// </summary>
	private int m_step;

	private Vector3 startPos;
}
