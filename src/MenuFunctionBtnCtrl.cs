//----------------------------------------------
//  Menu画面のフッダ部分のボタンの管理スクリプト
//----------------------------------------------
using UnityEngine;

/// <summary>
/// Keeps the footer buttons in step with the screen being shown. Each button's sprite name switches
/// its last underscore part between "_off" and "_on", and the active button is raised by 3 units.
/// </summary>
public class MenuFunctionBtnCtrl : MonoBehaviour {
	public enum SCENE_ID {
		HOME,		// ホーム
		CAST,		// キャスト
		DRAMA,		// ドラマ
		MUSICAL,	// 楽曲
		GACHA,		// ガチャ
		MENU,		// メニュー
		BACKSTAGE,	// バックステージ（外部リンク）
		MAX,		// コンテナ（配列）開放用
		NONE		// ウィンドウ表示する時にフッタを黒くする時に使用
	}
	// 表示中の画面識別
	public SCENE_ID thisScene;
	/// <summary>
	/// Holds the screen that was current before Change and is restored by PreviewSet. PreviewSet
	/// then sets it to NONE, so a second PreviewSet call switches every button off.
	/// </summary>
	private SCENE_ID prevScene;

	// コンポーネント
	private UISprite[]	sprList;
	private Transform[]	badgeList;

	// Use this for initialization
	void Awake () {
		// Sized to MAX, so HOME through BACKSTAGE have slots, while NONE, whose value lies past
		// the end, has none.
		sprList = new UISprite[(int)SCENE_ID.MAX];

		for(int i = 0; i < (int)SCENE_ID.MAX; i++) {
			switch (i) {
			case (int)SCENE_ID.HOME:
				sprList[i] = transform.SafeFind("BtnHome").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.CAST:
				sprList[i] = transform.SafeFind("BtnDeck").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.DRAMA:
				sprList[i] = transform.SafeFind("BtnStory").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.MUSICAL:
				sprList[i] = transform.SafeFind("BtnMusic").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.GACHA:
				sprList[i] = transform.SafeFind("BtnGacha").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.MENU:
				sprList[i] = transform.SafeFind("BtnMenu").GetSafeComponent<UISprite>();
				break;

			case (int)SCENE_ID.BACKSTAGE:
				sprList[i] = transform.SafeFind("BtnBackstage").GetSafeComponent<UISprite>();
				break;

			default:
				break;
			}
		}

		// スプライトの変更
		ChangeActive (thisScene);
	}

	// バッジ表示スプライトに設定
	private void SettingBadgeSprList() {
		// BadgePanel is looked up as a sibling under this object's parent, not as a child.
		Transform node = transform.parent.SafeFind("BadgePanel");
		badgeList = new Transform[(int)SCENE_ID.MAX];
		
		for(int i = 0; i < (int)SCENE_ID.MAX; i++) {
			switch (i) {
			case (int)SCENE_ID.HOME:
				badgeList[i] = node.SafeFind("BtnHome/Badge");
				break;
				
			case (int)SCENE_ID.CAST:
				badgeList[i] = node.SafeFind("BtnDeck/Badge");
				break;
				
			case (int)SCENE_ID.DRAMA:
				badgeList[i] = node.SafeFind("BtnStory/Badge");
				break;
				
			case (int)SCENE_ID.MUSICAL:
				badgeList[i] = node.SafeFind("BtnMusic/Badge");
				break;
				
			case (int)SCENE_ID.GACHA:
				badgeList[i] = node.SafeFind("BtnGacha/Badge");
				break;
				
			case (int)SCENE_ID.MENU:
				badgeList[i] = node.SafeFind("BtnMenu/Badge");
				break;
				
			case (int)SCENE_ID.BACKSTAGE:
				badgeList[i] = node.SafeFind("BtnBackstage/Badge");
				break;
				
			default:
				break;
			}
		}
	}

	// バッヂの表示可否
	public void DispBadge(SCENE_ID id_, bool flag_) {
		// Badge transforms are resolved on the first DispBadge call rather than in Awake.
		if (null == badgeList) {
			SettingBadgeSprList();
		}
		// id_ must be HOME through BACKSTAGE, because NONE or MAX would index past the array.
		badgeList[(int)id_].gameObject.SetActive(flag_);
	}

	// カレント制御
	private void ChangeActive(SCENE_ID id_) {
		// Before Awake has filled sprList, nothing is updated.
		if (null == sprList) {
			return;
		}

		int i;
		for(i = 0; i < (int)SCENE_ID.MAX; i++) {
			// The sprite name needs at least three underscore-separated parts, and everything from
			// the fourth part on is replaced, so "a_b_c_on" becomes "a_b_c_off".
			string[] str = sprList[i].spriteName.Split('_');
			sprList[i].spriteName = str[0] + "_" + str[1] + "_" + str[2] + "_off";

			// サイズ調整
			UISpriteData sprData = sprList[i].GetAtlasSprite();
			// Each button takes the native atlas size of whichever image it now shows.
			sprList[i].width	= sprData.width;
			sprList[i].height	= sprData.height;

			// 位置調整
			Vector3 pos = sprList[i].gameObject.transform.localPosition;
			// Every button is first dropped to y = -3, and the selected one is lifted back to 0
			// further down.
			pos.y = -3;
			sprList[i].gameObject.transform.localPosition = pos;
		}
		// すべてオフにした時の処理
		if (id_ == SCENE_ID.NONE) {
			// NONE leaves all buttons off and must return here, because it has no slot in sprList.
			return;
		}

		UISprite sprite = null;
		sprite = sprList[(int)id_];

		// 画像用変更
		string[] str2 = sprite.spriteName.Split('_');
		sprite.spriteName = str2[0] + "_" + str2[1] + "_" + str2[2] + "_on";
		// サイズ調整
		UISpriteData sprDataOn = sprite.GetAtlasSprite();
		sprite.width	= sprDataOn.width;
		sprite.height	= sprDataOn.height;

		// 位置調整
		Vector3 targetPos = sprite.gameObject.transform.localPosition;
		targetPos.y = 0;
		sprite.gameObject.transform.localPosition = targetPos;
	}

	// Footerのボタン押した時の処理
	public void Change(SCENE_ID id_) {
		// Records the outgoing screen so that PreviewSet can return to it.
		prevScene = thisScene;
		thisScene = id_;
		ChangeActive (thisScene);
	}

	// FooterのボタンフッタボタンOFF時の処理
	public void PreviewSet() {
		thisScene 	= prevScene;
		prevScene 	= SCENE_ID.NONE;
		ChangeActive (thisScene);
	}
}
