/*
 * Shows a profile panel for either the local player or a friend, fading it in and out with an
 * alpha tween. Setting only records what to show and switches the mode. Update then advances
 * through ORDER, CONNECT and SETTING on later frames, and asks RequestManager for fresh player
 * detail only for the player's own profile. SettingUser or SettingFriend builds a PROFILE_INFO,
 * fills the episode title plate and passes the data to SettingCore, which hands it to
 * ProfilePlaneBaseMain and starts the fade. Closing plays the tween backwards, and OnFinishedAlpha
 * then hides the object and either runs the stored callback or re-enables taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プロフィール制御.
/// </summary>
public class ProfileCtrl : MonoBehaviour
{
	//=========================================================================
	// 定数、クラス関連
	//=========================================================================
	/// <summary>
	/// ラブランキング情報
	/// </summary>
	public class PROFILE_LOVERANK_INFO
	{
		public int charaId;				//キャラクターID
		public string name;			//キャラ名
		public int lovePt;				//ラブpt
	}

	/// <summary>
	/// プロフィールに必要な情報
	/// </summary>
	public class PROFILE_INFO
	{
		public string name;			//ユーザー名
		public string charaName;		//主人公名
		public int rank;				//主人公ランク
		public int leaderCardId;		//リーダーカード

		public string profileText;		//プロフィール文
		public string goOutText;		//おでかけ文
		public string welcomeText;		//ありがとう文

		public List<PROFILE_LOVERANK_INFO> rankList;	//ラブランキング

		/// <summary>
		/// Filled from the main deck for the player, or with seven -1 entries for a friend.
		/// </summary>
		public int[] mainDeckCardId = null;		//デッキ（カードのID、無いなら-1）
	}

	//=========================================================================
	// メンバ、参照
	//=========================================================================
	private ProfilePlaneBaseMain m_baseMain;
	/// <summary>
	/// Alpha tween on this object. PlayForward shows the panel, PlayReverse hides it, and
	/// OnFinishedAlpha reads its value to tell which end was reached.
	/// </summary>
	private TweenAlpha m_dispTween;
	/// <summary>
	/// Set only when SettingCore receives a callback. When it is set, it replaces the default close
	/// handling in OnFinishedAlpha.
	/// </summary>
	private EventDelegate m_callback;

	//エピソード称号
	private GameObject m_eventTitleBase;
	private UISprite m_eventTitleSpr;
	private UILabel m_eventTitleLabel;
	/// <summary>
	/// Indexed directly by the title's rarity, so a rarity must be 0 to 3. Index 0 has an empty
	/// sprite name.
	/// </summary>
	private string[] titlePlateSpriteName = new string[]{"", "common_plate_copper", "common_plate_silver", "common_plate_gold"};
	/// <summary>
	/// Label outline colours that match titlePlateSpriteName index by index, so both arrays must
	/// keep the same length and order.
	/// </summary>
	private Color[] titlePlateShadowColor = new Color[] { new Color(), Singleton<DorviTra>.GetInstance().Color(243, 214, 196, 255), Singleton<DorviTra>.GetInstance().Color(250, 255, 255, 255), Singleton<DorviTra>.GetInstance().Color(255, 253, 145, 255)};

	//=========================================================================
	// プロフィール開き処理
	//=========================================================================
	public void SettingCore(PROFILE_INFO info_, bool isFriend_ = false, EventDelegate.Callback cb_ = null)
	{
		// References are looked up on the first call and reused afterwards.
		if (m_baseMain == null)
		{
			m_baseMain    = this.transform.SafeFind("ProfilePlaneBase").GetSafeComponent<ProfilePlaneBaseMain>();
		}
		if (m_dispTween == null)
		{
			m_dispTween   = this.transform.GetSafeComponent<TweenAlpha>();
		}

		m_baseMain.Setting(info_, isFriend_);

		this.gameObject.SetActive(true);
		m_dispTween.PlayForward();

		// Without a callback, taps elsewhere are disabled while the panel is open. The default
		// branch of OnFinishedAlpha re-enables them.
		if (cb_ == null)
		{
			Singleton<DorviTra>.GetInstance().SetTapInvalid(true);
		}
		else
		{
			// The callback is rebuilt from the delegate's target, cast to MonoBehaviour, and its
			// method name, so cb_ should be a method of a MonoBehaviour instance.
			m_callback = new EventDelegate();
			m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
	}

	/// <summary>
	/// ユーザー情報を設定
	/// </summary>
	private void SettingUser()
	{
		//設定情報
		PlayerData.Basic playerBasic = Singleton<UserStatus>.GetInstance().playerBasic;
		PlayerData.State playerState = Singleton<UserStatus>.GetInstance().playerState;
		Hashtable table = Singleton<UserStatus>.GetInstance().characterTable;

		PROFILE_INFO info = new PROFILE_INFO();
		info.name = playerBasic.name;
		info.charaName = playerBasic.nameReal;
		info.profileText = playerBasic.myselfComment;
		info.goOutText = playerBasic.comment;
		info.welcomeText = playerBasic.thxComment;
		info.rank = playerState.level;
		info.leaderCardId = Singleton<DORVELIOCmnLib>.GetInstance().GetReaderMasterId();
		info.mainDeckCardId = Singleton<DORVELIOCmnLib>.GetInstance().GetMainDeckMasterId();

		//ラブランキング
		info.rankList = new List<PROFILE_LOVERANK_INFO>();
		List<PROFILE_LOVERANK_INFO> rankList = new List<PROFILE_LOVERANK_INFO>();
		// Each entry's display name is looked up in characterTable, keyed by the character id
		// converted to a string.
		foreach (CharacterData loveData in playerState.lovelyRanking)
		{
			var rankData = new PROFILE_LOVERANK_INFO();
			rankData.charaId = loveData.characterId;
			rankData.name = (table[loveData.characterId.ToString()] as CharacterData).name;
			rankData.lovePt = loveData.lovelyExpTotal;
			rankList.Add(rankData);
		}
		//ソート
		rankList.Sort(delegate(PROFILE_LOVERANK_INFO datA, PROFILE_LOVERANK_INFO datB)
		{
			return (datB.lovePt - datA.lovePt);
		});
		// Only the first three sorted entries are copied into the profile.
		for (int index = 0; index < 3; ++index)
		{
			info.rankList.Add(rankList[index]);
		}

		//エピソード称号
		this.ClearEventTitle();
		if (playerState.agreeId != 0)
		{
			var eventTitleData = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(playerState.agreeId);
			this.SettingEventTitle(eventTitleData.name, eventTitleData.rarity);
		}

		SettingCore(info);
	}
	/// <summary>
	/// Resolves the title plate references on first use, the same way SettingEventTitle does, so
	/// either method may run first.
	/// </summary>
	private void ClearEventTitle()
	{
		if (m_eventTitleBase == null)
		{
			m_eventTitleBase     = this.transform.SafeFind("ProfilePlaneBase/EventTitleBase").gameObject;
			m_eventTitleSpr      = m_eventTitleBase.transform.SafeFind("TitleSpr").GetSafeComponent<UISprite>();
			m_eventTitleLabel    = m_eventTitleSpr.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}

		m_eventTitleBase.SetActive(false);
	}
	private void SettingEventTitle(string name_, int rarelity_)
	{
		if (m_eventTitleBase == null)
		{
			m_eventTitleBase     = transform.SafeFind("ProfilePlaneBase/EventTitleBase").gameObject;
			m_eventTitleSpr      = m_eventTitleBase.transform.SafeFind("TitleSpr").GetSafeComponent<UISprite>();
			m_eventTitleLabel    = m_eventTitleSpr.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}

		m_eventTitleBase.SetActive(true);
		// The sprite and the outline colour both come from the rarity-indexed tables.
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_eventTitleSpr, titlePlateSpriteName[rarelity_]);
		m_eventTitleLabel.text = name_;
		m_eventTitleLabel.effectColor = titlePlateShadowColor[rarelity_];
	}

	//=========================================================================
	// フレンド情報を設定
	// 引数：			fdata_  フレンドデータ
	//=========================================================================
	private void SettingFriend(PlayerData.Friend fdata_)
	{
		//設定情報
		Hashtable table = Singleton<UserStatus>.GetInstance().characterTable;

		PROFILE_INFO info = new PROFILE_INFO();
		var fdata = fdata_;		//フレンドデータ
		info.name		= fdata.name;
		info.charaName	= "";				//主人公名はないので空白。
		info.rank		= fdata.level;
		info.profileText	= fdata.message;
		info.goOutText		= "";					//なし
		info.welcomeText	= "";

        //リーダーカード
        if (fdata.iconS != null)
        {
            // When the friend has an icon, the leader card id is read from leaderCardData.
            info.leaderCardId   = fdata.leaderCardData.mstId;
        }
        else
        {
            //ゲストのとき（アイコンがないとき）カードが取れないので、研人カードを仮表示する
            info.leaderCardId   = 10001;
        }

        //デッキ情報はないので-1で埋めておく。
        int[] deck = new int[] { -1, -1, -1, -1, -1, -1, -1 };
        info.mainDeckCardId = deck;

        //ラブランキング
        info.rankList = new List<PROFILE_LOVERANK_INFO>();
        List<PROFILE_LOVERANK_INFO> rankList = new List<PROFILE_LOVERANK_INFO>();
        // Builds the ranking the same way as SettingUser: names come from characterTable, entries
        // are sorted by love points in descending order, and the top three are kept.
        foreach (CharacterData loveData in fdata.lovelyRanking)
		{
			var rankData = new PROFILE_LOVERANK_INFO();
			rankData.charaId = loveData.characterId;
			rankData.name = (table[loveData.characterId.ToString()] as CharacterData).name;
			rankData.lovePt = loveData.lovelyExpTotal;
			rankList.Add(rankData);
		}
		//ソート
		rankList.Sort(delegate(PROFILE_LOVERANK_INFO datA, PROFILE_LOVERANK_INFO datB)
		{
			return (datB.lovePt - datA.lovePt);
		});
		for (int index = 0; index < 3; ++index)
		{
			info.rankList.Add(rankList[index]);
		}

		//エピソード称号
		this.ClearEventTitle();
		if (fdata.agreeId != 0)
		{
			var eventTitleData = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(fdata.agreeId);
			this.SettingEventTitle(eventTitleData.name, eventTitleData.rarity);
		}

		// Passes isFriend_ as true, which SettingCore forwards to ProfilePlaneBaseMain.Setting.
		SettingCore(info, true);
	}

	//=========================================================================
	// 更新
	//=========================================================================
	public enum MODE
	{
		WAIT = 0,
		ORDER,
		CONNECT,
		SETTING
	}
	/// <summary>
	/// Current step of the load sequence that Update advances. WAIT means nothing is left to do.
	/// </summary>
	private MODE			m_mode;

	/// <summary>
	/// 表示情報をセット
	/// </summary>
	public void Setting()
	{
		// Clearing the friend data makes Update load the player's own profile.
		m_orderFriendData = null;
		this.gameObject.SetActive(true);
		m_mode = MODE.ORDER;

	}

	/// <summary>
	/// 表示情報をセット
	/// </summary>
	private PlayerData.Friend m_orderFriendData = null;
	/// <summary>
	/// Stores the friend and lets Update show it on a later frame, with no server request.
	/// </summary>
	public void Setting(PlayerData.Friend fdata_)
	{
		m_orderFriendData = fdata_;
		this.gameObject.SetActive(true);
		m_mode = MODE.ORDER;
	}

	//=========================================================================
	// 設定テキスト取得
	//=========================================================================
	public ProfilePlaneBaseMain.SETTING_TEXT GetSettingText()
	{
		// Forwards to ProfilePlaneBaseMain, so SettingCore must have run at least once to set
		// m_baseMain. AllRequest below has the same requirement.
		return m_baseMain.GetSettingText();
	}

	//=========================================================================
	// 全リクエスト
	//=========================================================================
	public void AllRequest()
	{
		m_baseMain.AllRequest();
	}
	
	private void Update()
	{
		if (m_mode == MODE.WAIT) return;

		switch (m_mode)
		{
			// For a friend the steps are ORDER, then SETTING, then WAIT. For the player they are
			// ORDER, then CONNECT until the request ends, then SETTING, then WAIT.
			case MODE.ORDER:
			{
				//=========================================================================
				// プロフィール情報をセット
				//=========================================================================
				if (m_orderFriendData != null)
				{
					m_mode = MODE.SETTING;
				}
				else
				{
					//★プレイヤー自身を常に更新
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);

					m_mode = MODE.CONNECT;
				}
			}
			break;
			case MODE.CONNECT:
			{
				// Stays in CONNECT and checks again on the next frame until RequestManager reports
				// that no request is running.
				if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true)
				{
					//リクエスト中
					return;
				}

				m_mode = MODE.SETTING;
			}
			break;
			case MODE.SETTING:
			{
				if (m_orderFriendData != null)
				{
					SettingFriend(m_orderFriendData);
				}
				else
				{
					SettingUser();
				}

				m_mode = MODE.WAIT;
			}
			break;
		}
	}

	//=========================================================================
	// 戻るボタン
	//=========================================================================
	public void OnClickReturn()
	{
		// The reverse fade ends in OnFinishedAlpha with the tween value at 0.
		m_dispTween.PlayReverse();
	}
	/// <summary>
	/// フェードが終わった時
	/// </summary>
	public void OnFinishedAlpha()
	{
		// A value of 0 means the fade-out finished. A value of 1 means the fade-in finished, and
		// nothing more is done.
		if (m_dispTween.value == 0.0f)
		{
			//非表示
			if (m_callback != null)
			{
				//指定されたコールバック
				this.gameObject.SetActive(false);
				// The object is deactivated before the callback runs.
				m_callback.Execute();
			}
			else
			{
				//デフォルト
				this.gameObject.SetActive(false);
				// The default close re-enables the taps disabled in SettingCore. If the theater
				// menu exists, it is asked to refresh its reward quest badge.
				Singleton<DorviTra>.GetInstance().SetTapInvalid(false);
				if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
				{
					Singleton<TheaterComponent>.GetInstance().menuCtrl.OrderRenewRewardQuestBadge();
				}
			}
		}
		else if (m_dispTween.value == 1.0f)
		{
			//表示完了
		}
	}
}
