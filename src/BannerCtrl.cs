/*
 * Builds a horizontal strip of banners from the user's banner list, slides it open and shut, and
 * routes banner clicks to other screens. Setting clones a template banner once per list entry,
 * names each clone by its list index, and sizes a clipping panel and a slide tween to the banner
 * count. OnClickBanner reads the index back from the clicked clone's name, so it depends on the
 * naming and list order that Setting sets up, and on Setting having run first. The label of a
 * reward-quest banner is kept so that RenewRewardQuestBadge can refresh its count later.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerCtrl : MonoBehaviour
{
	/// <summary>
	/// Clipping panel that holds the clones; its rect and clip offset are set per banner count.
	/// </summary>
	private UIPanel m_bannerBase;					// バナー背景の枠
	private GameObject m_bannerFrame;				// バナーのひな形
	private TweenPosition m_openTween;
	/// <summary>
	/// Y position at first setup; the tween's open target uses it.
	/// </summary>
	private float m_posY;
	/// <summary>
	/// True while the strip is open, tracking which way the tween last played.
	/// </summary>
	private bool m_openFlag;
	private List<PlayerData.BannerInfo> m_infoList;
	private UILabel m_badgeLabel;

	public void Setting()
	{
		m_infoList = Singleton<UserStatus>.GetInstance().bannerList;
		// An empty list hides the whole control and returns before any child lookup, so the
		// references below stay unset.
		if( m_infoList.Count <= 0 )
		{
			this.transform.gameObject.SetActive( false );
			return;
		}

		if( m_bannerBase == null )
		{
			m_bannerBase = transform.SafeFind( "BannerFrameBase" ).GetSafeComponent<UIPanel>();
			m_bannerFrame = m_bannerBase.transform.SafeFind( "BannerFrame" ).gameObject;
			m_openTween = this.transform.GetSafeComponent<TweenPosition>();
			m_posY = this.transform.localPosition.y;
		}

		// バナーの作成と初期化
		int count = 0;
		foreach( var item in m_infoList )
		{
			// Clone N is named "banner_N" and placed at x = -320 + N*320, so banners 0, 1 and 2
			// sit at -320, 0 and 320.
			GameObject b = (GameObject)GameObject.Instantiate( m_bannerFrame );
			b.transform.parent = m_bannerBase.transform;
			b.name = "banner_" + count.ToString();
			b.transform.localPosition = new Vector3( -320 + (float)count * 320, 0, 0 );
			b.transform.localScale = Vector3.one;
			b.gameObject.SetActive( true );
			UITexture tex = b.transform.SafeFind( "TexPanel/BannerTex" ).GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref tex, item.assetName );
			if( item.scene_id == ( int )PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST )
			{
				// If several entries are reward-quest banners, only the last one's label is kept.
				m_badgeLabel = b.transform.SafeFind( "Badge/Label" ).GetSafeComponent<UILabel>();
			}
			count++;
		}

		RenewRewardQuestBadge();

		// With more than one banner, the closed position and the wide layout shift 40 units left.
		float baseMoveX = 0;
		if( m_infoList.Count > 1 )
		{
			baseMoveX = -40;
		}

		m_openTween.transform.localPosition = new Vector3( 409 + baseMoveX, 0, 0 );
		m_openTween.from = new Vector3( 409 + baseMoveX, 0, 0 );
		// Example: two banners slide from (369, 0) to (89, m_posY) in a 648-wide panel offset
		// -160. Four or more get a 1008-wide panel, the same width however many there are.
		if( count > 3 )
		{
			m_openTween.to = new Vector3( -231 + baseMoveX, m_posY, 0 );
			m_bannerBase.clipOffset = new Vector2( Mathf.Abs( baseMoveX / 2f ), 0 );
			m_bannerBase.SetRect( 0, 0, 968 + Mathf.Abs( baseMoveX ), 175 );
		}
		else if( count == 3 )
		{
			m_openTween.to = new Vector3( -231, m_posY, 0 );
			m_bannerBase.clipOffset = new Vector2( 0, 0 );
			m_bannerBase.SetRect( 0, 0, 968, 175 );
		}
		else if( count == 2 )
		{
			m_openTween.to = new Vector3( 89, m_posY, 0 );
			m_bannerBase.clipOffset = new Vector2( -160, 0 );
			m_bannerBase.SetRect( 0, 0, 648, 175 );
		}
		else
		{
			m_openTween.to = new Vector3( 409, m_posY, 0 );
			m_bannerBase.clipOffset = new Vector2( -320, 0 );
			m_bannerBase.SetRect( 0, 0, 328, 175 );
		}

		// Every setup starts closed, matching the tween's from position.
		m_openFlag = false;
	}

	public void RenewRewardQuestBadge()
	{
		// Without a reward-quest banner there is no badge to update.
		if( m_badgeLabel == null )
		{
			return;
		}

		RewardQuestData rewardData = Singleton<UserStatus>.GetInstance().rewardQuestData;
		int badgeNum = 0;
		// Counts quests that are cleared but whose reward is not yet taken. For example, with
		// (cleared, taken), (cleared, not taken) and (not cleared), the badge shows 1.
		for( int i = 0; i < rewardData.status_list.Count; i++ )
		{
			RewardQuestData.RewardQuestStatus item = rewardData.status_list[i];
			if( item.is_clear && !item.is_get )
			{
				badgeNum++;
			}
		}
		m_badgeLabel.text = badgeNum.ToString();
		if( badgeNum > 0 )
		{
			// The label's parent, the badge object, is shown only for a nonzero count.
			m_badgeLabel.transform.parent.gameObject.SetActive( true );
		}
		else
		{
			m_badgeLabel.transform.parent.gameObject.SetActive( false );
		}
	}

	public void OnClickOpen()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_BANNER_SLIDE, false, false );
		
		// Each click reverses the last direction, so the flag and the tween stay paired.
		if( !m_openFlag )
		{
			m_openTween.PlayForward();
			m_openFlag = true;
		}
		else
		{
			m_openTween.PlayReverse();
			m_openFlag = false;
		}
	}

	public void OnClickBanner()
	{
		// Clicks are ignored while the menu is in a mode before START_MAIN.
		if( Singleton<TheaterComponent>.GetInstance().menuCtrl != null && Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode < MenuController.THEATER_MODE.START_MAIN )
		{
			return;
		}

		// A closed strip with several banners opens on click instead of navigating, while a lone
		// banner navigates at once.
		if( m_openFlag || m_infoList.Count == 1 )
		{
			// "banner_2" splits on '_' to give 2, the index into m_infoList.
			int banner_id = int.Parse( UIButton.current.transform.name.Split( "_"[0] )[1] );

			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false );
			// Scene ids not listed here only play the sound.
			switch( m_infoList[banner_id].scene_id )
			{
				case ( int )PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
					Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.REWARD_QUEST );
					break;
				// イベントTOPに飛ぶ場合は、EventDataAccessor.Common.configTypeにより動的にレベルを切り替え
				case ( int )PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
					// Other config types load no level.
					switch(EventDataAccessor.Common.configType)
					{
						case EventDataAccessor.ConfigType.SCORE:	// スコアアタック
							Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
							break;
						case EventDataAccessor.ConfigType.DRAMA:	// シナリオイベント
							Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
							break;
						case EventDataAccessor.ConfigType.THEATER:	// SNS風
							Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
							break;
					}
					break;
				case ( int )PlayerData.BannerInfo.SCENE_ID.GACHA:
					Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.GACHA );
					break;
				case ( int )PlayerData.BannerInfo.SCENE_ID.NEWS:
					// News and event notification open inside the menu with the banner's
					// info_mst_id instead of loading a level.
					Singleton<TheaterComponent>.GetInstance().menuCtrl.OpenNews( null, m_infoList[banner_id].info_mst_id );
					break;
				case ( int )PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
					Singleton<TheaterComponent>.GetInstance().menuCtrl.OpenEventNotification( null, m_infoList[banner_id].info_mst_id );
					break;
			}
		}
		else
		{
			OnClickOpen();
		}
	}
}
