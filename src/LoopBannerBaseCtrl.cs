/*
 * Runs a horizontally looping banner strip. Setting builds one slot per banner plus a wrap-around
 * slot at each end. Whenever the panel's clip offset reaches a full banner width, OnClipMove
 * rotates the middle frames and retextures the two end frames, so the strip appears endless. Each
 * frame's GameObject name holds the index of its banner in m_infoList, which RenewRewardQuestBadge
 * and OnClickBanner parse back. Update drives an auto-scroll tween while the strip is displayed
 * and closed, and a tap stops it. OnClickOpen slides the strip open or closed, and OnClickBanner
 * either opens it or goes to the banner's scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopBannerBaseCtrl : MonoBehaviour
{
	#region //enum
	#endregion
	#region//public
	/// <summary>
	/// Width (x) is the spacing between slots and the distance OnClipMove waits for before
	/// shifting.
	/// </summary>
	public Vector2 bannerSize;
	/// <summary>
	/// Seconds without a tap or running tween before an auto-scroll starts.
	/// </summary>
	public float bannerScrollTime = 2.0f;
	#endregion

	#region//private
	/// <summary>
	/// List taken from UserStatus; indices parsed from frame names point into it.
	/// </summary>
	private List<PlayerData.BannerInfo> m_infoList;
	#endregion
	#region//component-gameObject
	#endregion
	#region//component-script
	/// <summary>
	/// One label per frame, in the same order as m_bannerObjList.
	/// </summary>
	private List<UILabel> m_badgeLabelList;
	#endregion
	#region//member-value
	private GameObject m_bannerFrameBase;
	private GameObject m_containtsBase;
	private UIPanel m_panel;
	private UIScrollView m_scrollView;
	/// <summary>
	/// Indices into m_bannerObjList of the middle frames, in the order they fill slots 1 to n.
	/// </summary>
	private List<int> m_bannerNoList;
	/// <summary>
	/// Fixed slot containers, n + 2 of them, never moved after Setting.
	/// </summary>
	private List<GameObject> m_containtsObjList;
	/// <summary>
	/// Frames in creation order; the first and last stay in the end slots and are retextured as
	/// wrap-around copies.
	/// </summary>
	private List<GameObject> m_bannerObjList;
	private TweenPosition m_openTween;
	/// <summary>
	/// True while the strip is slid open; auto-scroll is paused then.
	/// </summary>
	private bool m_openFlag;
	/// <summary>スワイプ時に移動を開始する位置の割合を計算するのに使う</summary>
	private Transform m_bannerPosBase;
	private TweenParam m_tweenParam;
	/// <summary>
	/// Idle time, accumulated only while no auto-scroll tween runs.
	/// </summary>
	private float m_autoScrollTime;
	private TweenPositionDisp m_tweenDisp;
	#endregion
	#region//member-array
	#endregion
	#region//member-ref
	#endregion
	#region//accesser/modifier
	#endregion

public void Setting()
	{
		// Must run before Update or the click handlers, which use the components cached below.
		m_infoList = Singleton<UserStatus>.GetInstance().bannerList;

		// PlayerData.BannerInfoの配列数が0なら、表示せずにリターン
		if (m_infoList.Count <= 0)
		{
			// With no banners both objects are hidden and the display tween gets equal from and
			// to, so it has nowhere to move.
			this.transform.parent.gameObject.SetActive(false);
			this.transform.gameObject.SetActive(false);
			this.transform.parent.GetSafeComponent<TweenPositionDisp>().from = this.transform.parent.localPosition;
			this.transform.parent.GetSafeComponent<TweenPositionDisp>().to = this.transform.parent.localPosition;
			return;
		}

		m_panel = this.transform.GetSafeComponent<UIPanel>();
		m_scrollView = this.transform.GetSafeComponent<UIScrollView>();
		m_bannerFrameBase = this.transform.SafeFind("BannerFrameBase").gameObject;
		m_containtsBase = this.transform.SafeFind("ContaintsBase").gameObject;
		m_bannerNoList = new List<int>();
		m_bannerObjList = new List<GameObject>();
		m_containtsObjList = new List<GameObject>();
		m_bannerPosBase = this.transform.parent;
		m_openTween = m_bannerPosBase.GetSafeComponent<TweenPosition>();
		m_tweenDisp = m_bannerPosBase.GetSafeComponent<TweenPositionDisp>();
		
		m_tweenParam = this.transform.GetSafeComponent<TweenParam>();
		m_badgeLabelList = new List<UILabel>();

		// Clip region centered on the n real slots: for n = 3 and width 320, center x is 320 and
		// width 960, covering slots at 0, 320 and 640; height is fixed at 175.
		m_panel.baseClipRegion = new Vector4((m_infoList.Count * bannerSize.x - bannerSize.x) / 2, 0, bannerSize.x * m_infoList.Count, 175);
		m_panel.onClipMove = this.OnClipMove;
		// n + 2 iterations: slot 0 and slot n + 1 are the wrap-around copies.
		for (int i = 0; i < m_infoList.Count + 2; i++)
		{
			//parent生成
			GameObject container = (GameObject)GameObject.Instantiate(m_containtsBase);
			container.transform.parent = m_containtsBase.transform.parent;
			// Slot i sits at x = (i - 1) * width, so slot 1 is at 0 and slot 0 one width to its
			// left.
			container.transform.localPosition = new Vector3(-bannerSize.x + bannerSize.x * i, 0, 0);
			container.transform.localScale = Vector3.one;
			container.name = i.ToString();

			//bannerフレーム生成
			GameObject bannerframe = (GameObject)GameObject.Instantiate(m_bannerFrameBase);
			bannerframe.transform.parent = container.transform;
			bannerframe.transform.localPosition = Vector3.zero;
			bannerframe.transform.localScale = Vector3.one;

			//先頭と末尾以外はバナーにリストを設定
			if ((i != 0) && (i != (m_infoList.Count + 2) - 1))
			{	
				// Middle slots start in order, so m_bannerNoList begins as 1 to n.
				m_bannerNoList.Add(i);
			}

			//バナーのセット
			int dataNo = 0;
			// Example n = 3: slots 0 to 4 show banners 2, 0, 1, 2, 0.
			if (i == 0)
			{
				dataNo = m_infoList.Count - 1;
			}
			else if (i == (m_infoList.Count + 2) - 1)
			{
				dataNo = 0;
			}
			else
			{
				dataNo = i -1;
			}

			//[0]最後[1][2][3]最初から[4](5)
			var info = m_infoList[dataNo];

			UITexture tex = bannerframe.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, info.assetName);
			// The frame name records the banner index; later code reads it back with int.Parse, so
			// it must stay a plain integer.
			bannerframe.name = dataNo.ToString();
			m_badgeLabelList.Add(bannerframe.transform.SafeFind("BadgePanel/Badge/Label").GetSafeComponent<UILabel>());


			container.SetActive(true);
			m_containtsObjList.Add(container);
			bannerframe.SetActive(true);
			m_bannerObjList.Add(bannerframe);
		}

		for(int i=0;i<m_infoList.Count;i++)
		{
			var info = m_infoList[i];
			// Every EVENT_TOP banner writes to the same fixed banner object, so with several the
			// last one wins; its name is the banner index used by OnClickBanner.
			if (info.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP)
			{
				// 画面固定のイベントバナー設定
				var fixBannerBase = this.transform.parent.parent.SafeFind("FixEventBannerBase/BannerFrameBase").gameObject;
				var fixBanner = fixBannerBase.transform.SafeFind("TexPanel/EventBannerFix/Banner").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref fixBanner, info.assetName + "_fix");
				fixBannerBase.name = i.ToString();
				fixBannerBase.SetActive(true);
			}
		}

		// Badges read the frame names set above, so this call comes after the loop.
		RenewRewardQuestBadge();

		float openX = 0.0f;
		// With more than one banner the closed position is shifted 40 units further left.
		if (m_infoList.Count > 1) openX = -40.0f;
		m_openTween.from = new Vector3(-(bannerSize.x / 2) + (openX), -171, 0);
		m_openTween.transform.localPosition = m_openTween.from;
		// Open position: two widths further left when there are more than three banners, otherwise
		// n - 1 widths without the 40-unit shift. Example width 320: n = 2 moves from x -200 to
		// -480, n = 5 from -200 to -840.
		if (m_infoList.Count > 3)
		{
			m_openTween.to = new Vector3(-(bannerSize.x / 2) - (bannerSize.x * 2) + (openX), -171, 0);
		}
		else
		{
			m_openTween.to = new Vector3(-(bannerSize.x / 2) - (bannerSize.x * (m_infoList.Count-1)), -171, 0);
		}
		// The display tween starts from the closed position, matching m_openFlag being false.
		m_tweenDisp.from = m_openTween.from;
		m_openFlag = false;
	}

	/// <summary>
	/// Runs whenever the panel's clip moves, but acts only once the offset reaches a full banner
	/// width in either direction.
	/// </summary>
	private void OnClipMove(UIPanel panel_)
	{
		// リストの順番変更
		// 各バナーの位置の修正
		// 各バナーの情報を変更
		if (!((panel_.clipOffset.x != 0) && (Mathf.Abs(panel_.clipOffset.x) - bannerSize.x >= 0))) return;
		

		bool directionFlg = false;

		// A negative offset moves the last middle frame to the front; a positive one moves the
		// first to the back.
		if (panel_.clipOffset.x < 0) directionFlg = true;
		// Offset and position return to zero, so the next shift again needs a full width.
		panel_.clipOffset = Vector2.zero;
		panel_.gameObject.transform.localPosition = Vector3.zero;

		//リストの順番変更
		if (directionFlg == false)
		{
			//スワイプでバナーを右にずらす
			List<int> bannerNoList = new List<int>();
			// Example n = 3: [1, 2, 3] becomes [2, 3, 1].
			for (int i = 1; i < m_bannerNoList.Count; i++)
			{
				bannerNoList.Add(m_bannerNoList[i]);
			}

			bannerNoList.Add(m_bannerNoList[0]);
			m_bannerNoList = bannerNoList;

		}
		else
		{
			//スワイプでバナーを左にずらす
			List<int> bannerNoList = new List<int>();
			// Example n = 3: [1, 2, 3] becomes [3, 1, 2].
			bannerNoList.Add(m_bannerNoList[m_bannerNoList.Count - 1]);
			for (int i = 0; i < m_bannerNoList.Count - 1; i++)
			{
				bannerNoList.Add(m_bannerNoList[i]);
			}

			m_bannerNoList = bannerNoList;
		}

		//各バナーの位置の修正
		for (int i = 1; i < m_containtsObjList.Count - 1; i++)
		{
			// Slot i (1 to n) takes frame m_bannerNoList[i - 1]; the two end frames are never
			// reparented.
			m_bannerObjList[m_bannerNoList[i - 1]].transform.parent = m_containtsObjList[i].transform;
			m_bannerObjList[m_bannerNoList[i - 1]].transform.localPosition = Vector3.zero;
			m_bannerObjList[m_bannerNoList[i - 1]].transform.localScale = Vector3.one;
		}

		//各バナーの情報を変更
		GameObject firstBar = m_bannerObjList[0];
		// The left end frame becomes a copy of the banner now in the last middle slot.
		int moveToFirst = int.Parse(m_bannerObjList[m_bannerNoList[m_bannerNoList.Count - 1]].name);
		var firstInfo = m_infoList[moveToFirst];
		var firstTex = firstBar.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref firstTex, firstInfo.assetName);
		firstBar.name = moveToFirst.ToString();

		m_bannerObjList[0].transform.localPosition = Vector3.zero;
		m_bannerObjList[0].transform.localScale = Vector3.one;

		GameObject lastBar = m_bannerObjList[m_bannerObjList.Count - 1];
		// The right end frame becomes a copy of the banner now in the first middle slot.
		int moveToLast = int.Parse(m_bannerObjList[m_bannerNoList[0]].name);
		var lastInfo = m_infoList[moveToLast];
		var lastTex = lastBar.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref lastTex, lastInfo.assetName);

		lastBar.name = moveToLast.ToString();

		m_bannerObjList[m_bannerObjList.Count - 1].transform.localPosition = Vector3.zero;
		m_bannerObjList[m_bannerObjList.Count - 1].transform.localScale = Vector3.one;

		// End frame names changed, so badges are recomputed.
		RenewRewardQuestBadge();
	}

	/// <summary>
	/// リワードクエストのバッジ更新を行います
	/// </summary>
	public void RenewRewardQuestBadge()
	{
		// Empty before Setting, or when Setting returned early with no banners.
		if(m_badgeLabelList == null || m_badgeLabelList.Count == 0)
			return;

		RewardQuestData rewawrdData = Singleton<UserStatus>.GetInstance().rewardQuestData;

		//未受け取り報酬の合計を算出
		int totalRewardCount = 0;
		// Counts statuses that are cleared but not yet collected; a null list counts as zero.
		if(rewawrdData.status_list != null)
		{
			for (var i = 0; i < rewawrdData.status_list.Count; i++)
			{
				var status = rewawrdData.status_list[i];
				if (status.is_clear && !status.is_get)
				{
					totalRewardCount++;
				}
			}
		}

		//未受け取りならバッジを表示する
		for (var i = 0; i < m_badgeLabelList.Count; i++)
		{
			// Label i belongs to frame i, whose name gives its banner index.
			UILabel label = m_badgeLabelList[i];
			int infoNum = int.Parse(m_bannerObjList[i].transform.name);
			PlayerData.BannerInfo banner = m_infoList[infoNum];
			
			//バッジはいったん隠す
			label.transform.parent.gameObject.SetActive(false);
			
			// Every badge is hidden first; only REWARD_QUEST banners show one, and only when the
			// count is above zero.
			if(banner.scene_id != (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST)
				continue;
			
			label.text = totalRewardCount.ToString();
			if(totalRewardCount > 0)
				label.transform.parent.gameObject.SetActive(true);
		}
	}

	public void OnClickOpen()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_BANNER_SLIDE);

		// m_tweenDisp.from is kept at the position the strip rests at after this toggle: the open
		// end when opening, the closed end when closing.
		if (!m_openFlag)
		{
			m_openTween.PlayForward();
			//開閉する用disp
			m_openFlag = true;
			m_tweenDisp.from = m_openTween.to;
		}
		else
		{
			m_openTween.PlayReverse();
			m_openFlag = false;
			m_tweenDisp.from = m_openTween.from;
		}
	}
	public void OnClickBanner()
	{
		// Clicks are ignored while the menu mode is below MAIN.
		if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null && 
			Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode < MenuController.THEATER_MODE.MAIN)
		{
			// 引き継ぎ中は抜ける
			return;
		}

		//シアターのバナーが一つの場合、閉じている場合はスクロールリストとシーン切替を同時に反応させない
		if (m_openFlag || m_infoList.Count == 1 || UIButton.current.transform.parent.name == "FixEventBannerBase")
		{
			// Reached only when the strip is open, holds a single banner, or the fixed event
			// banner was clicked; otherwise a click opens the strip. The clicked object's name is
			// the banner index set in Setting.
			int bannerNo = int.Parse(UIButton.current.transform.name);
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
			switch((PlayerData.BannerInfo.SCENE_ID)m_infoList[bannerNo].scene_id)
			{
			case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
				Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
				// Event config types other than these three lead nowhere.
				switch(EventDataAccessor.Common.configType)
				{
				case EventDataAccessor.ConfigType.SCORE:
					Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
					break;
				case EventDataAccessor.ConfigType.DRAMA:
					Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
					break;
				case EventDataAccessor.ConfigType.THEATER:
					Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
					break;
				}
				break;
			case PlayerData.BannerInfo.SCENE_ID.GACHA:
				Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
				break;
			case PlayerData.BannerInfo.SCENE_ID.NEWS:
				// NEWS and EVENT_NOTIFICATION open a dialog for the banner's info_mst_id instead
				// of loading a scene.
				Singleton<TheaterComponent>.GetInstance().menuCtrl.OpenNews(null, m_infoList[bannerNo].info_mst_id);
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
				Singleton<TheaterComponent>.GetInstance().menuCtrl.OpenEventNotification(null, m_infoList[bannerNo].info_mst_id);
				break;
			}
		}
		else
		{
			OnClickOpen();
		}
	}

	private void AutoScroll()
	{
		// Only while the auto-scroll tween runs: the tween's x becomes the local x and its
		// negation becomes the clip offset.
		if (!m_tweenParam.enabled) return;

		transform.localPosition = new Vector3(m_tweenParam.value.x, transform.localPosition.y, 0f);
		m_panel.clipOffset = new Vector2(-m_tweenParam.value.x, 0f);
	}

	public void OnFinishedAutoScroll()
	{
		// Snaps to the tween's end and hands the offset to OnClipMove. Ending at x -320 gives
		// offset 320, a one-banner rotation once that reaches bannerSize.x; ending at 0 gives
		// offset 0, which OnClipMove ignores.
		transform.localPosition = new Vector3(m_tweenParam.to.x, transform.localPosition.y, 0f);
		m_panel.clipOffset = new Vector2(-m_tweenParam.to.x, 0f);
		m_tweenParam.enabled = false;
		this.OnClipMove(m_panel);
	}

	/// <summary>
	/// 自動でバナーがスクロールするのをチェックする
	/// </summary>
	private void CheckAutoScroll()
	{
		// No auto-scroll while the strip is open.
		if (m_openFlag) return;

		// A tap cancels any running tween and restarts the idle timer.
		if (Singleton<DorviTra>.GetInstance().IsTap())
		{
			m_tweenParam.enabled = false;
			m_autoScrollTime = 0;
			return;
		}
		// Applied before the timer check, so a running tween is followed every frame.
		AutoScroll();
		// Time counts only while no tween runs, so the next scroll waits bannerScrollTime after
		// the previous one ends.
		if (!m_tweenParam.enabled) m_autoScrollTime += Time.deltaTime;
		if (m_autoScrollTime < bannerScrollTime) return;

		m_tweenParam.from = new Vector3(transform.localPosition.x, 0, 0);
		// A position right of 0 returns to 0; otherwise the strip scrolls one step to -320.
		if (transform.localPosition.x > 0)
		{
			m_tweenParam.to = new Vector3(0, 0, 0);
		}
		else
		{
			m_tweenParam.to = new Vector3(-320, 0, 0);
		}
		m_tweenParam.ResetToBeginning();
		m_tweenParam.PlayForward();
		m_autoScrollTime = 0;
		
	}

	void Update()
	{
		// Nothing runs while the display tween reports the strip hidden.
		if (!m_tweenDisp.IsDisp) return;

		//バナー自動スクロールのチェック
		this.CheckAutoScroll();
	}
}
