/*
 * Shows the user's login bonuses one entry at a time. OnEnable resets m_idx to 0, and
 * SettingLoginBonus sets the background, icon row and get-dialog for bonusInfoList[m_idx]
 * according to the bonus type; the background load callback starts the fade-in. OnFinishedTween
 * shows the stamp copies at full alpha. After a fade-out, it advances m_idx and either sets up the
 * next entry or ends the sequence. In between, the stamp finish plays sounds and restarts a wait
 * tween, OnFinishedTweenWait opens the dialog, and taps on the message window step through its
 * text and then fade the screen out.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusBaseMain : MonoBehaviour
{
	// -------------------------------------------------------
	// const

	// ログインボーナス表示チェック用文字列
	private const string PREFS_KEY_LOGIN_TIME = "dorvelio_is_login_bonus_disp";

	// 喋るキャラ3パターン

	private const int VOICE_PTN = 3;
	/// <summary>
	/// IconSetting checks at most IconBase_0 to IconBase_6 and stops at the first slot that is
	/// missing.
	/// </summary>
	private const int ICON_MAX = 7;

	// -------------------------------------------------------
	// field
	// 子ボーナス含むオール
	private ContinuousBonusBaseMain m_continuousBonusBase;

	private EventBonusBaseMain m_eventBonusBase;

	private BirthdayBonusBaseMain m_birthdayBonusBase;

	// 趣味でキャラがフェードインしてくるアニメに使う
	private TweenAlpha m_tweenAlpha;
	/// <summary>
	/// Rewound and replayed by OnFinishedTweenStamp after each stamp.
	/// </summary>
	private TweenParam m_tweenParam;

	//スタンプ親
	private GameObject m_stampBase;
	//スタンプインスタンス
	private MarkEffectCtrl m_stampClone;

	//スタンプインスタンス
	private MarkEffectCtrl m_stampClone2;

	// 共通ダイアログ
	private CommonDialogCtrl m_commonDialog;
	/// <summary>
	/// Taken from the same object as m_commonDialog, so the dialog that opens later shows what
	/// Setting filled in.
	/// </summary>
	private BonusGetDialogCtrl m_bonusGetCtrl;

	private MsgWindowCtrl m_mesWindow;
	private MsgWindowCtrl m_mesWindowMono;

	/// <summary>
	/// OnFinishedCommonDialog points this handler's delegate at OnClickText and enables it.
	/// </summary>
	private CheckTouch m_checkTouch;

	// 表示するインデックス
	private int m_idx;

	// 背景テクスチャ
	private UITexture m_bgTex;

	//------ 各インスタンスが持つ、現在の表示すべきログインボーナス情報
	private PlayerData.LoginBonusInfo m_info;

	// 発声する音声リスト
	private string[,] voiceAssetNameList =
		new string[,] {
		{"sv_01006", "sv_01007", "sv_01008"}, {"sv_02006", "sv_02007", "sv_02008"},
		{"sv_03006", "sv_03007", "sv_03008"}, {"sv_04006", "sv_04007", "sv_04008"},
		{"sv_05006", "sv_05007", "sv_05008"}, {"sv_06006", "sv_06007", "sv_06008"},
		{"sv_07006", "sv_07007", "sv_07008"}
	};

	// 通常背景リスト
	private string[] continuousBgName =
		new string[] {
			string.Empty,
			"loginbonus_normal_kyo",
			"loginbonus_normal_iori",
			"loginbonus_normal_sousei",
			"loginbonus_normal_hinata",
			"loginbonus_normal_takuto",
			"loginbonus_normal_amane",
			"loginbonus_normal_subaru"
		};

	// 誕生日背景リスト
	private string[] birthdayBgName =
		new string[] {
			string.Empty,
			"loginbonus_birthday_kyo",
			"loginbonus_birthday_iori",
			"loginbonus_birthday_sousei",
			"loginbonus_birthday_hinata",
			"loginbonus_birthday_takuto",
			"loginbonus_birthday_amane",
			"loginbonus_birthday_subaru"
		};

	// -------------------------------------------------------
	// Unity events

	// Use this for initialization
	void Awake()
	{
		// m_continuousBonusBase doubles as the flag that the lookups below have already run.
		if (m_continuousBonusBase == null) {
			m_continuousBonusBase = transform.SafeFind("ContinuousBonusBase").GetSafeComponent<ContinuousBonusBaseMain>();
			m_eventBonusBase = transform.SafeFind("EventBonusBase").GetSafeComponent<EventBonusBaseMain>();
			m_birthdayBonusBase = transform.SafeFind("BirthdayBonusBase").GetSafeComponent<BirthdayBonusBaseMain>();
			m_tweenAlpha = transform.GetSafeComponent<TweenAlpha>();
			m_tweenParam = transform.GetSafeComponent<TweenParam>();
			m_stampBase = transform.SafeFind("MarkEffectBase").gameObject;
			m_commonDialog = transform.SafeFind("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
			m_bonusGetCtrl = (m_commonDialog.transform).GetSafeComponent<BonusGetDialogCtrl>();
			m_mesWindow = transform.SafeFind("MesWindow").GetSafeComponent<MsgWindowCtrl>();
			m_mesWindowMono = transform.SafeFind("MesWindowMono").GetSafeComponent<MsgWindowCtrl>();

			// 姉妹のタッチ制御コンポーネント
			m_checkTouch = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetCheckTouchCtrl();

			// ボーナス情報背景
			m_bgTex = transform.SafeFind("Bg").GetSafeComponent<UITexture>();
		}
	}

	void OnEnable()
	{
		// Awake runs before the first OnEnable, so the cached children exist here.
		// SettingLoginBonus needs loginBonus to be set and bonusInfoList to hold at least one
		// entry; IsDispCheck only tests the first of these.
		m_idx = 0;
		SettingLoginBonus();
	}

	// -------------------------------------------------------
	// public method

	// 準備が完了したので、ログインボーナスを表示させましょう
	public void Begin()
	{
		m_tweenAlpha.PlayForward();
	}

	// ユーザーIDと合わせたログインボーナス保存用キー作成
	private string MakeUserPrefsKey()
	{
		// Key is per user, e.g. id 123 gives "123_dorvelio_is_login_bonus_disp".
		return Singleton<UserStatus>.GetInstance().playerBasic.id.ToString() + "_" + PREFS_KEY_LOGIN_TIME;
	}

	/// <summary>
	/// 表示チェック
	/// </summary>
	/// <returns><c>true</c>を返す事でログインボーナス準備完了</returns>
	public bool IsDispCheck()
	{
		// ユーザーステータスに値が入ってるなら
		if (Singleton<UserStatus>.GetInstance().loginBonus == null) {
			return false;
		}
		return true;
	}

	public bool IsDisp()
	{
		return IsDispCheck();
	}

	private void IconSetting(Transform parent_)
	{
		for (int i = 0; i < ICON_MAX; i++) {
			// アイコンベース取得
			Transform ichiBase = parent_.Find("IconBase_" + i.ToString());
			// A missing IconBase_i ends the loop, so a layout with five slots stops at i equal to
			// 5.
			if (ichiBase == null) {
				break;
			}

			// Every slot is reset to the clear texture and an empty label with the mark hidden, so
			// nothing carries over from a previous entry.
			ichiBase.SafeFind("IconTex").GetSafeComponent<UITexture>().mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_clear") as Texture;
			ichiBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>().text = string.Empty;

			// 取得済みマーク
			ichiBase.SafeFind("GetMark").gameObject.SetActive(false);

			//アイコンベースの情報取得

			if (i < m_info.itemList.Count) {
				// アセット情報
				AssetData.Asset asset = m_info.itemList[i];

				// アイコンベース
				UITexture tex = ichiBase.SafeFind("IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref tex, asset.fileIconS, null);

				// 追加情報
				// ラベル
				UILabel label = ichiBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>();
				label.text = string.Empty;

				// Same formatting as BonusGetDialogCtrl.SetLabel: ids 1001 and 1002 get "x " plus
				// the count, point types get the count plus "pt", and all listed types after those
				// leave the label empty.
				switch ((AssetData.TYPE)asset.assetType) {
				case AssetData.TYPE.ITEM:
					switch (asset.assetId) {
					case 1001:
					case 1002:
						label.text = "x " + asset.assetNum.ToString();
						break;
					}
					break;

				case AssetData.TYPE.GACHA:
				case AssetData.TYPE.EXP:
				case AssetData.TYPE.EMOTIONAL:
				case AssetData.TYPE.FRIENDLY:
				case AssetData.TYPE.LOVELY:
					label.text = asset.assetNum.ToString() + "pt";
					break;

				case AssetData.TYPE.CARD:
					break;
				case AssetData.TYPE.MONEY:
					break;
				case AssetData.TYPE.BACKSTAGE:
					break;
				case AssetData.TYPE.EVENT:
					break;
				case AssetData.TYPE.STAMINA:
					break;
				case AssetData.TYPE.TICKET:
					break;
				case AssetData.TYPE.PACKAGE:
					break;
				case AssetData.TYPE.AVATAR:
					break;
				case AssetData.TYPE.FIRST_SELECT:
					break;
				case AssetData.TYPE.AGREE:
					break;
				case AssetData.TYPE.EVENT_TICKET:
					break;
				}

				// 誕生日(誕生日に限って言うなら、貰ったログインボーナスを、の意味)
				if (m_info.bonusType != PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY) { // 誕生日ボーナスは取得済み表示無し

					//取得済み
					if (i < m_info.getIdx) {
						// マーク表示
						ichiBase.SafeFind("GetMark").gameObject.SetActive(true);
					} else if (i == m_info.getIdx) //受取ったばかり
					{
						// In non-birthday rows, slots before getIdx only show the get mark. The
						// slot at getIdx gets a stamp copy whose finish calls
						// OnFinishedTweenStamp, and later slots get neither.
						GameObject go = (GameObject)Instantiate(m_stampBase);
						m_stampClone = go.GetSafeComponent<MarkEffectCtrl>();
						m_stampClone.gameObject.transform.parent = ichiBase;
						m_stampClone.gameObject.transform.localScale = Vector3.one;
						m_stampClone.gameObject.transform.localPosition = Vector3.zero;
						// スタンプ演出
						m_stampClone.Begin(OnFinishedTweenStamp);
					}
				} else if (i == 0) {
					// 誕生日の1個目 常に表示
					GameObject go = (GameObject)Instantiate(m_stampBase);
					// Birthday slot 0 is stamped without a callback, so the sound and wait tween
					// start from the later slots.
					m_stampClone = go.GetSafeComponent<MarkEffectCtrl>();
					m_stampClone.gameObject.transform.parent = ichiBase;
					m_stampClone.gameObject.transform.localScale = Vector3.one;
					m_stampClone.gameObject.transform.localPosition = Vector3.zero;
					// スタンプ演出
					m_stampClone.Begin();
				} else {
					// Each later birthday slot overwrites m_stampClone2, so with three items it
					// ends up holding the copy in slot 2. These copies wait 0.2 seconds and then
					// call OnFinishedTweenStamp.
					GameObject go = (GameObject)Instantiate(m_stampBase);
					m_stampClone2 = go.GetSafeComponent<MarkEffectCtrl>();
					m_stampClone2.gameObject.transform.parent = ichiBase;
					m_stampClone2.gameObject.transform.localScale = Vector3.one;
					m_stampClone2.gameObject.transform.localPosition = Vector3.zero;
					// スタンプ演出
					m_stampClone2.Begin(OnFinishedTweenStamp, 0.2f);
				}
			} else {
				// 読み込んでるままになるのを防ぐ無しテクスチャセットしてく
				ichiBase.SafeFind("IconTex").GetSafeComponent<UITexture>().mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_clear") as Texture;
				ichiBase.SafeFind("InfoLabel").GetSafeComponent<UILabel>().text = string.Empty;
				// 出て来るスタンプマークは消しちゃう
				ichiBase.SafeFind("GetMark").GetSafeComponent<UISprite>().enabled = false;
			}
		}
	}

	// 終了処理
	private void Term()
	{
		// 出ない子は全て消しちゃいましょ
		m_continuousBonusBase.gameObject.SetActive(false);
		m_eventBonusBase.gameObject.SetActive(false);
		m_birthdayBonusBase.gameObject.SetActive(false);

		// Deactivating this object ends the sequence; OnEnable will reset m_idx when it is shown
		// again.
		gameObject.SetActive(false);
	}

	// ログインボーナス設定
	private void SettingLoginBonus()
	{
		// 全子を必ず非アクティブで開始
		m_continuousBonusBase.gameObject.SetActive(false);
		m_eventBonusBase.gameObject.SetActive(false);
		m_birthdayBonusBase.gameObject.SetActive(false);

		// 情報セットアップ
		m_info = Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList[m_idx];

		// 獲得アイテム(１個は獲得した物を表示し、２個獲得は右側の方を表示する)
		List<AssetData.Asset> assetList = new List<AssetData.Asset>();

		// ログインボーナスタイプ別にセットアップ
		switch (m_info.bonusType) {
		// 通算
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			// charaId indexes a list whose element 0 is empty, so a charaId of 2 picks the third
			// element.
			new TextureAssetCallBack(ref m_bgTex, continuousBgName[m_info.charaId], OnFinishedLoadBg);

			IconSetting(m_continuousBonusBase.transform);
			m_continuousBonusBase.gameObject.SetActive(true);

			// Only the item at getIdx goes to the dialog, so it uses the single-item layout.
			assetList.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(assetList);
			break;

		// イベントボーナスは通算専用だったけど帰り待ちは普通のログインボーナスでも共通仕様になった
		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:			// 初回は使わなくなった(re:2)
			new TextureAssetCallBack(ref m_bgTex, "loginbonus_event_beginner", OnFinishedLoadBg);

			IconSetting(m_eventBonusBase.transform);
			m_eventBonusBase.gameObject.SetActive(true);

			assetList.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(assetList);
			break;

		// 誕生日
		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
			new TextureAssetCallBack(ref m_bgTex, birthdayBgName[m_info.charaId], OnFinishedLoadBg);

			IconSetting(m_birthdayBonusBase.transform);
			m_birthdayBonusBase.gameObject.SetActive(true);

			// Birthday passes the whole item list, so with two or more items the dialog switches
			// to the multi-item layout and names the first two.
			m_bonusGetCtrl.Setting(m_info.itemList);
			break;

		// 帰り待ちログインボーナス
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			// The background name is built from charaId, so a charaId of 4 gives
			// "loginbonus_common_4".
			new TextureAssetCallBack(ref m_bgTex, "loginbonus_common_" + m_info.charaId, OnFinishedLoadBg);

			// Beginner and common types share the event layout and dialog handling; only the
			// background name differs.
			IconSetting(m_eventBonusBase.transform);
			m_eventBonusBase.gameObject.SetActive(true);

			assetList.Add(m_info.itemList[m_info.getIdx]);
			m_bonusGetCtrl.Setting(assetList);
			break;
		}
	}

	// -------------------------------------------------------
	// callback

	// 背景のロードが完了したらアニメーション開始
	public void OnFinishedLoadBg(UITexture _tex)
	{
		// The fade-in begins only once the background texture has loaded.
		Begin();
	}

	// tweenアルファの終了コールから呼ばれる
	public void OnFinishedTween()
	{
		// アルファが１なら
		if (m_tweenAlpha.value == 1) {
			// m_stampClone must have been set by IconSetting for the current entry before full
			// alpha is reached.
			m_stampClone.gameObject.SetActive(true);
			if (m_stampClone2 != null) {
				m_stampClone2.gameObject.SetActive(true);
			}
		} else //非アクティブなら
		{
			//次のログインボーナスを表示するかチェックしに行く
			m_idx++;

			// m_stampClone2 is cleared after it is destroyed, so a later entry without birthday
			// copies fails the null checks here instead of reaching a destroyed object.
			Destroy(m_stampClone.gameObject);
			if (m_stampClone2 != null) {
				Destroy(m_stampClone2.gameObject);
				m_stampClone2 = null;
			}

			// まだボーナスが残っているなら、次のコマへ
			// 情報が一時保存されているので、ここは保存している通りでループを回せばいい
			if (m_idx < Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList.Count) {
				// With three entries, m_idx values 1 and 2 set up the next entry, and 3 ends the
				// sequence.
				SettingLoginBonus();
			} else {
				// Term deactivates this object first, and then the menu's TheaterMode is set to
				// END_FIRST.
				Term(); // 全部のログインモードを終了する
				// 終了したので、また姉妹の場所に戻す
				Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.END_FIRST;
			}
		}
	}

	//スタンプ演出終了時
	public void OnFinishedTweenStamp()
	{
		// 喋る
		// 元キャラの声を発声すれば良いので、インスタンス側にセリフを持たせなくてよい
		if (m_info.bonusType == PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS) {
			// charaId counts from 1 while voice rows count from 0, so charaId 1 uses row 0. The
			// integer Random.Range excludes its upper bound, so the pattern is 0, 1 or 2.
			int charaIdx = m_info.charaId - 1;
			int voicePtn = Random.Range(0, VOICE_PTN);
			// 音声終了コールはなしですね
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(voiceAssetNameList[charaIdx, voicePtn], AdxSoundManager.CueSheetType.VOICE);
		}

		// スタンプ音
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE);

		// Rewinding before PlayForward makes the wait tween run in full again for every entry.
		m_tweenParam.ResetToBeginning();
		m_tweenParam.PlayForward();
		m_tweenParam.enabled = true;
	}

	// stampアニメーション終了時
	public void OnFinishedTweenWait()
	{
		// ダイアログ表記
		m_commonDialog.Open(OnFinishedCommonDialog);
	}

	// ダイアログが開き終わった時
	public void OnFinishedCommonDialog()
	{
		Debug.Log("dialog opened");

		// ログインボーナスのタイプ別に
		switch (m_info.bonusType) {
		// Every case shows m_info.text in the same window.
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			m_mesWindowMono.SetShow(m_info.text);
			break;

		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			m_mesWindowMono.SetShow(m_info.text);
			break;

		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
			m_mesWindowMono.SetShow(m_info.text);
			break;
		}

		// 持ったテキストの分、タッチ操作を開き文字を表示する
		EventDelegate.Set(m_checkTouch.GetDelegate(), OnClickText);
		// OnClickText enables this handler again only while the text is still unfinished.
		m_checkTouch.enabled = true;
	}

	// テキストがクリックされた(タップされた)ら
	public void OnClickText()
	{
		string str;

		switch (m_info.bonusType) {
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
			str = m_mesWindowMono.gameObject.transform.SafeFind("MessageStr").GetSafeComponent<UILabel>().text;
			// A tap on unfinished text reveals all of it. A tap on finished text hides the window
			// and plays the fade back toward alpha 0.
			if (!m_mesWindowMono.IsTextFinish()) {
				m_mesWindowMono.SetDispAllMes();
				m_checkTouch.enabled = true;
			} else {
				m_mesWindowMono.SetHide();
				m_tweenAlpha.PlayReverse();
			}
			break;

		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
		// Birthday shares this path, and all the types here act the same way as CONTINUOUS.
		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:		// 誕生日もイベントボーナスを使う
		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			str = m_mesWindowMono.gameObject.transform.SafeFind("MessageStr").GetSafeComponent<UILabel>().text;
			if (!m_mesWindowMono.IsTextFinish()) {
				m_mesWindowMono.SetDispAllMes();
				m_checkTouch.enabled = true;
			} else {
				m_mesWindowMono.SetHide();
				m_tweenAlpha.PlayReverse();
			}
			break;
		}
	}
}
