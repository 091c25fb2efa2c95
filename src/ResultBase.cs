/*
 * Shows the result of a card lesson (MERG) or makeup (AWAKE) and plays its effects. Init caches
 * labels, gauges and tweens and must run before Setting, which stores the before and after cards
 * and either starts the gauge sequence or, for AWAKE, shows the final values at once. Update then
 * steps m_step through gauge fills, level-up and skill-up animations, an optional story dialog and
 * re-enabling the card. A tap during the effect skips to the final values; OnPressDecide
 * afterwards moves the controller to the next screen or reports a maxed card.
 */
using UnityEngine;
using System.Collections.Generic;
using static MasterData;

public class ResultBase : MonoBehaviour {
    /** インスペクター */
    public Transform HeaderFrame;
    public Transform MainFrame;
    public Transform[] GaugeExpList;
    public int debugId = 0;

    /** ローカル（Prefab内は除く） */
    private UILabel                 m_TitleLabel;   // タイトル
	private UITexture               m_TexChara;     // キャラ
    private UILabel                 m_RarityUpLabel;// 覚醒ランクアップ用
	private List<AnimationCallbackCtrl>m_animationList;
	private TweenScale              mScaleTween;
    private TweenPosition           mPositionTweenByMusical;
    /// <summary>
    /// Indexed by LABEL_LIST_ID; Init fills it from CHILD_LABELS, so both must keep the same order
    /// and count.
    /// </summary>
    private UILabel[]               LabelList = new UILabel[(int)LABEL_LIST_ID.MAX_LABEL];

	public enum MODE {
		MERG = 0,
		AWAKE,
	}
	private MODE                    m_Mode;
	/// <summary>
	/// Set once the effect is over, or at once for AWAKE; OnPress then ignores taps and
	/// OnPressDecide navigates instead of skipping.
	/// </summary>
	private bool                    mIsFinishByEffect = false;
	/// <summary>
	/// Set when a tap skipped the running effect, so a second press does nothing.
	/// </summary>
	private bool                    mIsSkipByEffect = false;

	private CardData                mBeforeCard;
	private CardData                mAfterCard;
	private bool                    mIsStoryOpen = false;
	private int                     mStoryMemberMstId = 0;
	/// <summary>
	/// Level whose gauge segment is animating; it starts at the before level and
	/// OnActiveGaugeAnimCallback increments it before each segment.
	/// </summary>
	private int						kLevelNow;
	/// <summary>
	/// Handle of the gauge sound, kept so later callbacks and the skip path can stop it.
	/// </summary>
	private CriAtomExPlayback? 		m_CriAtomExPlayback = null;

	enum GAUGE_EXP {
		NOW_GAUGE=0,
		ADD_GAUGE=1,
	}

	// ラベルリストのインデックス
	private enum LABEL_LIST_ID
	{
		NAME = 0,				// 名前
		LV_NOW,					// レベル：現在
		LV_MAX,					// レベル：最大
		LV_UP,					// レベル：UP
		PERFORM,				// Perform
		PERFORM_UP,				// Perform：UP
		STAMINA,				// Stamina
		STAMINA_UP,				// Stamina：UP
		LOVE_LV,				// 絆Lv
		LOVE_UP,				// 絆Lv：UP
		FRIEND_NOW,				// やる気：現在値
		FRIEND_MAX,				// やる気：最大値
		FRIEND_UP,				// やる気：UP
		SKL_NAME,				// スキル名
		SKL_LV_NOW,				// 覚醒スキル：現在値
		SKL_LV_MAX,				// 覚醒スキル：最大値
		SKL_LV_UP,				// 覚醒スキル：UP
		SKL_DETAIL,				// スキル詳細
		LSKL_NAME,				// リーダースキル名
		LSKL_DETAIL,			// リーダースキル詳細
		MAX_LABEL,
	}


	public CardMainController   controller;   // コントローラー
    public OpenStoryDialogController OpenStoryDialog;       // ストーリー開放ダイアログ
	public CardDialogCtrl		mCardDialogCtrl;	// メッセージダイアログ
	public BoxCollider			mCardCollider;	// カードのボックスコライダ

	public void Init() {
		/** 初期化 */
        // id取得
        m_TitleLabel = HeaderFrame.SafeFind("TitleFrame/NameLabel").GetSafeComponent<UILabel>();
        // 画像取得
        m_TexChara = MainFrame.SafeFind("CardFrame/Card/TexChara").GetSafeComponent<UITexture>();
        // 覚醒ランクアップ表記取得
        m_RarityUpLabel = MainFrame.SafeFind("InfoFrame/NameFrame/UpFrameLabel/UpValueLabel").GetSafeComponent<UILabel>();
        // ゲージ取得
        mScaleTween = GaugeExpList [(int)GAUGE_EXP.ADD_GAUGE].GetComponent<TweenScale>();
        // ボタンのモーション
        mPositionTweenByMusical = HeaderFrame.FindChild("ToMusicalBtn").GetComponent<TweenPosition>();
        // ラベルの取得 取得するオブジェクトはPrefabの中
        string[] CHILD_LABELS = {
			"NameFrame/NameLabel",							// 名前
			"DetailFrame/LvFrame/LvLabelBase/NowLabel",		// レベル：現在
			"DetailFrame/LvFrame/LvLabelBase/MaxLabel",		// レベル：最大,
			"DetailFrame/LvFrame/LvLabelBase/UpFrameLabel/UpValueLabel",// レベル：UP,
			"DetailFrame/StatusFrame/PerformBaseFrame/LabelValue",// Perform,
			"DetailFrame/StatusFrame/PerformBaseFrame/UpFrameLabel/UpValueLabel",//Perform：UP,
			"DetailFrame/StatusFrame/StaminaBaseFrame/LabelValue",// Stamina：
			"DetailFrame/StatusFrame/StaminaBaseFrame/UpFrameLabel/UpValueLabel",// Stamina：UP
			"DetailFrame/CommFrame/LoveLvBase/LvLabel",		// 絆Lv
			"DetailFrame/CommFrame/LoveLvBase/UpFrameLabel/UpValueLabel",// 絆Lv：UP
			"DetailFrame/CommFrame/FriendLvBase/NowLabel",	// やる気：現在値
			"DetailFrame/CommFrame/FriendLvBase/MaxLabel",	// やる気：最大値
			"DetailFrame/CommFrame/FriendLvBase/UpFrameLabel/UpValueLabel",// やる気：UP
			"DetailFrame/SklFrame/NameLabel",				// スキル名
			"DetailFrame/SklFrame/LvLabelBase/NowLabel",	// 覚醒スキル：現在値
			"DetailFrame/SklFrame/LvLabelBase/MaxLabel",	// 覚醒スキル：最大値
			"DetailFrame/SklFrame/LvLabelBase/UpFrameLabel/UpValueLabel",// 覚醒スキル：UP
			"DetailFrame/SklFrame/EfctLabel",				// スキル詳細
			"DetailFrame/LeaderSklFrame/NameLabel",			// リーダースキル名
			"DetailFrame/LeaderSklFrame/EfctLabel"			// リーダースキル詳細
		};
        {
            // InfoFrame
            Transform trans = MainFrame.FindChild("InfoFrame");
            // Relies on CHILD_LABELS matching LABEL_LIST_ID entry for entry.
            for (int i = 0; i < LabelList.Length; i++)
            {
                LabelList[i] = trans.FindChild(CHILD_LABELS[i]).GetComponent<UILabel>();
            }
        }
        //カード詳細処理
        {
            // Prepares the detail panel once here; Setting later fills it with the after card.
            CardDetailDisp cdd = transform.FindChild("CardDetailDisp").GetComponent<CardDetailDisp>();
            cdd.InitHierarchy( CardDetailDisp.DetailType.DEFAULT );
        }
    }
    // バッジの切り替え
    private void ChangeSprite(UISprite spr_, string name_)
    {
        // Resizes the sprite to the atlas entry's native size after switching it.
        spr_.spriteName = name_;
        UISpriteData sp = spr_.GetAtlasSprite();
        spr_.width = sp.width;
        spr_.height = sp.height;
    }

	// Use this for initialization
	public void Setting(MODE _mode, CardData _beforeCardData, CardData _afterCardData, bool isStoryOpen = false, int storyMemberMstId = 0) {
		m_Mode = _mode;
		mIsFinishByEffect = false;
		mIsSkipByEffect = false;
		m_animationList = new List<AnimationCallbackCtrl>();
		mBeforeCard = _beforeCardData;
		mAfterCard = _afterCardData;
		// Gauge counting starts at the before level; each segment pre-increments it.
		kLevelNow=_beforeCardData.levelNum;
		mIsStoryOpen = isStoryOpen;
		mStoryMemberMstId = storyMemberMstId;
		// Rewinds the music button tween so a later PlayForward replays its entrance.
		mPositionTweenByMusical.ResetToBeginning();
		BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
		// Re-enables the tap collider, which OnPress and OnEndSkillUpAnimCallback disable.
		boxCollider.enabled = true;

		// スキルのデータ
		CardData.Skill pSkill = null;
		if (_afterCardData.skill != null && _afterCardData.skill.Count > 0) {
			pSkill = _afterCardData.skill [0];
		}

		// リーダースキルのデータ
		CardData.LeaderSkill pLeaderSkill = null;
		if (_afterCardData.leaderSkill != null && _afterCardData.leaderSkill.Count > 0) {
			pLeaderSkill = _afterCardData.leaderSkill [0];
		}
		string strainingLevel = null;			// やる気レベル
		string strainingLevelMax = null;		// やる気レベル最大
		string addPerformance = null;			// パフォーマンス + 加算値
		string addPerformanceUp = null;			// パフォーマンス + UP時
		string addToughness = null;				// タフネス + 加算値
		string addToughnessUp = null;			// タフネス + UP時
		string skillName = string.Empty;		// スキル名
		string skillForceLv = "--";				// 現在の強化値
		string skillForceLvMax = "--";			// 現在の強化最大
		string skillForceLvUp = "--";			// 上限値アップ
		string skillDetail = "---";				// 詳細説明

		// パラメータをアップデート 注意：マスターに登録されているID順になっているのでラベルリストの順番を変える時は注意
		base.transform.FindChild("CardDetailDisp").GetComponent<CardDetailDisp>().Setting( _afterCardData );
		switch(m_Mode){
		case MODE.MERG :
			/**　強化画面からの遷移 */
			m_TitleLabel.text = "レッスン結果";
			// UPバッジの非表示
			m_RarityUpLabel.parent.gameObject.SetActive(false);
			// PARAメータ
			strainingLevel = _beforeCardData.levelNum.ToString();
			strainingLevelMax = string.Empty;
			addPerformance = _beforeCardData.performance.ToString();
			addPerformanceUp = string.Empty;
			addToughness = _beforeCardData.toughness.ToString();
			addToughnessUp = string.Empty;
			// スキル関連
			if(pSkill != null){
				skillName = pSkill.name;
				skillForceLv = _beforeCardData.skill[0].level.ToString();
				skillForceLvMax = pSkill.max_lv.ToString();
				skillForceLvUp = string.Empty;
				skillDetail = pSkill.effectText;
			}
			// ゲージのリセット
			GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE].gameObject.SetActive(false);
			GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].gameObject.SetActive(true);
			// 最初のゲージ計算表示
			OnActiveGaugeAnimCallback();
			// The card stays untappable during the effect; step 4 of Update re-enables it.
			if (mCardCollider != null) {
				mCardCollider.enabled = false;
			}
			// Comparing the before card with itself hides every up badge, so the screen starts
			// from the old values.
			UpdateParameter(mBeforeCard, mBeforeCard);

			// コライダーのOnPressで取得、OnPressに移行する
			break;
		case MODE.AWAKE :
			/** 限界突破画面からの遷移 */
			m_TitleLabel.text = "メイクアップ結果";
			// パラメータ設定
			strainingLevel = _afterCardData.levelNum.ToString();
			strainingLevelMax = "---";
			addPerformance = _afterCardData.performance.ToString();
			addPerformanceUp = "-------";
			addToughness = _afterCardData.toughness.ToString();
			addToughnessUp = "-------";
			// スキル関連
			if(pSkill != null){
				skillName = pSkill.name;
				skillForceLv = pSkill.level.ToString();
				skillForceLvMax = pSkill.max_lv.ToString();
				skillDetail = pSkill.effectText;
			}
			mPositionTweenByMusical.PlayForward();
			// AWAKE has no gauge sequence: marking it finished at once lets OnPressDecide navigate
			// directly, and m_step is left untouched.
			mIsFinishByEffect = true;
			GaugeExpList [(int)GAUGE_EXP.NOW_GAUGE].gameObject.SetActive(true);
			GaugeExpList [(int)GAUGE_EXP.ADD_GAUGE].gameObject.SetActive(false);

			// パラメータ反映
			UpdateParameter(mAfterCard, mBeforeCard);

			// コライダーのOnPressで取得、OnPressに移行する
			break;
		}
	}

	void OnEnable()
	{
		// Shows the queued animation again when the object is re-enabled while one is still
		// pending.
		if (m_animationList != null && m_animationList.Count > 0) {
			Debug.Log ("exec animation");
			m_animationList [0].gameObject.SetActive (true);
		}
	}

	private int	m_step=0;
	private Animation m_obsAnime;

	void Update() {
		// Steps 1 and 101 repeat a full gauge fill and a level-up animation per gained level; 2
		// and 201 run the last partial fill and an optional skill-up animation; 3 and 301 show the
		// story dialog if any; 4 re-enables the card; 5 and the initial 0 idle.
		switch (m_step) {
		case 1:
			// Segment completion is found by polling whether the tween is still enabled.
			if (!mScaleTween.enabled) {
				m_step = 101;
				m_obsAnime = OnFinishGaugeAnimCallcack ();
			}
			break;
		case 101:
			if (!m_obsAnime.isPlaying) {
				m_step = 102;
				OnFinishedAnimationCallback ();
			}
			break;
		case 2:
			if (!mScaleTween.enabled) {
				m_step=201;
				m_obsAnime=OnEndGaugeAnimCallback ();
			}
			break;
		case 201:
			// OnEndGaugeAnimCallback returns null when the skill level did not rise, so the end
			// callback runs on the next frame.
			if (m_obsAnime==null || !m_obsAnime.isPlaying) {
				m_step=202;
				OnEndSkillUpAnimCallback ();
			}
			break;
		case 3:
			// No story, or no master entry for the id, goes straight to step 4.
			if (mIsStoryOpen) {
				MasterData.StoryMember storyMemberData = Singleton<MasterStatus>.GetInstance().GetStoryMember(mStoryMemberMstId);
				if (storyMemberData != null) {
					OpenStoryDialog.OpenDialog (DramaData.STORY_TYPE.MEMBER, storyMemberData.flavor_text);
					// Badge state is requested here; step 301 waits for the request to finish.
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
					m_step = 301;
				} else {
					m_step = 4;
				}
			} else {
				m_step = 4;
			}
			break;
		case 301:
			// Waits for both the dialog to close and the badge request to complete before
			// refreshing the footer badges.
			if (!OpenStoryDialog.isActive && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				// ストーリーのバッジは常に更新する
				controller.menuDisp.FooterBadgeCheck();
				m_step=4;
			}
			break;
		case 4:
			if (mCardCollider != null) {
				mCardCollider.enabled = true;
			}
			// From here taps go to navigation instead of skipping.
			mIsFinishByEffect = true;
			m_step=5;
			break;
		case 5:
			break;
		}
	}
	/** タップ時の時の処理 */
	public void OnPress(bool isDown) {
		// isDown is not checked, so this runs on press and release alike; the first call sets
		// mIsSkipByEffect and the second is ignored. m_step>=1 blocks taps before the gauge
		// sequence has started.
		if (!mIsFinishByEffect && !mIsSkipByEffect && m_step>=1) {
			OnPressDecide ();
			// Disabling the collider keeps further presses from reaching this component.
			BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
			boxCollider.enabled = false;
		}
	}

	/** 曲選択ボタンが押された時の処理 */
	public void OnPressMusical(){
        controller.menuDisp.SetChangeMusicSel(false);
	}

	void PositiveCallback()
	{
		// 調整ボタン表示切り替え
		controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
	}

	public void OnPressDecide()
	{
		// After the effect this leaves the result screen; before it, it skips the effect.
		if (mIsFinishByEffect) {
			// 強化ランクが限界突破時
			if (mAfterCard.isMaxParameter) {
				string message;
				if (mAfterCard.isSkillEnable) {
					message = "キャストとスキルのＬｖがＭＡＸのため、\nこれ以上強化できません\n選択画面から強化するキャストを選んでください";
				} else {
					message = "キャストのＬｖがＭＡＸのため、\nこれ以上強化できません\n選択画面から強化するキャストを選んでください";
				}
				mCardDialogCtrl.OpenMessagePositive ("強化ＭＡＸ", message);
				mCardDialogCtrl.SetPositiveCallback (PositiveCallback);
			} else {
				switch (m_Mode) {
				case MODE.MERG:
					controller.Mode = CardMainController.MODE.MERG_MAIN;
					break;
				case MODE.AWAKE:
					controller.Mode = CardMainController.MODE.AWAKE_MAIN;
					break;
				default:
					Debug.LogError ("OnPressDecide : unknown mMode");
					Debug.Break ();
					break;
				}
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
		} else if (!mIsSkipByEffect)  {
			// カードレベルアップアニメーション破棄
			base.transform.SafeFind("CharaLevelUp").gameObject.SetActive(false);
			base.transform.SafeFind("SkillLevelUp").gameObject.SetActive(false);
			// tweeterの強制終了
			mScaleTween.enabled = false;
			if (m_CriAtomExPlayback!=null) {
				m_CriAtomExPlayback.Value.Stop ();
			}
			// ゲージのテクスチャを現在値に差し替え
			float gauge=(float)mAfterCard.expNum / (float)mAfterCard.expMax;
			GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].transform.localScale = new Vector3(gauge,1f,1f);
			// 数値変更
			UpdateParameter(mAfterCard, mBeforeCard);
			// 文言　曲解放ボタン出現
			mPositionTweenByMusical.PlayForward ();
			// 飛ばしたフラグ
			mIsSkipByEffect = true;
			// Jumping to step 3 keeps Update from treating the stopped tween as a finished
			// segment.
			m_step = 3;
		}
	}

	/** アップデートパラメータ */
	private void UpdateParameter(CardData afterCard, CardData beforeCard, bool isSkill = true) {
		int addLevel = afterCard.levelNum - beforeCard.levelNum;
		LabelList [(int)LABEL_LIST_ID.LV_NOW].text = afterCard.levelNum.ToString ();
		if (addLevel > 0) {
			LabelList [(int)LABEL_LIST_ID.LV_UP].text = "↑ " + addLevel;
			LabelList[(int)LABEL_LIST_ID.LV_UP].transform.parent.gameObject.SetActive(true);
		} else {
			LabelList[(int)LABEL_LIST_ID.LV_UP].transform.parent.gameObject.SetActive(false);
		}

		// A raised level cap is shown in orange instead of with a badge.
		int addLevelMax = afterCard.levelMax - beforeCard.levelMax;
		LabelList[(int)LABEL_LIST_ID.LV_MAX].text = afterCard.levelMax.ToString();
		if (addLevelMax > 0) {
			// 最大値UP => 橙色   FF AF 36 FF
			LabelList[(int)LABEL_LIST_ID.LV_MAX].color = new Color32(255, 175, 54, 255);
		} else {
			// BLACK.
			LabelList[(int)LABEL_LIST_ID.LV_MAX].color = new Color32(49, 49, 49, 255);
		}

		int addPerformance = afterCard.performance - beforeCard.performance;
		LabelList[(int)LABEL_LIST_ID.PERFORM].text = afterCard.performance.ToString();
		if(addPerformance > 0){
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].text = "↑ " + addPerformance;
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].transform.parent.gameObject.SetActive(true);
		}else{
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].transform.parent.gameObject.SetActive(false);
		}

		int addToughness = afterCard.toughness - beforeCard.toughness;
		LabelList[(int)LABEL_LIST_ID.STAMINA].text = afterCard.toughness.ToString();
		if (addToughness > 0) {
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].text = "↑ " + addToughness;
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].transform.parent.gameObject.SetActive(true);
		} else {
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].transform.parent.gameObject.SetActive(false);
		}

		// 親は指定なし。あれば活性.
		if (afterCard.isSkillEnable && beforeCard.isSkillEnable) {
			int addForceSkillLv = afterCard.skill [0].level - beforeCard.skill [0].level;
			LabelList [(int)LABEL_LIST_ID.SKL_LV_NOW].text = afterCard.skill [0].level.ToString ();
			LabelList [(int)LABEL_LIST_ID.SKL_DETAIL].text = afterCard.skill [0].effectText;
			// isSkill false hides the skill badge during the per-level refresh.
			if (addForceSkillLv > 0 && isSkill != false) {
				// UPさせる.
				LabelList [(int)LABEL_LIST_ID.SKL_LV_UP].text = "↑ " + addForceSkillLv;
				LabelList [(int)LABEL_LIST_ID.SKL_LV_UP].transform.parent.gameObject.SetActive (true);
			} else {
				// UPさせない.
				LabelList [(int)LABEL_LIST_ID.SKL_LV_UP].transform.parent.gameObject.SetActive (false);
			}
		}
	}

	// カードゲインのゲージアップアニメーション
	public void OnActiveGaugeAnimCallback() {
		// Example: before level 3, after level 5: kLevelNow becomes 4, then 5, each a full fill
		// (step 1); then 6 exceeds 5, so the last segment fills to expNum over the exp needed at
		// level 6 (step 2). With no level gained, the first call goes straight to the partial
		// fill.
		kLevelNow++;
		EventDelegate ed = new EventDelegate (this, "OnFinishGaugeAnimCallcack");
		mScaleTween.RemoveOnFinished (ed);
		float value=0;
		if (mAfterCard.levelNum >= kLevelNow) {
			value = 1;
			m_step=1;
		} else {
			ed=new EventDelegate(this,"OnEndGaugeAnimCallback");
			MasterData.CardGrowType growType = GetCardGrowType (mBeforeCard.growType, kLevelNow);
			// A missing grow entry or non-positive exp leaves the gauge empty instead of dividing
			// by zero.
			if (growType == null || growType.exp <= 0) {
				value = 0;
			} else {
				value = (float)mAfterCard.expNum / (float)growType.exp;
			}
			m_step = 2;
		}
		// Each segment restarts from an empty gauge.
		mScaleTween.from = new Vector3 (0, 1, 1);
		mScaleTween.to = new Vector3 (value, 1, 1);
		mScaleTween.ResetToBeginning ();
		mScaleTween.PlayForward ();
		m_CriAtomExPlayback = AdxSoundManager.GetInstance ().PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_05");
	}
	// ゲージのアップが終了した時
	public Animation OnFinishGaugeAnimCallcack() {
		// SE
		if (m_CriAtomExPlayback!=null) {
			m_CriAtomExPlayback.Value.Stop ();
		}

		// 現在のカードデータ
		CardData cardData = MergGrowCardData (mBeforeCard, kLevelNow);
		UpdateParameter (cardData, mBeforeCard, false);

		AnimationCallbackCtrl animCtrl=base.transform.SafeFind("CharaLevelUp").GetSafeComponent<AnimationCallbackCtrl> ();
		// SE
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_10");
		animCtrl.gameObject.SetActive (true);
		// Queued so OnFinishedAnimationCallback and OnEndSkillUpAnimCallback deactivate it in
		// order.
		m_animationList.Add (animCtrl);
		return animCtrl.transform.GetComponent<Animation> ();
	}
	// アニメーションの終了時
	public void OnFinishedAnimationCallback() {
		// SE
		if (m_CriAtomExPlayback!=null) {
			m_CriAtomExPlayback.Value.Stop ();
		}

		// Drops the finished animation at the head of the queue.
		if (m_animationList.Count > 0) {
			m_animationList [0].gameObject.SetActive (false);
			m_animationList.RemoveAt (0);
		}
		if (m_animationList.Count > 0) {
			Debug.Log ("exec animation");
			m_animationList [0].gameObject.SetActive (true);
		} else {
			// With the queue empty, the next gauge segment starts, which increments kLevelNow.
			OnActiveGaugeAnimCallback ();
		}

	}
	// ゲージアップ
	public Animation OnEndGaugeAnimCallback() {
		// SE
		if (m_CriAtomExPlayback!=null) {
			m_CriAtomExPlayback.Value.Stop ();
		}

		// 最低限
		if (mAfterCard.skill == null || mAfterCard.skill.Count <= 0 || mBeforeCard.skill == null || mBeforeCard.skill.Count <= 0) {
			OnEndSkillUpAnimCallback ();
			return null;
		}

		int addForceSkillLv = mAfterCard.skill [0].level - mBeforeCard.skill [0].level;
		// A skill rise shows the final values with the skill badge and plays the skill level-up
		// animation; otherwise null is returned.
		if (addForceSkillLv > 0) {
			UpdateParameter (mAfterCard, mBeforeCard);
			AnimationCallbackCtrl animCtrl=base.transform.SafeFind("SkillLevelUp").GetSafeComponent<AnimationCallbackCtrl> ();

			// SE
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_10");
			animCtrl.gameObject.SetActive (true);
			m_animationList.Add (animCtrl);
			return animCtrl.transform.GetComponent<Animation> ();
		}
		return null;
	}
	// スキルレベルアップアニメーションの後
	private void OnEndSkillUpAnimCallback() {
		// 曲解放アニメーション
		mPositionTweenByMusical.PlayForward ();
		// Hands control to the story and finish steps of Update.
		m_step = 3;
		// コライダー無効
		BoxCollider box = this.gameObject.GetComponent<BoxCollider>();
		box.enabled = false;
		if (m_animationList.Count > 0) {
			m_animationList [0].gameObject.SetActive (false);
			m_animationList.RemoveAt (0);
		}
		if (m_animationList.Count > 0) {
			Debug.Log ("exec animation");
			m_animationList [0].gameObject.SetActive (true);
		}
	}
	private static MasterData.CardGrowType GetCardGrowType(int _type, int _level)
	{
		// Without a session key or with no host, a fixed 10000 exp per level is used, e.g. 2500
		// exp fills a quarter of the gauge.
		if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
		{
			MasterData.CardGrowType cardGrowType = new MasterData.CardGrowType();
			cardGrowType.exp = 10000;
			
			return cardGrowType;
		}
		return Singleton<MasterStatus>.GetInstance().GetCardGrowType(_type, _level);
	}
	private static CardData MergGrowCardData(CardData target, int levelNow)
	{
		// Under the same offline condition the data is built by adding levelNow to the target's
		// level, performance and toughness, keeping its level cap; otherwise it comes from
		// CardMainCalcUtil by master id.
		if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
			CardData cardData = new CardData ();
			cardData.levelNum = target.levelNum + levelNow;
			cardData.levelMax = target.levelMax;
			cardData.performance = target.performance + levelNow;
			cardData.toughness = target.toughness + levelNow;
			return cardData;
		} else {
			return CardMainCalcUtil.MergGrowCardData (target.mstId, levelNow);
		}
	}
}
