/*
 * Shows a scrollable score ranking for a selected musical entry, with a sort tab that switches
 * between the overall list and the friend list held by UserStatus. OpenWindow, or OnSwitchRanking
 * from the tab, puts a list in musicalRankingList and calls SetUpRanking. SetUpRanking grows a
 * pool of RankingPlate rows, fills in their text and starts the leader-icon coroutine. Update
 * waits for the top rows' leader icons and then starts the deck and friend icon coroutine. Both
 * coroutines keep their progress in loadLeaderNum and loadDeckNum so OnEnable can restart them
 * where they stopped, while ScrollContents keeps only rows near the scroll position active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
		public class SelRhythmRankingController : MonoBehaviour
		{
				public MenuCommonDisp m_menuDisp; //親から渡される
				public EventDelegate m_finishCallback;

				/// <summary>
				/// SetRanking casts a rank number to this type, so ranks 1 to 3 match the medal
				/// cases and every other number, including 0 and 4, takes the default branch.
				/// </summary>
				public enum RANKINGTYPE
				{
						NO = 0,
						RANKING_1ST,
						RANKING_2ND,
						RANKING_3RD,
						RANKING_DEFAULT,

						MAX,
				}

				/// <summary>
				/// Wraps one instantiated row and the widgets found under it;
				/// SelRhythmRankingController keeps these in a pool and reuses them across list
				/// switches.
				/// </summary>
				public class RankingPlate
				{
						const int DECKNUM = 7; //使用デッキ数

						/// <summary>
						/// Last rank passed to SetRanking; SetRankingPlate reads it back to pick
						/// which name label receives the player name.
						/// </summary>
						public int m_ranking;
						public GameObject m_Base;
						public List<UILabel> m_LabelName;
						public UILabel m_LabelScore;
						public UILabel m_LabelRank;
				
						public UITexture m_MainCharaTexture;
						/// <summary>
						/// Set by OnFinishedLoadMainTex and checked in Update to decide when deck
						/// loading may start; nothing here clears it.
						/// </summary>
						public bool m_MainLoadFlag;
						public List<UITexture> m_DeckCharaTextures;
						public UITexture m_FriendCharaTexture;
				
						public UISprite m_RankingSprite;
						public UISprite m_MainFrameSprite;
						public UILabel m_RankingLabel;
				
						public GameObject m_OwnUserFrame;

						/// <summary>
						/// Every path below is looked up without a null check, so the prefab must
						/// contain four name labels (Label1 to Label4), DECKNUM deck icons and the
						/// other named children.
						/// </summary>
						public RankingPlate (GameObject _prefab)
						{

								Transform tRanking = _prefab.transform;
								Transform tRankingBase = _prefab.transform.FindChild ("ButtonRanking/SpriteBasePanel");

								m_Base = tRanking.gameObject;
			
								m_LabelScore = tRankingBase.FindChild ("LabelUserScore").GetComponent<UILabel> ();
								m_LabelRank = tRankingBase.FindChild ("LabelUserRank").GetComponent<UILabel> ();


								m_LabelName = new List<UILabel> ();
								for (int i = 1; i <= 4; i++) {
										m_LabelName.Add (tRankingBase.FindChild ("LabelUserName/Label" + i.ToString ()).GetComponent<UILabel> ());
								}
								m_MainCharaTexture = tRankingBase.FindChild ("SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture> ();
				
								m_DeckCharaTextures = new List<UITexture> ();
								for (int i = 1; i <= DECKNUM; i++) {
										UITexture texture = tRankingBase.FindChild ("SpriteDeckCharaPanel/SpriteCharaIcon" + i).GetComponent<UITexture> ();
										m_DeckCharaTextures.Add (texture);
								}
								m_FriendCharaTexture = tRankingBase.FindChild ("SpriteFriendCharaPanel/SpriteFriendCharaIcon").GetComponent<UITexture> ();
				
								m_RankingSprite = tRankingBase.FindChild ("SpriteRankPanel/RankSprite").GetComponent<UISprite> ();
								m_MainFrameSprite = tRankingBase.FindChild ("SpriteMainCharaPanel").GetComponent<UISprite> ();
								m_RankingLabel = tRankingBase.FindChild ("SpriteRankPanel/RankLabel").GetComponent<UILabel> ();
				
								m_OwnUserFrame = tRankingBase.transform.FindChild ("OwnFrameSpr").gameObject;
						}

						//Rankingの順位を設定
						public void SetRanking (int _ranking)
						{
								// Both rank displays and all four name labels are hidden first, so
								// a reused row shows only what the branch below switches on.
								m_RankingSprite.gameObject.SetActive (false);
								m_RankingLabel.gameObject.SetActive (false);
								m_ranking = _ranking;
				
								string[] color = { "normal", "1st", "2nd", "3rd" };
				
								for (int i = 0; i < 4; i++)
										m_LabelName [i].gameObject.SetActive (false);
				
								// Example: rank 2 shows name label index 1, frame
								// "event_ranking_base_2nd" and medal sprite "event_ranking_2nd";
								// rank 12 shows label index 3 and the text "12位" on the normal
								// frame.
								switch ((RANKINGTYPE)_ranking) {
								case RANKINGTYPE.RANKING_1ST:
								case RANKINGTYPE.RANKING_2ND:
								case RANKINGTYPE.RANKING_3RD:
										m_RankingSprite.gameObject.SetActive (true);
										m_RankingLabel.gameObject.SetActive (false);
										// The rank doubles as the index into color, and minus one
										// as the index into the name labels.
										m_LabelName [_ranking - 1].gameObject.SetActive (true);
										m_MainFrameSprite.spriteName = "event_ranking_base_" + color [_ranking];
										m_RankingSprite.spriteName = "event_ranking_" + color [_ranking];
										break;

								default:

										m_RankingSprite.gameObject.SetActive (false);
										m_RankingLabel.gameObject.SetActive (true);
										m_LabelName [3].gameObject.SetActive (true);
										m_MainFrameSprite.spriteName = "event_ranking_base_" + color [0];
										m_RankingLabel.text = _ranking.ToString () + "位";
										break;
								}

								// Rows ranked above 30 hide their whole base object.
								if (_ranking > 30) {
										m_Base.SetActive (false);
								}
						}
		
						public void SetMainCharactorIcon (string stringImageName)
						{
								// Gives the loader the texture field and OnFinishedLoadMainTex,
								// which marks the row as loaded when a texture comes back.
								new TextureAssetCallBack (ref m_MainCharaTexture, stringImageName, new TextureAssetCallBack.CallBack (OnFinishedLoadMainTex));
						}
			
						public void SetDeckCharactorIcon (string[] stringImageNameList)
						{
								// Reads exactly DECKNUM names, so the array needs at least seven
								// entries; LoadDeckTexture leaves slots null where the card id is
								// 0.
								for (int i = 0; i < DECKNUM; i++) {
										UITexture texture = m_DeckCharaTextures [i];
										new TextureAssetCallBack (ref texture, stringImageNameList [i], new TextureAssetCallBack.CallBack (OnFinishedLoadTex));
								}
						}
			
						public void SetFriendCharactorIcon (string stringImageName)
						{
								new TextureAssetCallBack (ref m_FriendCharaTexture, stringImageName, new TextureAssetCallBack.CallBack (OnFinishedLoadTex));
						}
			

						public void OnFinishedLoadMainTex (UITexture tex)
						{
								if (tex != null) {
										m_MainLoadFlag = true;
								}
						}
		

						public void OnFinishedLoadTex (UITexture tex)
						{
								if (tex != null) {
								}
						}
		

				}



				// パート番号からセグメント取得用テーブル
				static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment> () {
						MusicalData.Segment.PART_A,// パートA
						MusicalData.Segment.PART_B,// パートB
						MusicalData.Segment.PART_C,// パートC
						MusicalData.Segment.FULL,// フル
				};
		
				// パート数
				static int PartNum = PartIndex2Segment.Count;


				//View
				public GameObject m_rankingPanel; //プレハブから生成されたものをPanel配下に置くために接続
				/// <summary>
				/// Rows are parented under this transform, along with the two padding objects made
				/// in Awake.
				/// </summary>
				public UIScrollView m_scrollView;

				private UIScrollBar m_scrollBar;
				private GameObject m_infoLabel;

				private SelectorMusicalData m_selectorMusicalData;

				/// <summary>
				/// Entry count of the current list; it bounds every row loop, while rows beyond it
				/// stay in the pool.
				/// </summary>
				private int rankinglistNum;
				/// <summary>
				/// Number of rows created so far; the pool only grows, so a shorter list leaves
				/// extra rows hidden.
				/// </summary>
				private int panelNum;

				/// <summary>
				/// Index of the next row for LoadMainCardTexture; Update also treats rows below it
				/// as finished.
				/// </summary>
				private int loadLeaderNum;
				/// <summary>
				/// Index of the next row for LoadDeckTexture, letting OnEnable resume after the
				/// object was disabled.
				/// </summary>
				private int loadDeckNum;
	
				private List<RankingPlate> rankingPlateList = new List<RankingPlate> ();


				private List<MusicalRankingData> musicalRankingList;

		
				public SortPanelController m_sortPanel;
				private int m_selectRanking = 0;
				private GameObject paddingTopPanel;
				private GameObject paddingBottomPanel;
				private Vector2 rankingPanelSize;
				/// <summary>
				/// Set once the top rows have leader icons, so Update starts LoadDeckTexture only
				/// once per setup.
				/// </summary>
				private bool isFinishMainTexture = false;
				/// <summary>
				/// Tab labels; the index chosen here is the index switched on in OnSwitchRanking (0
				/// overall, 1 friends).
				/// </summary>
				private readonly List<string> SortTextList = new List<string> () {
						"全体",
			"フレンド"
				};


				// Use this for initialization
				void Awake ()
				{
						Transform tPanel = transform.FindChild ("Panel");
				
						m_scrollBar = tPanel.FindChild ("ScrollBar").GetComponentInChildren<UIScrollBar> ();
			
						m_scrollBar.gameObject.SetActive (false);
			
						m_infoLabel = transform.FindChild ("_SpriteReward/InfoLabel").gameObject;
			
						m_sortPanel = transform.FindChild ("SortPanel").GetComponent<SortPanelController> ();

						//パディング用パネル

						paddingTopPanel = new GameObject ();
						// Two empty sprites under the scroll view act as transparent padding;
						// SetInvisiblePanel sizes and places them after each setup.
						paddingTopPanel.transform.parent = m_scrollView.transform;
						paddingTopPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
						paddingTopPanel.AddComponent<UISprite> ();

						paddingBottomPanel = new GameObject ();
						paddingBottomPanel.transform.parent = m_scrollView.transform;
						paddingBottomPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
						paddingBottomPanel.AddComponent<UISprite> ();
			
						// The window stays hidden until OpenWindow activates it.
						gameObject.SetActive (false);
				}

				public bool isMovingScrollView ()
				{
						// Returns true whatever the scroll view is doing.
						bool result = true;
						return result;
				}
		
		
		

		
				// Musicalのデータをセットして表示する
				public void OpenWindow (SelectorMusicalData _smgd, int _parts, bool _rankingFlag = false)
				{
						
						// Without the ranking flag only the notice text changes and the method
						// returns before activating this object.
						if (!_rankingFlag) {
								m_scrollView.gameObject.SetActive (false);
								m_scrollBar.gameObject.SetActive (false);
								m_infoLabel.gameObject.SetActive (true);
			
								m_sortPanel.gameObject.SetActive (false);
								m_infoLabel.GetComponent<UILabel> ().text = "この演目にはランキングがありません";
								return;
						}

						m_selectorMusicalData = _smgd;
						gameObject.SetActive (true);
						m_scrollView.gameObject.SetActive (true);
						m_sortPanel.gameObject.SetActive (true);


						m_infoLabel.GetComponent<UILabel> ().text = "ランキング集計中です";
						m_selectRanking = 0;

						// Registers OnSwitchRanking for tab changes, starting on tab 0.
						m_sortPanel.Setting (SortTextList, OnSwitchRanking, m_selectRanking);

		
						musicalRankingList = Singleton<UserStatus>.GetInstance ().musicalRankingDataList;
			
						SetUpRanking ();
				}


				private void SetUpRanking ()
				{
						MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment [1];
			
						// An empty or null list shows the info label instead of the scroll bar. A
						// null list also hides every plate.
						if (musicalRankingList == null || musicalRankingList.Count == 0) {
								m_scrollBar.gameObject.SetActive (false);
								m_infoLabel.gameObject.SetActive (true);
						} else {

								m_scrollBar.gameObject.SetActive (true);
								m_infoLabel.gameObject.SetActive (false);
						}


			
			
						if (musicalRankingList != null) {
								rankinglistNum = musicalRankingList.Count;

								// Creates rows until the pool matches the entry count. Each new
								// row sits 115 units below the previous one, starting at y 115 for
								// the first (panelNum 0).
								if (rankingPlateList == null || panelNum < rankinglistNum) {

										while (panelNum < rankinglistNum) {
												GameObject prefab = Instantiate (m_rankingPanel, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
												RankingPlate RankingPlate = new RankingPlate (prefab);
												RankingPlate.m_Base.transform.parent = m_scrollView.transform;
												RankingPlate.m_Base.transform.localScale = new Vector3 (1, 1, 1);
												RankingPlate.m_Base.transform.localPosition = new Vector3 (0, -115 * (panelNum - 1), 0);
			
												Transform tBtn = RankingPlate.m_Base.transform.FindChild ("ButtonRanking");
												UIButtonCustom button = tBtn.gameObject.GetComponent<UIButtonCustom> ();
												button.enabled = true;
												button.tweenTarget = tBtn.FindChild ("SpriteBasePanel").gameObject;
		
												// The button's click passes this row's base object
												// to OnClickBtnProfile, which reads the row index
												// back from its name.
												EventDelegate ED = new EventDelegate (this, "OnClickBtnProfile");
												EventDelegate.Parameter Para = ED.parameters [0];
												Para.obj = RankingPlate.m_Base;
												button.onClick.Add (ED);

												// Taken from the frame sprite of the newest row and
												// used to size both padding panels.
												rankingPanelSize = new Vector2 (RankingPlate.m_MainFrameSprite.width, RankingPlate.m_MainFrameSprite.height);
												rankingPlateList.Add (RankingPlate);
												panelNum++;
										}
								}
			
								// Every pooled row is reset to the clear dot texture, so icons
								// from the previous list do not stay visible while new ones load.
								foreach (RankingPlate _ranking in rankingPlateList) {
										_ranking.m_MainCharaTexture.mainTexture = (Texture)Resources.Load<Texture> ("DORVELIO/Common/Effect/dot_clear");
										_ranking.m_FriendCharaTexture.mainTexture = (Texture)Resources.Load<Texture> ("DORVELIO/Common/Effect/dot_clear");
				
										foreach (UITexture texture in _ranking.m_DeckCharaTextures) {
												texture.mainTexture = (Texture)Resources.Load<Texture> ("DORVELIO/Common/Effect/dot_clear");
										}
								}
			
			
								// Rows up to the entry count are shown and the rest hidden.
								for (int i = 0; i < panelNum; i++) {
										if (i >= rankinglistNum) {
												rankingPlateList [i].m_Base.SetActive (false);
										} else {
												rankingPlateList [i].m_Base.SetActive (true);
										}
								}
			
								SetRankingPlate ();

								// The load counters and gate are reset before the coroutine
								// starts, so loading begins again from row 0.
								isFinishMainTexture = false;
								loadLeaderNum = 0;
								loadDeckNum = 0;
								SetInvisiblePanel ();
								// Started by name so OnSwitchRanking can stop it by name.
								StartCoroutine ("LoadMainCardTexture");
								m_scrollView.UpdatePosition ();
								m_scrollView.ResetPosition ();
						} else {
								// With a null list the count drops to 0, so Update and
								// ScrollContents touch no rows.
								rankinglistNum = 0;
								foreach (RankingPlate _plate in rankingPlateList) {
										_plate.m_Base.SetActive (false);
								}
						}
				}


				//パディング用の透明なパネルを設置。
				//パディングがないとバナーとスクロールバーが重なるときにスクロールバーが最前面に出てしまう

				void SetInvisiblePanel ()
				{
						// The top padding stays at a fixed y of 55.
						paddingTopPanel.transform.localPosition = new Vector3 (0, 55, 0);
						UISprite sprite = paddingTopPanel.GetComponent<UISprite> ();
						sprite.height = (int)rankingPanelSize.y;
						sprite.width = (int)rankingPanelSize.x;

						// Row i sits at -115 × (i − 1), so the last row is at -115 × (count − 2);
						// the bottom padding goes 60 below it. With 5 entries: -115 × 3 − 60 =
						// -405.
						paddingBottomPanel.transform.localPosition = new Vector3 (0, -115 * (rankinglistNum - 2) - 60, 0);
						UISprite sprite2 = paddingBottomPanel.GetComponent<UISprite> ();
						sprite2.height = (int)rankingPanelSize.y;
						sprite2.width = (int)rankingPanelSize.x;
				}


				//ソートタブが切り替わったらランキングデータを切り替えてセットアップする
				private bool OnSwitchRanking (int index)
				{
						m_infoLabel.gameObject.SetActive (false);
						// StopCoroutine with a name string only stops coroutines that were started
						// by name, which is how the loads here are started.
						StopCoroutine ("LoadMainCardTexture");
						StopCoroutine ("LoadDeckTexture");

						// Any index other than 0 or 1 changes nothing but still returns true.
						switch (index) {
						case 0:
								musicalRankingList = Singleton<UserStatus>.GetInstance ().musicalRankingDataList;
								SetUpRanking ();
								break;
				
						case 1:
								musicalRankingList = Singleton<UserStatus>.GetInstance ().friendRankingDataList;
								SetUpRanking ();
								break;
				
						}
						return true;
				}
		
		
		
		
		
				void OnEnable ()
				{
		
						// Coroutines stop when the object is disabled, so each loader is restarted
						// if its counter has not reached the entry count.
						if (rankinglistNum > loadLeaderNum) {
								StartCoroutine ("LoadMainCardTexture");

						}
						if (rankinglistNum > loadDeckNum) {
								StartCoroutine ("LoadDeckTexture");
						}
				}
				
				
	

		
				//UIの設定パート
				void SetRankingPlate ()
				{
		
						// Row names take the form RankingPlate1, RankingPlate2 and so on, which
						// OnClickBtnProfile parses back to an index.
						for (int i = 0; i < rankinglistNum; i++) {
								rankingPlateList [i].SetRanking (musicalRankingList [i].m_rank);
								rankingPlateList [i].m_Base.name = "RankingPlate" + (i + 1).ToString ();

								// Matches SetRanking: ranks 1 to 3 write to label 1 to 3, and any
								// rank of 4 or more writes to the fourth label.
								int labelnum = (rankingPlateList [i].m_ranking >= 4) ? 4 : rankingPlateList [i].m_ranking;
								rankingPlateList [i].m_LabelName [labelnum - 1].text = musicalRankingList [i].Friend.name;
								rankingPlateList [i].m_LabelScore.text = musicalRankingList [i].m_score.ToString ();
								rankingPlateList [i].m_LabelRank.text = musicalRankingList [i].Friend.level.ToString ();
				
								// The own-user frame appears only on the entry whose user id
								// equals the player's id.
								if (musicalRankingList [i].m_user_id == Singleton<UserStatus>.GetInstance ().playerBasic.id) {
										rankingPlateList [i].m_OwnUserFrame.SetActive (true);
								} else {
										rankingPlateList [i].m_OwnUserFrame.SetActive (false);
								}
						}
				}



				/// <summary>
				/// Once each of the first min(rankinglistNum, 10) rows has reported loaded or been
				/// handled by the main loader, deck loading starts one time. With 25 entries, only
				/// rows 0 to 9 are checked.
				/// </summary>
				public void Update ()
				{
						if (rankingPlateList != null && !isFinishMainTexture && rankinglistNum != 0) {
								for (int i = 0; i < ((rankinglistNum <= 10) ? rankinglistNum : 10); i++) {
										if (!rankingPlateList [i].m_MainLoadFlag && i >= loadLeaderNum) {


												// While rows are still waiting, Update returns here,
												// and ScrollContents is not called on those frames.
												return;
										}
								}
			
								isFinishMainTexture = true;
								StartCoroutine ("LoadDeckTexture");
						}
		
						ScrollContents ();
				}


				// スクロールバー 可視化切り替えメソッド
				public void ScrollContents ()
				{
						// Row i is active when it lies strictly within 5 rows of value × count.
						// Example: 40 entries at value 0.5 give center 20, so rows 16 to 24 are
						// active; at value 0, rows 0 to 4 are active.
						if (rankingPlateList != null) {
								for (int i = 0; i < rankinglistNum; i++) {
										if (i < m_scrollBar.value * rankinglistNum + 5
												&& i > m_scrollBar.value * rankinglistNum - 5) {
												rankingPlateList [i].m_Base.SetActive (true);

										} else {
												rankingPlateList [i].m_Base.SetActive (false);
										}
								}
						}
				}


				//texture表示の読み込み
		
				public IEnumerator LoadMainCardTexture ()
				{
						// Works on a copy of the list. A change in rankinglistNum against this
						// copy's count signals that another list was loaded, and the coroutine
						// then stops.
						List<MusicalRankingData> _musicalRankingList = new List<MusicalRankingData> (musicalRankingList);
						Hashtable _cardtable = Singleton<MasterStatus>.GetInstance ().GetCardMstList;
						string[] _mstList = new string[_cardtable.Keys.Count];
						_cardtable.Keys.CopyTo (_mstList, 0);

						for (int i = loadLeaderNum; i < rankinglistNum; i++) {
								// Entries whose leader card id is 0 keep the clear dot texture.
								if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].Friend.leaderCardData.mstId != 0) {
										rankingPlateList [i].SetMainCharactorIcon ("card_s_" + _musicalRankingList [i].Friend.leaderCardData.mstId.ToString ());		
								}
								if (rankinglistNum != _musicalRankingList.Count) {
										yield break;
								}
								// The counter advances after each row, so a restart from OnEnable
								// continues with the next row.
								loadLeaderNum++;

								// Rows are handled one at a time with 0.1 seconds between them.
								yield return new WaitForSeconds (0.1f);
						}
						yield return null;
				}
		
				public IEnumerator LoadDeckTexture ()
				{
						List<MusicalRankingData> _musicalRankingList = new List<MusicalRankingData> (musicalRankingList);

						for (int i = loadDeckNum; i < rankinglistNum; i++) {
							//楽曲ステータスに依存しているので、毎回読み直す必要あり

							string[] _imageList = new string[7];

							// Card names are built for the seven deck slots; a slot with id 0
							// stays null.
							for (int j = 0; j < 7; j++) {			
								if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].deckCardMstId (j) != 0) {

									_imageList [j] ="card_s_" + _musicalRankingList [i].deckCardMstId (j).ToString ();
								}
							}
							if (rankinglistNum != _musicalRankingList.Count) {
									yield break;
							}
							// The deck icons are set first, then the friend icon 0.1 seconds
							// later.
							rankingPlateList[i].SetDeckCharactorIcon(_imageList);
							yield return new WaitForSeconds (0.1f);


							// With no friend card, the friend icon reuses the first deck slot's
							// name, which is null if that slot is empty.
							if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].m_friend_card != 0) {
									rankingPlateList [i].SetFriendCharactorIcon ("card_s_" + _musicalRankingList [i].m_friend_card.ToString ());		
							} else if (rankinglistNum == _musicalRankingList.Count && _musicalRankingList [i].m_friend_card == 0) {
									rankingPlateList [i].SetFriendCharactorIcon (_imageList [0]);		
							}
								yield return new WaitForSeconds (0.1f);


								// Each row counts as done only after both of its waits, so an
								// interrupted row is redone when the coroutine resumes.
								loadDeckNum++;
						}
						yield return null;
				}


				public void OnClickBtnProfile (Object _object)
				{
						if (UICamera.hoveredObject != null && UICamera.hoveredObject.transform.parent) {
								// Example: a row named "RankingPlate3" gives index 2, which is
								// then looked up in whichever list is current.
								int value = System.Int32.Parse (_object.name.Replace ("RankingPlate", string.Empty)) - 1;
								
								PlayerData.Friend data = musicalRankingList [value].Friend;
								
								m_menuDisp.OpenProfileFriend (data);
						}
				}
		}
}
