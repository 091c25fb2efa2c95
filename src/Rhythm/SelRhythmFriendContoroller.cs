/*
 * Drives the friend selection screen for one song. UpdateParameter stores the song data, fills the
 * title panel, hides the list and resets the step counter to 0. Update then advances one step per
 * frame: it requests the friend list, waits for the request to end, trims the list in
 * MakeDictionary, waits on the texture loader, then shows the list and, in tutorial mode 2, shows
 * a message followed by a highlighted friend entry. The friend list lives in the UserStatus
 * singleton and is read again by the long press and decide handlers. ButtonDecideFriend ends the
 * selection by storing the chosen id and calling m_selectFinishDelegate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	/// <summary>
	/// フレンド選択画面システム
	/// </summary>
	public class SelRhythmFriendContoroller : MonoBehaviour
	{
		//セレクターからのフレンド画面起動時のチュートリアル情報
		public int m_tutorialMode = 0;                      // チュートリアルモード
		
		// 使用した選択肢ごとのUI情報
		private MenuCommonDisp m_menuDisp = null;
		private MusicalTitle m_MusicalTitle = null;
		private SelFriendListController m_SelFriendListController = null;

		private MusicalGameData m_musicalGameData = null;
		public FinishDelegate m_selectFinishDelegate = null;

		private SelRhythmTutorialContoroller m_selRhythmTutorial = null;

		public delegate void FinishDelegate();

		/// <summary>選択ファンId外部参照</summary>
		public ulong currentFriendId{ get { return m_currentFriendId; } }

		// テクスチャの取得
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		// 決定したファンId
		private ulong m_currentFriendId = 0;
		// 処理ステップ
		private int m_step = 0;


		/// <summary>
		/// Awake関数
		/// </summary>
		void Awake()
		{
			//MenuCommonDisp
			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
			
			// MusicalTitle
			m_MusicalTitle = new MusicalTitle(transform.FindChild("SpriteMusicalTitle"));
			m_SelFriendListController = transform.FindChild("SelFriendList").GetComponent<SelFriendListController>();

			//Tutorial情報
			m_selRhythmTutorial = GameObject.Find ("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
			//リクエストステップのリセット
			m_step = 0;
		}
		
		
		/// <summary>
		/// Start関数
		/// </summary>
		void Start()
		{
		}
		
		
		/// <summary>
		/// 想定ファンリスト取得_Requestからテクスチャの読み込みまで
		/// </summary>
		void Update()
		{
			// 処理ステップ
			switch (m_step)
			{
			// The request is issued once, then the step moves on so later frames only poll.
			case 0://フレンド情報のリクエスト
				// リクエスト
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(true, true, true);
				m_step++;
				break;
			case 1://リクエスト通知を待ってるところ
				// Stays at step 1 until RequestManager reports no request in progress, then builds
				// the list data in the same frame.
				if(!MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false) )
				{
					//フレンド情報から表示用のデータを構築する
					MakeDictionary();
					m_step++;
				}
				break;
			case 2:
				// Reading IsLoading also starts any queued texture loads, so this poll is what
				// moves loading forward.
				if (!m_textureLoderWrapper.IsLoading)
				{
					//フレンド情報一覧の表示を準備
					m_SelFriendListController.gameObject.SetActive (true);
					m_SelFriendListController.UpdateParameter(m_musicalGameData, m_textureLoderWrapper);
					// Without tutorial mode the step becomes 3, which the default branch ignores,
					// leaving the screen idle until UpdateParameter resets it.
					m_step++;

					//チュートリアルのときはメッセージを表示する
					if(m_tutorialMode == 2 )
					{
						m_selRhythmTutorial.RequestMeaage(1);
						// Tutorial mode 2 jumps to 100 instead, to wait for the message window to
						// close.
						m_step = 100;
					}
				}
				break;
			case 100:	//メッセージ処理確認
				if(!m_selRhythmTutorial.isMsgWindowActive)
				{
					//フレンド選択肢（名前部分）を点滅させる
					m_selRhythmTutorial.m_emphasisSprite [1].SetActive (true );

					// Moves to 101, which falls into the default branch, so the highlight is
					// switched on only once.
					m_step ++;
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// 楽曲情報の更新
		/// </summary>
		/// <param name="mdata">Mdata.</param>
		public void UpdateParameter(MusicalGameData mdata)
		{
			// パラメーター保存
			m_musicalGameData = mdata;
			// ステップの初期化
			m_step = 0;
			// 表示の初期化
			m_SelFriendListController.gameObject.SetActive(false);
			
			// MusicalTitle
			if (m_MusicalTitle != null)
			{
				// Title, rank label, attribute sprite and segment name all come from mdata, so
				// mdata must not be null here.
				m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
				MusicalGameUtill.SetupUILabelByRank(m_MusicalTitle.m_LabelMusicDiffculty, mdata.mm_rank);
				m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
				m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(mdata.mm_segment);
			}
		}
		
		/// <summary>
		/// 想定されたフレンド情報のパネルが長押しで押されているか
		/// </summary>
		public void OnLongPressFrientPanel()
		{			
			// カードPrefab、更に親を取得できたら
			if (UICamera.hoveredObject != null && UICamera.hoveredObject.transform.parent)
			{
				// ゲット出来たらカードパネルのUIを取得
				SelFriendPanelController sfpc = UICamera.hoveredObject.transform.parent.GetComponent<SelFriendPanelController>();
				
				// Looks up the full friend record by the panel's friendId; List.Find returns null
				// when no entry matches, and then no profile opens.
				if (sfpc != null)
				{
					// 該当項目のデータのみを取得
					PlayerData.Friend friend = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(
						(item) =>
						{
							return item.id == sfpc.friendId;
						});
					
					// リスト中に情報があったとき
					if (friend != null)
					{
						m_menuDisp.OpenProfileFriend(friend);
					}
				}
			}
		}

		/// <summary>
		/// フレンド選択の確定処理
		/// </summary>
		public void ButtonDecideFriend()
		{
			// ボタンクリックリスナーを取得、UIを取得
			if (UIButtonCustom.current != null)
			{
				SelFriendPanelController sfpc = UIButtonCustom.current.transform.parent.GetComponent<SelFriendPanelController>();
				
				if (sfpc != null)
				{
					//Emphasisの確認
					m_selRhythmTutorial.m_emphasisSprite[1].SetActive (false );

					// ファンIdを設定
					m_currentFriendId = sfpc.friendId;
					//選択処理を終了
					m_selectFinishDelegate();
				}
			}
		}

		/// <summary>
		/// リクエストされた値から辞書を作成
		/// </summary>
		public void MakeDictionary()
		{
			// テクスチャの読み込みの初期化
			m_textureLoderWrapper.Clear();

			// 仮のファン情報(ファンIDが0だったら本来のリクエストから漏れてしまう)
			List<PlayerData.Friend> actorList = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			// These removals edit the list held by UserStatus in place, dropping entries with id 0
			// or without a leader card.
			actorList.RemoveAll( item => item.id == 0);			
			actorList.RemoveAll( item => item.leaderCardData == null);		
			
			// When nothing is left, a new list holding one dummy friend replaces the stored one,
			// so the screen always has at least one entry to show.
			if(actorList == null || actorList.Count == 0)
			{
				actorList = new List<PlayerData.Friend>();
				actorList.Add(RequestManager.GetOutSideDummyFriend(Singleton<UserStatus>.GetInstance()));
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = actorList;
			}
			//Tutorial情報
			//新規プレイヤーへのチュートリアルのとき
			//最初のフレンドを使用する
			else if(m_tutorialMode == 2 )
			{
				// In tutorial mode 2 only the first friend survives; a list of three friends
				// becomes a list of just index 0.
				PlayerData.Friend actor = actorList[0];
				//リストのクリア
				actorList.Clear();
				//リストに最初のフレンドを登録
				actorList.Add(actor);
				//再登録
				Singleton<UserStatus>.GetInstance().musicalFriendActorList = actorList;
			}
		}
	}
	
	
	/// <summary>
	/// 楽曲用ステータスパネル
	/// </summary>
	internal class MusicalTitle
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MusicalTitle(Transform tr)
		{
			// Each path is resolved under the transform passed in, which Awake takes from the
			// SpriteMusicalTitle child.
			m_LabelMusicTitle = tr.FindChild("LabelMusicTitle").GetComponent<UILabel>();
			m_LabelMusicDiffculty = tr.FindChild("_SpriteBase/LabelMusicDiffculty").GetComponent<UILabel>();
			m_LabelPart = tr.FindChild("_SpriteBase/LabelPart").GetComponent<UILabel>();
			m_SpriteElementType = tr.FindChild("_SpriteBase/SpriteElementType").GetComponent<UISprite>();
		}
		public UILabel m_LabelMusicDiffculty = null;
		public UILabel m_LabelMusicTitle = null;
		public UILabel m_LabelPart = null;
		public UISprite m_SpriteElementType = null;
	}
}
