/*
 * Shows a paged tutorial dialog for one TYPE, using a table indexed by that enum, and reports the
 * tutorial as seen when the dialog closes. Setting first checks whether the user has already
 * completed that tutorial. If not, it builds one dialog clone per page, laid side by side, and
 * opens the guard mask and scroll panel. Pages change either through the L/R buttons, which drive
 * a TweenParam that Update copies into the panel, or by dragging, where a centering component
 * reports the page. Decide reverses the current page's scale tween, and its finish sends the
 * completion request, whose callback runs teardown and the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniTutorialCtrl : MonoBehaviour
{
	/// ページ情報.
	private class PAGE_INFO
	{
		public string texAssetName;
		public string message;

		public PAGE_INFO(string texAssetName_, string message_)
		{
			this.texAssetName = texAssetName_;
			this.message = message_;
		}
	}

	/// コンテンツ情報.
	private class CONTENTS
	{
		public string title;
		public PAGE_INFO[] pageList;

		public CONTENTS(string title_, PAGE_INFO[] pageList_)
		{
			this.title = title_;
			this.pageList = pageList_;
		}
	}



#region Enum.
	/// ページ.
	public enum PAGE
	{
		MUSICAL_PLAYING_0 = 0,
		MUSICAL_DIFFICULTY_0,
		MUSICAL_FULL_0,
		MUSICAL_COMBO_REWARD_0,
		MUSICAL_COMBO_REWARD_1,
		THEATER_UNLOCK_INTERIOR_0,
		THEATER_LAYOUT_0,
		THEATER_LAYOUT_1,
		THEATER_FRIEND_GO_0,
		CAST_INFO_0,
		CAST_INFO_1,
		CAST_CASTING_0,
		CAST_CASTING_1,
		CAST_CASTING_2,
		CAST_MERG_0,
		CAST_AWAKE_0,
		CAST_AWAKE_1,
		CAST_LIST_0,
		STORY_INFO_0,
		STORY_INFO_1,
		GATYA_TICKET_0,
		SHOP_TOP_0,
		CAST_TREE_0,
		CAST_TREE_1,
		BINGO_0,
		BINGO_1,
		FOOTER_0,
	}
	
	/// タイプ.
	public enum TYPE
	{
		NONE = 0,
		MUSICAL_PLAYING,//ゲームの始め方
		MUSICAL_DIFFICULTY,//難易度について
		MUSICAL_FULL,//フル演目・ソロチャレンジ
		MUSICAL_COMBO_REWARD,//コンボ報酬、報酬一覧
		THEATER_UNLOCK_INTERIOR,//インテリアの購入
		THEATER_LAYOUT,//レイアウト変更
		THEATER_FRIEND_GO,//おでかけ先でできること
		CAST_INFO,//キャスティングとは、強化レッスンとは
		CAST_CASTING,//キャスト編成について
		CAST_MERG,//特別レッスンについて
		CAST_AWAKE,//覚醒について
		CAST_LIST,//キャスト一覧について
		STORY_INFO,//ドラマについて
		GATYA_TICKET,//引き換え券について
		SHOP_TOP,//ショップについて
		CAST_TREE,//DCTコレクション1/2
		BINGO,//ミッションdeビンゴ1/2
		FOOTER,//フッターの説明
		
		MAX
	}
#endregion



	private const float DIALOG_SIZE = 1040.0f;//ダイアログのサイズ
	private const float DIALOG_MARGIN = 128.0f;//ページ送り時のマージン
	/// <summary>
	/// Each page sits one cell further right: 1040 + 128 = 1168 units, so the third page is at x =
	/// 2336.
	/// </summary>
	private const float DIALOG_CELL_W = DIALOG_SIZE+DIALOG_MARGIN;//1コンテンツのw

	/// <summary>
	/// Both the skip path in Setting and Term destroy the object when this is true; otherwise they
	/// only deactivate it.
	/// </summary>
	public bool isAutoDestruct = true;//自動でDestroyするかどうか
	/// <summary>
	/// SettingCore clears this briefly while it activates the object, so the OnEnable triggered by
	/// that activation does not rebuild the dialog.
	/// </summary>
	public bool isOnEnableSetting = true;//OnEnableで設定するかどうか
	public TYPE startType = TYPE.THEATER_LAYOUT;//OnEnableで設定するならそのタイプ
	/// <summary>
	/// Either this or isOpenEndless makes Setting show the dialog even when the tutorial is already
	/// complete.
	/// </summary>
	public bool isDebug = false;
	public bool isOpenEndless = false;

	/// <summary>
	/// Kept so that the completion request reports the type that was shown.
	/// </summary>
	private TYPE m_settingType = TYPE.NONE;
	private Transform m_guardMask = null;//ガードマスクオブジェクト
	private UIPanel m_dialogScrollPanel = null;//ダイアログのスクロールパネル
	private GameObject m_dialogBase = null;//ダイアログのコンテンツ
	private CONTENTS m_contents = null;//コンテンツ情報
	private List<GameObject> m_objList = null;//ページオブジェクトのリスト
	private UIButton m_buttonL = null, m_buttonR = null;//スクロールボタンL,R
	private TweenParam m_tween = null;//ページスクロールトゥイーン
	private int m_pageNow = 0;//現在表示しているページ
	/// <summary>
	/// Set while a page tween runs or after Decide. It blocks scroll and decide clicks until
	/// OnFinishedTween clears it or SettingCore resets it.
	/// </summary>
	private bool m_isLock = false;
	private RequestCtrl m_requestCtrl = null;
	/// <summary>
	/// Executed once by Term after teardown, then cleared.
	/// </summary>
	private EventDelegate m_callback = null;
	private ScrollViewCenteringCtrl m_scrollCentering = null;

	/// <summary>
	/// Indexed by (int)TYPE, so slot k must describe TYPE value k. The length of each pageList sets
	/// how many page clones, page labels and arrows appear.
	/// </summary>
	private CONTENTS[] contentsList = new CONTENTS[]
	{
		null,
		new CONTENTS(//MUSICAL_PLAYING
			"連続押し・同時押しについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_musical01",
					"[FC60AA]同時押し[343434]＋[FC60AA]連続押し[343434]、[FC60AA]同時押し[343434]＋[FC60AA]長押し[343434]など、難易度があがるほど、様々な組み合わせが登場するよ。"
				),
			}
		),
		new CONTENTS(//MUSICAL_DIFFICULTY
			"難易度の変更方法",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_musical02",
					"[343434]ボタンを押すたびに難易度が[FC60AA]ＥＡＳＹ[343434]→[FC60AA]ＮＯＲＭＡＬ[343434]→[FC60AA]ＨＡＲＤ[343434]→[FC60AA]ＥＡＳＹ[343434]…と切り替わるよ。"
				),
			}
		),
		new CONTENTS(//MUSICAL_FULL
			"いよいよ公演本番！　フル演目とソロチャレンジ",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_musical03",
					"[FC60AA]ソロチャレンジ[343434]はその演目の山場で発生します。なかなかクリアできない時はパート別に戻って練習しよう。\n画面左下に今プレイしているパートが表示されているから参考にしてね。"
				),
			}
		),
		new CONTENTS(//MUSICAL_COMBO_REWARD
			"コンボ報酬と報酬一覧",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_musical04",
					"[343434]判定が悪くても[FC60AA]コンボ[343434]を繋いでくれる[FC60AA]スキル[343434]や、判定を甘くしてくれる[FC60AA]スキル[343434]を持った\nキャストをチームにいれると[FC60AA]コンボ[343434]数を稼ぎやすいよ。"
				),
				new PAGE_INFO(
					"minitutorial_musical05",
					"[343434]スコア[343434]に関係する[FC60AA]ランク報酬[343434]、[FC60AA]コンボ報酬[343434]、プレイ回数に関係する[FC60AA]特別報酬[343434]、\nランクや[FC60AA]コンボ[343434]数に応じて解放される[FC60AA]インテリア[343434]一覧がタブで切り替えられるよ。"
				),
			}
		),
		new CONTENTS(//THEATER_UNLOCK_INTERIOR
			"インテリアが開放されました",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_theatre01",
					"[343434]溜まった☆は[FC60AA]キャスト[343434]への差し入れ以外に、[FC60AA]インテリア[343434]購入にも使えます。"
				),
			}
		),
		new CONTENTS(//THEATER_LAYOUT
			"レイアウト変更の使い方",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_theatre02",
					"[343434]一度購入したものは、他のものと入れ替えてもなくなりません。\n何度でも☆を消費せずに設置できるよ。"
				),
				new PAGE_INFO(
					"minitutorial_theatre03",
					"[343434]「○○シリーズ」など同じ種類で[FC60AA]インテリア[343434]を統一することで発生する設置効果もあります。\n設置効果付の[FC60AA]インテリア[343434]を集めて、ゲームを有利に進めよう。"
				),
			}
		),
		new CONTENTS(//THEATER_FRIEND_GO
			"おでかけ先でできること",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_stump01",
					"[343434]おでかけしたら[FC60AA]声援ボタン[343434]を押して声援とスタンプを送ろう。\nフレンドの劇場に送りたいスタンプを選んでね。"
				),
				new PAGE_INFO(
					"minitutorial_stump02",
					"[343434]劇場内のスタンプを押したい場所にタップしよう。\n声援とスタンプを送って報酬を獲得することができるよ。"
				),
			}
		),
		new CONTENTS(//CAST_INFO
			"キャスティングとは",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_cast01",
					"[343434]夢色キャストでは、[FC60AA]キャスト[343434]を強化することを[FC60AA]「レッスン」[343434]と言います。"
				),
				new PAGE_INFO(
					"minitutorial_cast02",
					"[343434]各機能の詳しい説明は、[FC60AA]キャスティング[343434]ＴＯＰ画面からそれぞれの項目をタップしてください。"
				),
			}
		),
		new CONTENTS(//CAST_CASTING
			"キャスト編成について",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_cast03",
					"[343434]\n\n　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　次へ"
				),
				new PAGE_INFO(
					"minitutorial_cast04",
					"[343434]\n\n　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　次へ"
				),
				new PAGE_INFO(
					"minitutorial_cast05",
					"[FC60AA]メインチーム[343434]の主演は、劇場画面のステージにも登場するよ。\n（Ｎランクの[FC60AA]キャスト[343434]を設定した場合は反映されません）"
				),
			}
		),
		new CONTENTS(//CAST_MERG
			"強化レッスンについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_cast06",
					"[343434]レッスンは大成功する場合があり、よりＬｖが上がりやすくなります。\n[FC60AA]タフネス[343434]や[FC60AA]パフォーマンス[343434]が上がるとミュージカルでより高いスコアがでやすくなるので、\n積極的に強化しましょう。"
				),
			}
		),
		new CONTENTS(//CAST_AWAKE
			"特別レッスンについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_cast07",
					"[FC60AA]タフネス[343434]や[FC60AA]パフォーマンス[343434]、[FC60AA]キャストのＬｖ[343434]、[FC60AA]スキルＬｖ[343434]はあがりません。"
				),
				new PAGE_INFO(
					"minitutorial_cast7b",
					"[343434]覚醒した[FC60AA]キャスト[343434]を[FC60AA]Lv[343434]MAXにすると、\n[FC60AA]キャスト[343434]専用ストーリー「[FC60AA]キャストドラマ[343434]」が読めるようになるよ！"
				),
			}
		),
		new CONTENTS(//CAST_LIST
			"キャスト一覧について",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_cast08",
					"[FC60AA]キャスト[343434]が残していった[FC60AA]引換券[343434]は[FC60AA]グッズ交換ショップ[343434]で特別なグッズと交換することができます。"
				),
			}
		),
		new CONTENTS(//STORY_INFO
			"ドラマについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_drama01",
					"[FC60AA]恋愛ドラマ[343434]は[FC60AA]ラブＬｖ[343434]を上げることで、[FC60AA]キャストドラマ[343434]は[FC60AA]各キャスト[343434]に[FC60AA]特別レッスン[343434]をさせた上でＬｖをＭＡＸ\nにすることで閲覧できるようになります。各ドラマは上のタブで切り替えられます。"
				),
				new PAGE_INFO(
					"minitutorial_drama02",
					"[FC60AA]メインドラマ[343434]や[FC60AA]恋愛ドラマ[343434]、[FC60AA]キャストドラマ[343434]はここでしか読めないので、忘れずにチェックしよう。"
				),
			}
		),
		new CONTENTS(//GATYA_TICKET
			"引換券について",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_ticket01",
					"[343434]グッズを入手できる個数や回数には制限があるので注意しよう。"
				),
			}
		),
		new CONTENTS(//SHOP_TOP
			"ショップについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_shop01",
					"[FC60AA]夢石[343434]を使って、アイテムとの交換やキャスト所持枠の拡張、\nAP回復ができます。引換券のグッズ交換もここから。"
				),
			}
		),
		new CONTENTS(//CAST_TREE
			"DCTコレクションについて",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_collection01",
					"[343434]ここでは演目のポスターやキャストのボイス、キャストの設定画像などが鑑賞できるよ！"
				),
				new PAGE_INFO(
					"minitutorial_collection02",
					"[343434]条件を満たして[FC60AA]コレクション[343434]を開放しよう！開放した[FC60AA]コレクション[343434]は[FC60AA]メダル[343434]と交換で獲得できます。"
				),
			}
		),
		new CONTENTS(//BINGO
			"ミッションdeビンゴにチャレンジしよう",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_bingo01",
					"[343434]パネルをタップすると[FC60AA]ミッション[343434]の内容を確認できるよ。\n[FC60AA]ミッション[343434]をクリアしたらパネルにタップしてマークをつけてね。"
				),
				new PAGE_INFO(
					"minitutorial_bingo02",
					"[343434]タテ、ヨコのラインを揃えると報酬を獲得できるよ！\n全てのミッションをクリアするとコンプリート報酬も！"
				),
			}
		),
		new CONTENTS(//FOOTER
			"フッターとは",
			new PAGE_INFO[]{
				new PAGE_INFO(
					"minitutorial_bingo01",
					"ミニチュートリアルはださない"
				),
			}
		),
	};



	/// <summary>
	/// Builds and opens only when enabled with a real start type. Setting may instead destroy or
	/// hide the object if that tutorial is already complete.
	/// </summary>
	void OnEnable()
	{
		if(this.isOnEnableSetting && this.startType != TYPE.NONE)
		{
			this.Setting(this.startType, true);
		}
	}

	/// <summary>
	/// Looks up the child parts once, using m_guardMask as the marker. It then rebuilds the page
	/// objects for type_, resets to page 0, refreshes the arrows and optionally opens.
	/// </summary>
	private void SettingCore(TYPE type_, bool isOpen_)
	{
		if(this.m_guardMask == null)
		{
			this.m_guardMask = this.transform.SafeFind("GuardMaskPanel");
			this.m_dialogScrollPanel = this.transform.SafeFind("DialogScrollPanel").GetSafeComponent<UIPanel>();
			this.m_scrollCentering = this.m_dialogScrollPanel.transform.GetSafeComponent<ScrollViewCenteringCtrl>();
			this.m_dialogBase = this.m_dialogScrollPanel.transform.SafeFind("DialogBase").gameObject;
			this.m_buttonL = this.transform.SafeFind("AllowBtnL").GetSafeComponent<UIButton>();
			this.m_buttonR = this.transform.SafeFind("AllowBtnR").GetSafeComponent<UIButton>();
			this.m_tween = this.transform.GetSafeComponent<TweenParam>();
			this.m_requestCtrl = this.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		}

		this.m_settingType = type_;
		// type_ must be between MUSICAL_PLAYING and FOOTER, because slot 0 is null and pageList is
		// read from this entry below.
		this.m_contents = this.contentsList[(int)type_];

		// Destroys the pages left by a previous Setting so that repeated calls don't stack clones.
		if(this.m_objList != null)
		{
			for(int i = 0; i < this.m_objList.Count; i++)
			{
				if(this.m_objList[i] != null) GameObject.Destroy(this.m_objList[i]);
			}
		}
		this.m_objList = new List<GameObject>();
		for(int i = 0; i < this.m_contents.pageList.Length; i++)
		{
			PAGE_INFO page = this.m_contents.pageList[i];

			// The DialogBase template is cloned rather than used itself. The clones share its
			// parent, so they move with the scroll panel.
			GameObject bodyObj = (GameObject)GameObject.Instantiate(this.m_dialogBase);
			bodyObj.transform.parent = this.m_dialogBase.transform.parent;
			// Page i sits at x = i * 1168, the same offsets the scroll tween and OnFinishedTween
			// use to bring a page into view.
			bodyObj.transform.localPosition = new Vector3(0 + i * DIALOG_CELL_W, 0, 0);
			// Clones start at zero scale. OnFinishedClose treats a tween that ends back at zero x
			// scale as the close having finished.
			bodyObj.transform.localScale = Vector3.zero;
			bodyObj.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = this.m_contents.title;

			UITexture infoTex_ = bodyObj.transform.SafeFind("InfoTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref infoTex_, page.texAssetName, null);

			bodyObj.transform.SafeFind("MessageBase/MessageLabel").GetSafeComponent<UILabel>().text = page.message;

			//最終ページだけは決定ボタンのDecisionObjをtrueに
			if(i == this.m_contents.pageList.Length-1)
			{
				bodyObj.transform.SafeFind("DecideBtn").gameObject.SetActive(true);
			}

			//ページ数表示
			if(this.m_contents.pageList.Length > 1)
			{
				Transform pageBase = bodyObj.transform.SafeFind("PageBase");
				pageBase.gameObject.SetActive(true);
				// On the second of three pages this shows "2" and "/3". Single-page content leaves
				// PageBase hidden.
				pageBase.SafeFind("NowPageLabel").GetSafeComponent<UILabel>().text = (i+1).ToString();
				pageBase.SafeFind("AllPageLabel").GetSafeComponent<UILabel>().text = "/"+this.m_contents.pageList.Length.ToString();
			}

			bodyObj.SetActive(true);
			this.m_objList.Add(bodyObj);
		}

		this.m_pageNow = 0;
		this.m_isLock = false;

		this.CheckDispAllow();

		// Activating the object fires OnEnable. isOnEnableSetting is switched off around that call
		// so OnEnable doesn't run Setting with startType and replace the pages just built, then
		// the caller's value is restored.
		if(isOpen_)
		{
			bool onEnableSetting = this.isOnEnableSetting;
			this.isOnEnableSetting = false;
			this.transform.gameObject.SetActive(true);
			this.isOnEnableSetting = onEnableSetting;
			this.Open();
		}
	}



	/// <summary>
	/// If the tutorial is already complete and neither isOpenEndless nor isDebug is set, nothing is
	/// built. The object is destroyed or hidden according to isAutoDestruct, and cb_ is never
	/// stored or run.
	/// </summary>
	public void Setting(TYPE type_, bool isOpen_ = true, EventDelegate.Callback cb_ = null)
	{
		if(!this.isOpenEndless && !IsDispTutorial(type_) && !this.isDebug)
		{
			if(this.isAutoDestruct)
			{
				Destroy(this.transform.gameObject);
			}
			else
			{
				this.transform.gameObject.SetActive(false);
			}
			return;
		}
		
		this.SettingCore(type_, isOpen_);

		if(cb_ != null)
		{
			// The callback is kept as a target plus a method name. cb_.Target is cast with as, so
			// a target that is not a MonoBehaviour becomes null. A null cb_ leaves any earlier
			// callback in place.
			this.m_callback = new EventDelegate();
			this.m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// m_guardMask is only set in SettingCore, so calling Open before any Setting logs an error
		// and does nothing.
		if(this.m_guardMask == null)
		{
			Debug.LogError("MiniTutorialCtrl : no setting");
			return;
		}

		this.m_guardMask.gameObject.SetActive(true);
		this.m_dialogScrollPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Reverses the scale tween of the page currently shown only, so m_pageNow must be a valid
		// index into m_objList.
		TweenScale tScaleClose = this.m_objList[this.m_pageNow].transform.GetSafeComponent<TweenScale>();
		tScaleClose.PlayReverse();
	}

	public void OnFinishedClose()
	{
		// UITweener.current is the tween whose finish event is firing. Any finish at a non-zero x
		// scale is ignored, so only a tween that ends at zero scale goes on to the request.
		Transform tg = UITweener.current.transform;
		if(tg.localScale.x != 0) return;

		// OrderRequest is given the step that sends the update and the callback that leads to
		// Term.
		this.m_requestCtrl.OrderRequest(this.OnRequestOrderUpdateTutorialMini, this.OnRequestCallbackOrderUpdateTutorialMini);
	}

	public void OnRequestOrderUpdateTutorialMini()
	{
		// m_settingType is cast straight to TutorialMiniID, which relies on TYPE and that ID
		// sharing values.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini((PlayerData.TutorialMiniID)this.m_settingType, false, true, false);
	}

	public void OnRequestCallbackOrderUpdateTutorialMini()
	{
		this.Term();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void Term()
	{
		// Hides the mask and destroys the page clones. It resets the panel position and clip
		// offset to page 0 so a later Setting starts aligned, and hides both arrows.
		this.m_guardMask.gameObject.SetActive(false);
		for(int i = 0; i < this.m_objList.Count; i++) GameObject.Destroy(this.m_objList[i]);

		this.m_dialogScrollPanel.transform.localPosition = Vector3.zero;
		this.m_dialogScrollPanel.clipOffset = Vector2.zero;

		this.m_buttonL.gameObject.SetActive(false);
		this.m_buttonR.gameObject.SetActive(false);

		if(isAutoDestruct)
		{
			Destroy(this.transform.gameObject);
		}
		else
		{
			this.transform.gameObject.SetActive(false);
		}

		//コールバックがあれば実行
		if(this.m_callback != null)
		{
			// The callback runs after the object is destroyed or hidden. Unity's Destroy takes
			// effect at the end of the frame, so this code still executes.
			this.m_callback.Execute();
			this.m_callback = null;
		}
	}

	/// <summary>
	/// 表示するかどうかを返す
	/// </summary>
	/// <returns><c>true</c>, if disp tutorial was ised, <c>false</c> otherwise.</returns>
	public static bool IsDispTutorial(TYPE type_)
	{
		// Returns true when the user has not completed this tutorial, with TYPE cast to
		// TutorialMiniID.
		return !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMini((PlayerData.TutorialMiniID)type_);
	}

	/// <summary>
	/// スクロールボタン可否を算出
	/// </summary>
	private void CheckDispAllow()
	{
		//ページが1ページなら動かない
		if(this.m_contents.pageList.Length == 1) return;

		// The right arrow shows while a later page exists and the left arrow while m_pageNow is
		// above 0. With 3 pages, page 1 shows both arrows and page 2 shows only the left.
		// Single-page content returns early and leaves the arrows as they were.
		if(this.m_pageNow+1 < this.m_contents.pageList.Length)
		{
			this.m_buttonR.gameObject.SetActive(true);
		}
		else
		{
			this.m_buttonR.gameObject.SetActive(false);
		}

		if(this.m_pageNow > 0)
		{
			this.m_buttonL.gameObject.SetActive(true);
		}
		else
		{
			this.m_buttonL.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnClickDecide()
	{
		// Locks so that a second tap can't replay the close. The lock stays on until SettingCore
		// runs again.
		if(this.m_isLock) return;

		this.Close();
		this.m_isLock = true;
	}

	/// <summary>
	/// スクロールボタンL
	/// </summary>
	public void OnClickScrollL()
	{
		if(this.m_isLock) return;
		if(this.m_pageNow <= 0) return;
		
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);
		// from is the current page's offset and to is the neighbour's. Going from page 1 to page 0
		// tweens x from 1168 to 0, and Update copies the value into the panel each frame.
		this.m_tween.ResetToBeginning();
		this.m_tween.from = new Vector3(this.m_pageNow * DIALOG_CELL_W, 0.0f, 0.0f);
		this.m_pageNow--;
		this.m_tween.to   = new Vector3(this.m_pageNow * DIALOG_CELL_W, 0.0f, 0.0f);
		this.m_tween.enabled = true;
		this.m_tween.PlayForward();
		this.m_isLock = true;
	}

	/// <summary>
	/// スクロールボタンR
	/// </summary>
	public void OnClickScrollR()
	{
		if(this.m_isLock) return;
		// The last page is index Length-1, so the right scroll stops there.
		if(this.m_pageNow >= this.m_contents.pageList.Length-1) return;
		
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);
		this.m_tween.ResetToBeginning();
		this.m_tween.from = new Vector3(this.m_pageNow * DIALOG_CELL_W, 0.0f, 0.0f);
		this.m_pageNow++;
		this.m_tween.to   = new Vector3(this.m_pageNow * DIALOG_CELL_W, 0.0f, 0.0f);
		this.m_tween.enabled = true;
		this.m_tween.PlayForward();
		this.m_isLock = true;
	}

	/// <summary>
	/// トゥイーン終了
	/// </summary>
	public void OnFinishedTween()
	{
		// Snaps to the exact page offset. The panel moves left by the offset while the clip offset
		// moves right by it, so the clip window stays over the same screen area. At page 2 these
		// are -2336 and 2336.
		this.m_dialogScrollPanel.transform.localPosition = new Vector3(-(this.m_pageNow * DIALOG_CELL_W), 0.0f, 0.0f);
		this.m_dialogScrollPanel.clipOffset = new Vector2(this.m_pageNow * DIALOG_CELL_W, 0.0f);
		this.CheckDispAllow();
		this.m_isLock = false;
	}

	/// <summary>
	/// スクロール開始時
	/// </summary>
	public void OnStartDragging()
	{
		// Both arrows hide during a drag, and OnFinishedCentering restores them for whichever page
		// ends up centred.
		this.m_buttonR.gameObject.SetActive(false);
		this.m_buttonL.gameObject.SetActive(false);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	/// <summary>
	/// センタリング終了
	/// </summary>
	public void OnFinishedCentering()
	{
		// After a drag, the centering component decides the page, so m_pageNow follows it instead
		// of the tween.
		this.m_pageNow = this.m_scrollCentering.GetPageNo();
		this.CheckDispAllow();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if(!this.m_tween.enabled) return;

		// Uses the same pairing as OnFinishedTween: panel x is the negated tween value and the
		// clip offset is the positive value, so the visible window follows the tween.
		this.m_dialogScrollPanel.transform.localPosition = new Vector3(-this.m_tween.value.x, 0.0f, 0.0f);
		this.m_dialogScrollPanel.clipOffset = new Vector2(this.m_tween.value.x, 0.0f);
	}
}
