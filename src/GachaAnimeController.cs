/*
 * Runs the whole gacha reveal as one coroutine. It first hands control to a
 * GachaGrindAnimeController for the page-peel interaction and waits for its finish callback. It
 * then spawns prefabs from m_animePrefab one at a time, either to open and show each card or to
 * show a summary of all cards, and finally calls the caller's callback and cleans up. PlayGacha
 * must be started as a coroutine; RequestSkip and OnFinishGacha move it forward by setting the
 * m_skipFlag and m_finishEffect fields it polls every frame. Only one spawned prefab exists at a
 * time, because MakeAnimePrefab destroys the previous one held in the shared reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaAnimeController : MonoBehaviour
{
	private void Start()
	{
	}

	/// <summary>
	/// Sets the flag PlayGacha polls. It only cuts the stage currently being waited on, because
	/// PlayGacha clears the flag before each skippable wait.
	/// </summary>
	public void RequestSkip()
	{
		this.m_skipFlag = true;
	}

	/// <summary>
	/// Uses the wrapper's preloaded texture when one exists under name; otherwise the texture
	/// reference is handed to a TextureAssetCallBack for that name.
	/// </summary>
	private void SetupTexture(ref UITexture texture, string name)
	{
		bool flag = this.m_textureLoderWrapper != null && this.m_textureLoderWrapper.GetTexture(name) != null;
		if (flag)
		{
			texture.mainTexture = this.m_textureLoderWrapper.GetTexture(name);
		}
		else
		{
			TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(ref texture, name, null);
		}
	}

	/// <summary>
	/// textureLoderWrapper may be null, in which case every texture goes through
	/// TextureAssetCallBack. The cardEffectData list is sorted in place and must hold at least one
	/// entry, since element 0 is read.
	/// </summary>
	public IEnumerator PlayGacha(GachaEffectData gachaEffectdata, GachaAnimeController.CallbackFinish callbackFinish, TextureLoderWrapper textureLoderWrapper = null)
	{
		this.m_textureLoderWrapper = textureLoderWrapper;
		this.m_gachaAnimeCtrl.SwichUnderPaper(gachaEffectdata.mekuriEffectType);
		this.m_gachaAnimeCtrl.SetBoardColor(gachaEffectdata.GetBoradColor());
		this.m_gachaAnimeCtrl.SetGachaGrade(gachaEffectdata.GetGachaGrade());
		this.m_skipFlag = false;
		this.m_sheetListEffectSkipFlag = false;
		// Sorts descending by index, e.g. indices 0,1,2 become 2,1,0, so cards open from the
		// highest index down and cardEffectdata[0] is the one prepared first.
		gachaEffectdata.cardEffectData.Sort((GachaCardEffectData a, GachaCardEffectData b) => b.index - a.index);
		// The MaskCamera depth is pushed to -5 for the effect and restored at the end; when the
		// camera is missing, _oldDepth keeps -1 and nothing is restored.
		Transform _tr = AdxSoundManager.GetInstance(true).transform.FindChild("MaskCamera");
		float _oldDepth = -1f;
		bool flag = _tr != null;
		if (flag)
		{
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
			_oldDepth = _tr.gameObject.camera.depth;
			_tr.gameObject.camera.depth = -5f;
		}
		yield return null;
		Animation _animObs = null;
		List<GachaCardEffectData> cardEffectdata = gachaEffectdata.cardEffectData;
		TweenAlpha ta = this.m_gachaAnimeCtrl.transform.FindChild("WhiteOut").transform.GetComponent<TweenAlpha>();
		// The WhiteOut fade starts hidden; the grind controller starts it when the page is peeled
		// and waits for it before signalling finish.
		ta.gameObject.SetActive(false);
		this.m_finishEffect = false;
		this.m_gachaAnimeCtrl.Setting(new GachaGrindAnimeController.CallbackFinish(this.OnFinishGacha), ta);
		// Blocks until OnFinishGacha is called from the grind controller's Update, after its peel
		// animation and fade have ended.
		while (!this.m_finishEffect)
		{
			yield return null;
		}
		GameObject _obj = null;
		this.MakeAnimePrefab(0, ref _obj);
		this.SetProfileTexture(cardEffectdata, _obj, true, cardEffectdata[0]);
		_animObs = _obj.GetComponent<Animation>();
		string _texturePath = this.GetBackGroundTexturePath(gachaEffectdata);
		{
			UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
			this.SetupTexture(ref _texture, _texturePath);
		}
		// The clip name carries the card count, e.g. three cards play GachaAnimeInCard3.
		_animObs.Play("GachaAnimeInCard" + cardEffectdata.Count);
		while (_animObs.isPlaying)
		{
			yield return null;
			// Checked every frame but only deactivates once; the grind controller stays hidden for
			// the rest of the reveal.
			bool flag2 = this.m_gachaAnimeCtrl.gameObject.activeSelf;
			if (flag2)
			{
				this.m_gachaAnimeCtrl.gameObject.SetActive(false);
			}
		}
		this.m_skipButton.SetActive(true);
		// FIRSTSET gachas skip every card reveal and go straight to cleanup.
		bool flag3 = gachaEffectdata.gachaType == GachaData.TYPE.FIRSTSET;
		if (!flag3)
		{
			// Jewel gachas and single-card draws reveal each card in turn; other multi-card draws
			// show one summary prefab (index 2).
			bool flag4 = gachaEffectdata.gachaType == GachaData.TYPE.JEWEL || gachaEffectdata.gachaType == GachaData.TYPE.TOLL_JEWEL || cardEffectdata.Count == 1;
			if (flag4)
			{
				for (int i = 0; i < cardEffectdata.Count; i++)
				{
					GachaCardEffectData ced = cardEffectdata[i];
					bool flag5 = !this.m_sheetListEffectSkipFlag;
					if (flag5)
					{
						// Card 0 reuses the prefab built before the intro, whose profiles were set
						// with isRoot true. Later cards rebuild prefab 0 with isRoot false, which
						// zeroes the profile rotation tweens.
						bool flag6 = i != 0;
						if (flag6)
						{
							this.MakeAnimePrefab(0, ref _obj);
							this.SetProfileTexture(cardEffectdata, _obj, false, cardEffectdata[i]);
						}
						// Reset before each wait so a skip pressed during an earlier stage doesn't
						// cut this one.
						this.m_skipFlag = false;
						_animObs = _obj.GetComponent<Animation>();
						_texturePath = this.GetBackGroundTexturePath(gachaEffectdata);
						{
							UITexture _texture = _animObs.transform.FindChild("Bg").GetComponent<UITexture>();
							this.SetupTexture(ref _texture, _texturePath);
						}
						// e.g. index 2 with isSpot plays GachaCardOpen2s, without it
						// GachaCardOpen2.
						_animObs.Play("GachaCardOpen" + ced.index + ((!ced.isSpot) ? string.Empty : "s"));
						while (_animObs.isPlaying && !this.m_skipFlag)
						{
							yield return null;
						}
						bool skipFlag = this.m_skipFlag;
						if (skipFlag)
						{
							AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
						}
					}
					// Stops the spotlight sound still playing from the open prefab before
					// MakeAnimePrefab destroys it.
					CriAtomExPlayback? criAtomExPlayback = _animObs.transform.FindChild("SE_Spotlight").GetComponent<AdxSoundPlay>().m_CriAtomExPlayback;
					if (criAtomExPlayback != null)
					{
						criAtomExPlayback.Value.Stop();
					}
					this.MakeAnimePrefab(1, ref _obj);
					_animObs = _obj.GetComponent<Animation>();
					this.SetCardShowStatus(_animObs, ced.card, ced.isNew);
					// The flag is cleared after this 0.4 second wait, so skips pressed during it
					// are dropped.
					yield return new WaitForSeconds(0.4f);
					this.m_skipFlag = false;
					while (_animObs.isPlaying && !this.m_skipFlag)
					{
						yield return null;
					}
					bool skipFlag2 = this.m_skipFlag;
					if (skipFlag2)
					{
						AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
					}
				}
			}
			else
			{
				// Summary path: GachaShowResultAll receives the whole sorted list.
				this.MakeAnimePrefab(2, ref _obj);
				GachaShowResultAll _component = _obj.GetComponent<GachaShowResultAll>();
				_component.Init(cardEffectdata);
				this.m_skipFlag = false;
				_animObs = _obj.GetComponent<Animation>();
				_animObs.Play();
				while (_animObs.isPlaying && !this.m_skipFlag)
				{
					yield return null;
				}
				bool skipFlag3 = this.m_skipFlag;
				if (skipFlag3)
				{
					// After a skip, holds one more second before the sound and the finish
					// callback.
					yield return new WaitForSeconds(1f);
				}
				bool skipFlag4 = this.m_skipFlag;
				if (skipFlag4)
				{
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
				}
			}
		}
		this.m_skipButton.SetActive(false);
		// The last prefab is kept for one frame after the caller is notified, then destroyed and
		// unused assets unloaded.
		callbackFinish();
		yield return null;
		UnityEngine.Object.Destroy(_obj);
		AssetbundleLoader.UnloadUnusedAssets();
		bool flag7 = _tr != null;
		if (flag7)
		{
			_tr.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagDepth();
			_tr.gameObject.camera.depth = _oldDepth;
		}
		yield break;
	}

	/// <summary>
	/// Maps the grade to the same background names the grind controller loads: RED and YELLOW get
	/// their own, and any other grade falls to blue.
	/// </summary>
	private string GetBackGroundTexturePath(GachaEffectData _gachaEffectdata)
	{
		GachaEffectData.GachaGrade gachaGrade = _gachaEffectdata.GetGachaGrade();
		string result;
		if (gachaGrade != GachaEffectData.GachaGrade.GG_RED)
		{
			if (gachaGrade != GachaEffectData.GachaGrade.GG_YELLOW)
			{
				result = "gacha_bg_blue";
			}
			else
			{
				result = "gacha_bg_yellow";
			}
		}
		else
		{
			result = "gacha_bg_red";
		}
		return result;
	}

	/// <summary>
	/// Destroys the previous instance held in _obj before replacing it, so callers passing the same
	/// reference never keep two. _type indexes m_animePrefab: PlayGacha uses 0 for card open, 1 for
	/// card show and 2 for the summary. isNoControllStartTween is set on every UITweener, inactive
	/// ones included.
	/// </summary>
	private void MakeAnimePrefab(int _type, ref GameObject _obj)
	{
		bool flag = _obj != null;
		if (flag)
		{
			UnityEngine.Object.Destroy(_obj);
		}
		GameObject gameObject = this.m_animePrefab[_type];
		_obj = (GameObject)UnityEngine.Object.Instantiate(gameObject);
		Transform transform = _obj.transform;
		transform.parent = base.transform;
		transform.localPosition = new Vector3(0f, 0f, 0f);
		transform.localScale = new Vector3(1f, 1f, 1f);
		_obj.SetActive(true);
		UITweener[] componentsInChildren = _obj.GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UITweener uitweener = componentsInChildren[i];
			uitweener.isNoControllStartTween = true;
		}
	}

	/// <summary>
	/// Passed to GachaGrindAnimeController.Setting; releases the wait in PlayGacha.
	/// </summary>
	public void OnFinishGacha()
	{
		this.m_finishEffect = true;
	}

	/// <summary>
	/// Colours and textures the ProfileAnime child of every card, not just the opened one, by its
	/// sheet grade. Only the card whose index matches openData also fills the six ProfileAnimeA0 to
	/// ProfileAnimeA5 frames, e.g. with img gacha_mekuri2_silver, ProfileAnimeA0 gets
	/// gacha_mekuri2_silver_1 and ProfileAnimeA5 gets gacha_mekuri2_silver_6.
	/// </summary>
	private void SetProfileTexture(List<GachaCardEffectData> cardEffectList, GameObject _objAnim, bool isRoot, GachaCardEffectData openData)
	{
		for (int i = 0; i < cardEffectList.Count; i++)
		{
			GachaCardEffectData gachaCardEffectData = cardEffectList[i];
			int num = (int)gachaCardEffectData.card.rarity;
			Transform transform = _objAnim.transform.SafeFind("ProfileAnime" + gachaCardEffectData.index);
			// Outside the root prefab the rotation tween gets zero duration.
			bool flag = !isRoot;
			if (flag)
			{
				TweenRotation tweenRotation = transform.GetSafeComponent<TweenRotation>();
				tweenRotation.duration = 0f;
			}
			GachaCardEffectData.ProfileOpt profileOpt = gachaCardEffectData.GetProfileOpt();
			UITexture safeComponent = transform.GetSafeComponent<UITexture>();
			safeComponent.color = new Color(profileOpt.r, profileOpt.g, profileOpt.b);
			string name = profileOpt.img + "_" + 1;
			this.SetupTexture(ref safeComponent, name);
			bool flag2 = openData.index == gachaCardEffectData.index;
			if (flag2)
			{
				transform = _objAnim.transform.SafeFind("ProfileAnimeOpen");
				for (int j = 0; j < 6; j++)
				{
					int num2 = j + 1;
					Transform transform2 = transform.SafeFind("ProfileAnimeA" + j);
					UITexture safeComponent2 = transform2.GetSafeComponent<UITexture>();
					safeComponent2.color = new Color(profileOpt.r, profileOpt.g, profileOpt.b, 1f);
					string name2 = profileOpt.img + "_" + num2;
					this.SetupTexture(ref safeComponent2, name2);
				}
			}
		}
	}

	/// <summary>
	/// Shows at most one rarity badge (none for N) plus the NewCard marker, loads the large card
	/// icon, then plays a clip named by rarity, e.g. SR plays GachaAnimeSRare. A rarity outside the
	/// four cases leaves text empty and plays GachaAnime.
	/// </summary>
	private void SetCardShowStatus(Animation _obj, CardData _cardData, bool _isNew)
	{
		GameObject rareObj = _obj.transform.SafeFind("Rare").gameObject;
		GameObject sRareObj = _obj.transform.SafeFind("SR").gameObject;
		GameObject uRareObj = _obj.transform.SafeFind("UR").gameObject;
		GameObject newObj = _obj.transform.SafeFind("NewCard").gameObject;
		rareObj.SetActive(false);
		sRareObj.SetActive(false);
		uRareObj.SetActive(false);
		newObj.SetActive(_isNew);
		switch (_cardData.rarity)
		{
		case CardData.RARITY.N:
			break;
		case CardData.RARITY.R:
			rareObj.SetActive(true);
			break;
		case CardData.RARITY.SR:
			sRareObj.SetActive(true);
			break;
		case CardData.RARITY.UR:
			uRareObj.SetActive(true);
			break;
		}
		GameObject gameObject = _obj.transform.SafeFind("CardNormal").gameObject;
		UITexture safeComponent = gameObject.GetSafeComponent<UITexture>();
		TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(ref safeComponent, _cardData.fileIconL, null);
		string text = string.Empty;
		switch (_cardData.rarity)
		{
		case CardData.RARITY.N:
			text = "Normal";
			break;
		case CardData.RARITY.R:
			text = "Rare";
			break;
		case CardData.RARITY.SR:
			text = "SRare";
			break;
		case CardData.RARITY.UR:
			text = "URare";
			break;
		}
		_obj.Play("GachaAnime" + text);
	}

	public GachaGrindAnimeController m_gachaAnimeCtrl;

	/// <summary>
	/// Indexed by MakeAnimePrefab's _type.
	/// </summary>
	public GameObject[] m_animePrefab;

	public GameObject m_skipButton;

	private TextureLoderWrapper m_textureLoderWrapper;

	/// <summary>
	/// Set by RequestSkip, cleared by PlayGacha before each skippable wait.
	/// </summary>
	private bool m_skipFlag;

	private bool m_sheetListEffectSkipFlag;

	/// <summary>
	/// Set by OnFinishGacha; cleared in PlayGacha before Setting hands over the callback.
	/// </summary>
	private bool m_finishEffect;

	public delegate void CallbackFinish();
}
