/*
 * Gathers references to the widgets of a song-selection screen so other code can drive them
 * through public fields. The constructor takes the root Transform and finds each object by a fixed
 * slash-separated child path with Transform.FindChild. It stores either the GameObject or a
 * component fetched with GetComponent. Some lookups start from a reference resolved earlier in the
 * constructor rather than from the root, so the order of assignments matters. After the lookups it
 * reads two helper components and snapshots the starting local positions of the ten sub-bar
 * containers, five bottom and five top.
 */
using UnityEngine;

namespace Rhythm
{
    /// <summary>
    /// シーン固有の固有クラス
    /// </summary>
    class SelRhythmMusical
    {
        //Transform
        public Transform	m_ActiveBgContainer;		//バックグランド画像の親(ドラッグ時の端っこ見てる側のオブジェクト)
        /// <summary>
        /// Both background parents sit side by side under ContainerScrollView as _Container and
        /// _SubContainer. The active one is read again as m_ContainerBgGroup and is where the
        /// constructor looks up m_UICenterOnChild, so renaming or moving _Container affects all
        /// three references.
        /// </summary>
        public Transform	m_InactiveBgContainer;		//バックグランド画像の親(ドラッグ時の端っこ見てない側のオブジェクト)

        //アトラス
        public UISprite		m_SpriteAwBase;						//爆発アトラス

        //ウィジェット
        public UIWidget		m_ContainerSelector;				//セレクタコンテナ
        /// <summary>
        /// The constructor later fetches m_SpringPanel from this same scroll view object, so both
        /// references follow the ContainerSelector/ContainerScrollView path.
        /// </summary>
        public UIScrollView m_ContainerScrollView;				//スクロールビュー
        public UIWidget		m_ContainerBgGroup;					//BGまとめ
        /// <summary>
        /// m_ContainerBg, m_TextureJacket and m_LoadingIcon are parallel arrays of length
        /// MAX_DISP_DATA. Slot i holds ContainerBg{i} under _Container, its TextureJacket child and
        /// that texture's LoadingIcon child, so for i = 2 the chain is
        /// ContainerBg2/TextureJacket/LoadingIcon.
        /// </summary>
        public UIWidget[]   m_ContainerBg = new UIWidget[SelRhythmMusicalController.MAX_DISP_DATA];	//BG
        public UITexture[]  m_TextureJacket = new UITexture[SelRhythmMusicalController.MAX_DISP_DATA];	//ジャケット
        public GameObject[] m_LoadingIcon = new GameObject[SelRhythmMusicalController.MAX_DISP_DATA];	//ジャケット読み込み中アイコン
        public UIWidget		m_ContainerMenuBar;					//メニューバーコンテナ
        public UIWidget		m_ContainerBottomBar;				//下部メニューバーコンテナ
        /// <summary>
        /// The bottom and top sub-bar arrays each have five slots taken from ContainerB0..B4 and
        /// ContainerT0..T4. The title label and option sprite arrays use the same index, so index 3
        /// of each refers to children of ContainerB3 or ContainerT3.
        /// </summary>
        public UIWidget[]   m_ContainerB = new UIWidget[5];		//サブバーコンテナ(下)
        public UIWidget[]   m_ContainerT = new UIWidget[5];		//サブバーコンテナ(上)
        public TweenAlpha[] m_ContainerBTween = new TweenAlpha[5];	//サブバーコンテナ(下)のちゃんとしたトゥイーン
        public UISprite		m_SpriteDirricultyPanel;//難易度パネル
        public UITexture    m_TextureJacketDummy;	//ジャケット(進行方向と逆にあるダミー表示用)
        public UILabel		m_LabelDifficultyRank;	//難易度表示文字
        public UILabel		m_LabelCurrentTitle;	//タイトル文字
        public UILabel		m_LabelCurrentSubTitle;	//サブタイトル文字
        /// <summary>
        /// Twelve level icons are filled from children named SpriteLevelIcon00 through
        /// SpriteLevelIcon11, with two-digit suffixes, under the difficulty-rank label's
        /// _ContainerLevelIcon. Index 10 maps to SpriteLevelIcon10.
        /// </summary>
        public UISprite[] m_SpriteLevelIcon = new UISprite[12];	//レベル

        public UILabel[]   m_LabelSubBarTitleB = new UILabel[5];	//サブバーのタイトルラベル(下)
        public UISprite[]  m_SpriteSubBarOptionB = new UISprite[5];//サブバーの下に出るオプション画像(下)
        public UILabel[]    m_LabelSubBarTitleT = new UILabel[5];	//サブバーのタイトルラベル(上)
        public UISprite[]   m_SpriteSubBarOptionT = new UISprite[5];//サブバーの下に出るオプション画像(上)

        public UIWidget		m_SpriteComingSoon;		//コミングスーン文字
        /// <summary>
        /// These four panels, m_LabelAP, m_SpriteRank and the first dimension of m_SpritePartOption
        /// all share one index, each taken from SpritePartPanel0..3.
        /// </summary>
        public UIWidget[]   m_SpritePartPanel = new UIWidget[4];//評価パネル４つ
        
        public UIButtonCustom m_ButtonDownLoad;	//ダウンロード用ボタン
        public UIButtonCustom m_ButtonEventPlay;	//イベントプレイ用ボタン
        public UILabel		m_LabelEventPlayTicket;	//プレイ用チケットの消費数表示
        /// <summary>
        /// Index 0 is the icon next to the per-play ticket count label and index 1 the icon next to
        /// the held-ticket label. Each is found as a child named Texture under its label's parent.
        /// </summary>
        public UITexture[]  m_TextureEventTicketIcon= new UITexture[2];	//チケットアイコン
        public UILabel		m_LabelEventHaveTicket;	//プレイ用所持チケットの表示
        public UILabel[]    m_LabelAP = new UILabel[4];//AP表示
        /// <summary>
        /// The first index selects the panel (0 to 3) and the second the option slot (0 to 2), so
        /// [2, 1] comes from SpritePartPanel2/SpritePartPanel/SpritePartOption1.
        /// </summary>
        public UISprite[,]  m_SpritePartOption = new UISprite[4,3];//選択肢表示
        public UISprite[]   m_SpriteRank = new UISprite[4];//ランク画像
        public UISprite		m_SpriteAttribute;	//属性表示
        public UIWidget		m_ContainerTopBar;		//上部メニューバーコンテナ
        public UILabel		m_LabelPlayNum;			//プレイ回数

        public UILabel		m_LabelMode;			//モード日本語名
        public UISprite		m_SpriteModeNew;		//NEWスプライト
		public UISprite     m_SpriteModeEvent;		//イベントスプライト
        public GameObject	m_ButtonCursorU;		//カーソルボタン(上)
        public GameObject	m_ButtonCursorD;		//カーソルボタン(下)
        public GameObject	m_ButtonMode;			//モードボタン
        public UILabel  	m_LabelTimeLimit;		//残り時間

        /// <summary>
        /// ContainerEvent is the parent of m_PtBoostTime, m_TicketBoostTime and m_EventPtUp in the
        /// scene, so deactivating it in Unity also hides those three.
        /// </summary>
        public GameObject	m_ContainerEvent;		//ダウンロード用のイベント中オブジェクト
        public GameObject	m_PtBoostTime;			//ダウンロード用のPtブースト中オブジェクト
        public GameObject	m_TicketBoostTime;		//ダウンロード用のチケットブースト中オブジェクト
        public UILabel		m_PtBoostTimeLabel;		//ダウンロード用のPtブースト中テキスト
        public UILabel		m_TicketBoostTimeLabel;	//ダウンロード用のチケットブースト中テキスト
        public GameObject	m_EventPtUp;			//ダウンロード用のイベントPtアイコン

        public GameObject	m_ButtonDifficulty;		//難易度ボタン
        /// <summary>
        /// Indexes 0 to 3 are looked up from ColorSpriteEasy, ColorSpriteNormal, ColorSpriteHard
        /// and ColorSpriteExpert, in that order, under the difficulty button's Background.
        /// </summary>
        public GameObject[]	m_ButtonDifficultyColor = new GameObject[4];	//難易度のカラー用

        public GameObject	m_IconSwipe;			//　スワイプ表示オブジェクト
        public UISprite		m_ButtonRewardSprite;	//報酬ボタンの背景
        public UIWidget		m_ContainerEffect;		//難易度変更用エフェクト
        /// <summary>
        /// Filled at the end of the constructor from each sub-bar's localPosition. Vector3 is a
        /// struct, so these are copies: they keep the starting positions even after the containers
        /// are moved, and can be used to put them back.
        /// </summary>
        public Vector3[]    m_ContainerBPos = new Vector3[5];//サブバーの元座標を記録しておくもの(下)
        public Vector3[]    m_ContainerTPos = new Vector3[5];//サブバーの元座標を記録しておくもの(上)

        // 汎用
        public int         m_ContainerTBottomIndex;		//下画面のサブバーボタン表示ディスプレイ数
        /// <summary>
        /// Both counters are set to zero explicitly near the end of the constructor.
        /// </summary>
        public int         m_ContainerBTopIndex;		//上画面のサブバーボタン表示ディスプレイ数
        public GameObject	m_GuardMask;			//ガードマスク
        public GameObject	m_GuardMaskSub;			//ガードマスク

        /// <summary>
        /// Fetched with GetComponent on the scroll view at the end of the constructor. Unity
        /// returns null when the object has no such component at that moment, so code that reads
        /// this field cannot assume it is set.
        /// </summary>
        public SpringPanel  m_SpringPanel;          //スクロールの制限機能追加のためのオブジェクト
        public UICenterOnChild m_UICenterOnChild;   //ジャケットの中央に合わせるためのオブジェクト

        public GameObject m_panelTicket;			// パネル
        public GameObject m_EventBanner;			// イベントバナー

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tr">自身のTransform</param>
        //コンストラクタ
        public SelRhythmMusical(Transform tr)
        {
            //TransformInfo
            m_ActiveBgContainer	= tr.FindChild("ContainerSelector/ContainerScrollView/_Container");
            // Every lookup uses Transform.FindChild, which returns null when the path does not
            // match the hierarchy. The chained GetComponent or gameObject access then throws, so a
            // renamed or moved child in the scene makes construction fail at that assignment.
            // Paths are relative to tr.
            m_InactiveBgContainer = tr.FindChild("ContainerSelector/ContainerScrollView/_SubContainer");

            //UIWidget
            m_LabelEventPlayTicket = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay3/SpritePartPanel/Sprite/LabelNum").GetComponent<UILabel>();
            m_LabelEventHaveTicket = tr.FindChild("PanelEventTicket/Sprite/LabelNum").GetComponent<UILabel>();
            // parent is the label's parent widget. The icon is that parent's child named Texture,
            // so it sits beside LabelNum rather than under it.
            m_TextureEventTicketIcon[0] = m_LabelEventPlayTicket.parent.transform.FindChild("Texture").GetComponent<UITexture>();
            m_TextureEventTicketIcon[1] = m_LabelEventHaveTicket.parent.transform.FindChild("Texture").GetComponent<UITexture>();
            m_ContainerSelector	= tr.FindChild("ContainerSelector").GetComponent<UIWidget>();
            m_ContainerScrollView = tr.FindChild("ContainerSelector/ContainerScrollView").GetComponent<UIScrollView>();
            // This is the same _Container object as m_ActiveBgContainer, taken here as its
            // UIWidget component.
            m_ContainerBgGroup = tr.FindChild("ContainerSelector/ContainerScrollView/_Container").GetComponent<UIWidget>();
            // One pass runs per display slot. Within a pass, the jacket is found under the
            // background just assigned and the loading icon under that jacket, so the three
            // assignments must stay in this order.
            for (int i = 0; i < SelRhythmMusicalController.MAX_DISP_DATA; ++i)
            {
                // i.ToString() appends the slot number without padding, so slot 0 reads
                // ContainerBg0 and slot 1 reads ContainerBg1.
                m_ContainerBg[i] = tr.FindChild("ContainerSelector/ContainerScrollView/_Container/ContainerBg" + i.ToString()).GetComponent<UIWidget>();
                m_TextureJacket[i] = m_ContainerBg[i].transform.FindChild("TextureJacket").GetComponent<UITexture>();
				m_LoadingIcon[i] = m_TextureJacket[i].transform.FindChild ("LoadingIcon").gameObject;
			}
            // The dummy jacket lives under ContainerSelector outside the scroll view, so it is not
            // one of the per-slot jacket textures.
            m_TextureJacketDummy = tr.FindChild("ContainerSelector/TextureJacketDummy/TextureJacket").GetComponent<UITexture>();
            m_ContainerMenuBar = tr.FindChild("ContainerSelector/ContainerMenuBar").GetComponent<UIWidget>();
            m_ContainerBottomBar = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar").GetComponent<UIWidget>();
            // The five bottom containers are assigned before their labels and sprites. Those
            // labels and sprites are still looked up by full path from tr and do not depend on
            // these references.
            m_ContainerB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0").GetComponent<UIWidget>();
            m_ContainerB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1").GetComponent<UIWidget>();
            m_ContainerB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2").GetComponent<UIWidget>();
            m_ContainerB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3").GetComponent<UIWidget>();
            m_ContainerB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4").GetComponent<UIWidget>();
            m_LabelSubBarTitleB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4/LabelSubBarTitleB").GetComponent<UILabel>();
            m_SpriteSubBarOptionB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4/SpriteSubBarOptionB").GetComponent<UISprite>();

            // The difficulty-rank label must come first, because the twelve level icons that
            // follow are searched below its transform rather than from tr.
            m_LabelDifficultyRank = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelDifficultyRank").GetComponent<UILabel>();
            m_SpriteLevelIcon[0]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon00").GetComponent<UISprite>();
            m_SpriteLevelIcon[1]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon01").GetComponent<UISprite>();
            m_SpriteLevelIcon[2]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon02").GetComponent<UISprite>();
            m_SpriteLevelIcon[3]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon03").GetComponent<UISprite>();
            m_SpriteLevelIcon[4]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon04").GetComponent<UISprite>();
            m_SpriteLevelIcon[5]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon05").GetComponent<UISprite>();
            m_SpriteLevelIcon[6]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon06").GetComponent<UISprite>();
            m_SpriteLevelIcon[7]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon07").GetComponent<UISprite>();
            m_SpriteLevelIcon[8]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon08").GetComponent<UISprite>();
            m_SpriteLevelIcon[9]  = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon09").GetComponent<UISprite>();
            m_SpriteLevelIcon[10] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon10").GetComponent<UISprite>();
            m_SpriteLevelIcon[11] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon11").GetComponent<UISprite>();

            // Most current-song elements share the prefix
            // ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub,
            // so moving ContainerMenuSub in the scene breaks all of those lookups at once.
            m_SpriteDirricultyPanel = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteDirricultyPanelMain").GetComponent<UISprite>();
            m_LabelCurrentTitle	= tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelCurrentTitle").GetComponent<UILabel>();
            // The subtitle is a child of the title label's object, so moving or deactivating the
            // title object carries the subtitle with it.
            m_LabelCurrentSubTitle = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelCurrentTitle/LabelCurrentTitleSub").GetComponent<UILabel>();
            m_SpritePartPanel[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0").GetComponent<UIWidget>();
            m_SpritePartPanel[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1").GetComponent<UIWidget>();
            m_SpritePartPanel[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2").GetComponent<UIWidget>();
            m_SpritePartPanel[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3").GetComponent<UIWidget>();
            m_SpriteComingSoon = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelComingSoon").GetComponent<UIWidget>();
            m_ButtonDownLoad = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonDownLoad").GetComponent<UIButtonCustom>();
            // The event-play button is ButtonEventPlay3, the same object whose subtree holds
            // m_LabelEventPlayTicket.
            m_ButtonEventPlay = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay3").GetComponent<UIButtonCustom>();
            m_LabelAP[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            // Filled option by option: SpritePartOption0 for all four panels first, then Option1,
            // then Option2. Each element's panel number in the path matches its first index and
            // the option number its second.
            m_SpritePartOption[0, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[1, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[2, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[3, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[0, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[1, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[2, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[3, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[0, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[1, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[2, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[3, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();

            // There is one rank sprite per panel, taken from the same inner SpritePartPanel child
            // that holds that panel's AP label and option sprites.
            m_SpriteRank[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteAttribute = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteAttribute").GetComponent<UISprite>();

            // The top bar mirrors the bottom bar: five ContainerT children, each with a
            // LabelSubBarTitleT and a SpriteSubBarOptionT.
            m_ContainerTopBar = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar").GetComponent<UIWidget>();
            m_ContainerT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0").GetComponent<UIWidget>();
            m_ContainerT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1").GetComponent<UIWidget>();
            m_ContainerT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2").GetComponent<UIWidget>();
            m_ContainerT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3").GetComponent<UIWidget>();
            m_ContainerT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4").GetComponent<UIWidget>();
            m_LabelSubBarTitleT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4/LabelSubBarTitleT").GetComponent<UILabel>();
            m_SpriteSubBarOptionT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4/SpriteSubBarOptionT").GetComponent<UISprite>();

            m_LabelPlayNum = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelPlayNum").GetComponent<UILabel>();

            // The mode label sits under ButtonMode at the root, outside ContainerSelector. The NEW
            // and event sprites are children of the label object itself.
            m_LabelMode = tr.FindChild("ButtonMode/ButtonImage/LabelMode").GetComponent<UILabel>();
            m_SpriteModeNew = tr.FindChild("ButtonMode/ButtonImage/LabelMode/SpriteNew").GetComponent<UISprite>();
			m_SpriteModeEvent = tr.FindChild ("ButtonMode/ButtonImage/LabelMode/SpriteEventRhythm").GetComponent<UISprite> ();
            // The cursor buttons and the mode button are kept as GameObjects rather than
            // components.
            m_ButtonCursorU = tr.FindChild("ContainerSelector/ContainerCursor/ContainerCursorU").gameObject;
            m_ButtonCursorD = tr.FindChild("ContainerSelector/ContainerCursor/ContainerCursorD").gameObject;
            m_LabelTimeLimit = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteTimeLimit/Label").GetComponent<UILabel>();
            m_ButtonMode = tr.FindChild("ButtonMode").gameObject;
            m_ContainerEvent = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent").gameObject;
            // Both boost objects are children of ContainerEvent, and each time label is found
            // under its own object through Label/LabelTime. For that reason m_PtBoostTime and
            // m_TicketBoostTime must be assigned before their labels.
            m_PtBoostTime = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/PtBoostTime").gameObject;
            m_PtBoostTimeLabel = m_PtBoostTime.transform.FindChild("Label/LabelTime").GetComponent<UILabel>();
            m_TicketBoostTime = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/TicketBoostTime").gameObject;
            m_TicketBoostTimeLabel = m_TicketBoostTime.transform.FindChild("Label/LabelTime").GetComponent<UILabel>();
            m_EventPtUp = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/EventptUp").gameObject;

            // The difficulty button lies directly under SpriteDirricultyPanel rather than under
            // ContainerMenuSub. Its color sprites and the effect container are looked up below it.
            m_ButtonDifficulty = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty").gameObject;
            m_ButtonDifficultyColor[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/Background/ColorSpriteEasy").gameObject;
            m_ButtonDifficultyColor[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/Background/ColorSpriteNormal").gameObject;
            m_ButtonDifficultyColor[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/Background/ColorSpriteHard").gameObject;
            m_ButtonDifficultyColor[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/Background/ColorSpriteExpert").gameObject;

            m_IconSwipe = tr.FindChild("IconSwipe").gameObject;
            m_ContainerEffect = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/ContainerEffect").GetComponent<UIWidget>();
            // The two guard masks, like the swipe icon, are direct children of tr and are kept as
            // GameObjects.
            m_GuardMask	= tr.FindChild("GuardMask").gameObject;
            m_GuardMaskSub	= tr.FindChild("GuardMaskSub").gameObject;

            // PanelEventTicket is the same object whose Sprite/LabelNum child was already stored
            // as m_LabelEventHaveTicket.
            m_panelTicket = tr.FindChild("PanelEventTicket").gameObject;
            // The reward sprite is the Background child of ButtonReward_5 inside ContainerMenuSub.
            m_ButtonRewardSprite = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonReward_5/Background").GetComponent<UISprite>();
            m_EventBanner = tr.FindChild("EventBannerFrame/EventBanner").gameObject;

            //オプション等値の初期化
            m_ContainerBTopIndex = 0;
            m_ContainerTBottomIndex = 0;
            // Both helper components are read only after the objects they live on have been
            // resolved above. GetComponent returns null if the component is absent when the
            // constructor runs.
            m_UICenterOnChild = this.m_ActiveBgContainer.transform.GetComponent<UICenterOnChild>();
            m_SpringPanel = this.m_ContainerScrollView.transform.GetComponent<SpringPanel>();
			// The loop runs over m_ContainerB.Length, which is five, and uses the same i for
			// m_ContainerT and both position arrays, so all four arrays must keep that length.
			// Every sub-bar must already be assigned, or the transform access throws.
			for (int i = 0; i < this.m_ContainerB.Length; ++i)
            {
                // The snapshots are taken after every lookup, so they record the layout positions
                // the scene had when this object was built.
                this.m_ContainerBPos[i] = this.m_ContainerB[i].transform.localPosition;
                this.m_ContainerTPos[i] = this.m_ContainerT[i].transform.localPosition;
            }

		}
	}
}
