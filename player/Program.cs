// The start: does the Unity player's part. It starts the game server stand-in on 127.0.0.1:80, keeps the scene
// list (scene name -> root classes), opens Boot (or --scene NAME), runs frames and reads typed commands:
// tap PATH, type PATH TEXT, touch X Y [FRAMES], swipe X1 Y1 X2 Y2 [PATH], frames N, show, quit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	// The player's scene list (gaps/scenes.txt): scene name, then what its unwritten scene file holds, as
	// EngineHost.RegisterScene reads it: "Path=Type;field=value" for an object with that component, "-Name" for
	// objects that start inactive. Every scene also holds the sound manager and the system dialog, which keep the
	// first and destroy the others (CheckInstance). "!Name": a name whose presence the code checks, which
	// GameObject.Find never makes as a placeholder.
	public static readonly string[][] Scenes = {
		new[] { "Boot", "Boot=Boot" },
		new[] { "Title", "TitleController=TitleController", "!TitleController", "TitleController/m_goMainTop=UIButton;onClick=@/TitleController.SetSkipMain",
			"TitleController/m_goMainNewuserTop=UIButton;onClick=@/TitleController.SetSkipMain",
			"TitleController/m_downloadDisp=DownloadDispMain;OnStartDownload=@/TitleController.EventOnStartDownload;OnFinishDownload=@/TitleController.EventOnFinishDownload" },
		new[] { "Menu", "UI Root (2D)/Camera/MenuController=MenuController", "-LoginBonusBase", "-TheaterLayoutMain", "-StampGenerator", "-TheaterBackstageMain" },
		new[] { "SelRhythm", "MenuCommonDisp=MenuCommonDisp", "UI Root (2D)/SelRhythmMusical=Rhythm.SelRhythmMusicalController",
			"UI Root (2D)/SelRhythmFriend=Rhythm.SelRhythmFriendContoroller", "UI Root (2D)/SelRhythmCasting=Rhythm.SelRhythmCastingController",
			"UI Root (2D)/SelMatchingInfo=Rhythm.SelMatchingInfoController", "SelMusicalManager/m_fadePanel=UIPanel;alpha=0",
			"SelMusicalManager/m_miniTutorialCtrl=MiniTutorialCtrl;isAutoDestruct=false", "-m_miniTutorialCtrl", "SelMusicalManager=Rhythm.SelMusicalManager" },
		new[] { "Rhythm", "UI Root/DialogPanelSimple", "UI Root/GameGui/TensionBonus/rhythm_tensionbonus_anim", "RhythmController=Rhythm.RhythmController",
			"Panels/PEx0=Rhythm.RhythmPanelController;PanelIndex=0", "Panels/PEx1=Rhythm.RhythmPanelController;PanelIndex=1", "Panels/PEx2=Rhythm.RhythmPanelController;PanelIndex=2",
			"Panels/PEx3=Rhythm.RhythmPanelController;PanelIndex=3", "Panels/PEx4=Rhythm.RhythmPanelController;PanelIndex=4", "Panels/PEx5=Rhythm.RhythmPanelController;PanelIndex=5",
			"Panels/PEx6=Rhythm.RhythmPanelController;PanelIndex=6", "Panels/PEx7=Rhythm.RhythmPanelController;PanelIndex=7",
			"UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala=AdxSoundPlay", "UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala/cala_eff=AdxSoundPlay",
			"UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala/cala_eff=AdxSoundPlay" },
		new[] { "RhythmTest", "RhythmTestController=Rhythm.RhythmTestController", "!Drop-down List",
			"RhythmTestController/PanelPopup0/PopupMenu=UIPopupList;items=[\"EASY\",\"NORMAL\",\"HARD\"];mSelectedItem=EASY", "RhythmTestController/PanelPopup1/PopupMenu=UIPopupList;items=[\"FULL\",\"A\",\"B\",\"C\"];mSelectedItem=FULL",
			"RhythmTestController/PanelPopup2/PopupMenu=UIPopupList;items=[\"00\"];mSelectedItem=00", "RhythmTestController/PanelPopup3/PopupMenu=UIPopupList;items=[\"1\"];mSelectedItem=1",
			"RhythmTestController/PanelPopup4/PopupMenu=UIPopupList;items=[\"1\",\"2\",\"3\"];mSelectedItem=1",
			"RhythmTestController/ComboList/Combo1/EditBase/Label=UILabel;text=50", "RhythmTestController/ComboList/Combo2/EditBase/Label=UILabel;text=100",
			"RhythmTestController/ComboList/Combo3/EditBase/Label=UILabel;text=150", "RhythmTestController/ComboList/Combo4/EditBase/Label=UILabel;text=200" },
		new[] { "EventAllTop", "EventAllTopController=EventAllTopController" },
		new[] { "EventAllRanking", "EventAllRankingController=EventAllRankingController", "-sceneMain" },
		new[] { "EventReward", "EventRewardController=EventRewardController" },
		new[] { "EventStoryView", "EventStoryViewController=EventStoryViewController", "EventStoryViewController/m_sceneBase=EventStoryView",
			"-m_sceneBase", "-RewardFrame" },
		EtcMenu(),
		new[] { "FriendTheatre", "FriendTheatreController=FriendTheatreController" },
		new[] { "OldGachaMain", "GachaMainController=GachaMainController",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel" },
		new[] { "GachaTest", "GachaTestController=GachaTestController" },
		new[] { "GachaDebug", "GachaDebugController=GachaDebugController" },
		new[] { "CardMain", "CardMainController=CardMainController", "CardMainPanel/DeckMainListBase=DeckMainListBase;DialogCtrl=/UI Root (2D)/CardDialog" },
		new[] { "StoryMain", "StoryMainController=StoryMainController", "-RewardFrame" },
		new[] { "MiniDramaTest", "MiniDramaTestController=MiniDramaTestController" },
		new[] { "Album", "AlbumController=AlbumController", "AlbumController/m_albumBase=AlbumBaseMain",
			"AlbumController/m_albumBase/ThumbnailBase=ThumbnailBaseMain", "-m_albumBase" },
		new[] { "Trophy", "TrophyController=TrophyController" },
		new[] { "GoodsShop", "GoodsShopController=GoodsShopController", "GoodsShopController/m_goodsBase/GoodsShopMainBase=GoodsShopMainBaseMain",
			"GoodsShopController/m_goodsBase/GoodsShopMainBase/RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel=ScrollViewLoopCtrl;cellWidth=546", "-ContainsBase",
			"-m_goodsBase", "-ChangeCheckDialog", "-ChangeDecideDialog",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel" },
		new[] { "ShopAllTop", "ShopAllTopController=ShopAllTopController", "-sceneMain", "-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"ShopAllTopController/sceneMain/MainPanel/JewelShopBtn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickOpenJewelShop",
			"ShopAllTopController/sceneMain/MainPanel/ItemShopBtn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickItemShop",
			"ShopAllTopController/sceneMain/MainPanel/GoodsShopBtn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickGoodsShop",
			"ShopAllTopController/sceneMain/MainPanel/HealApBtn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickHealAp",
			"ShopAllTopController/sceneMain/MainPanel/AppendCardBoxBtn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickAppendCardBox",
			"ShopAllTopController/sceneMain/MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn=UIButtonCustom;onClick=@/ShopAllTopController.OnClickReturn" },
		new[] { "PurchaseTest", "PurchaseTest=PurchaseTest" },
		new[] { "ItemShop", "ItemShopController=ItemShopController", "ItemShopController/m_itemBase/ItemShopMainBase=ItemShopMainBaseMain",
			"ItemShopController/m_itemBase/ItemShopMainBase/RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel=ScrollViewLoopCtrl;cellWidth=546", "-ContainsBase",
			"ItemShopController/m_itemBase/ItemShopMainBase/RimitedBase/BaseFrame/PagePositionFrame2/Page0=UISprite",
			"ItemShopController/m_itemBase/ItemShopMainBase/RimitedBase/BaseFrame/PagePositionFrame2/Page1=UISprite",
			"-m_itemBase", "-ChangeCheckDialog", "-ChangeDecideDialog", "-JewelBuyCheckDialog",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel" },
		new[] { "ItemSelect", "ItemSelectController=ItemSelectController", "ItemSelectController/m_sceneBase/ItemSelectMain=ItemSelectMain", "-m_sceneBase", "-m_useCheckDlgCtrl", "-m_resultDlgCtrl",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel" },
		new[] { "CharaProfile", "CharaProfileController=CharaProfileController",
			"CharaProfileController/m_sceneBase/CharaProfileMain=CharaProfileMainBaseMain", "-m_sceneBase", "-m_castView" },
		new[] { "RewardQuest", "RewardQuestController=RewardQuestController", "-m_sceneBase",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"RewardQuestController/m_sceneBase=RewardQuestBaseMain",
			"DetailDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickDetailPositive",
			"RewardDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickGetReward",
			"RewardDialogBase/DialogPanel/InfoDialogBase/CloseBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickClose",
			"NextRewardQuestDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickNextRewardQuestPositive" },
		new[] { "PresentBox", "PresentBoxSceneController=PresentBoxSceneController", "PresentBoxSceneController/sceneMain=PresentBoxMain",
			"PresentBoxSceneController/sceneMain/BgPanel=SystemTreeCtrlBase", "PresentBoxSceneController/sceneMain/MenuCommonDispPanel=SystemTreeCtrlBase",
			"PresentBoxSceneController/sceneMain/PresentBoxListPanel=PresentBoxListMain", "PresentBoxSceneController/sceneMain/CardNewbiePanel=SystemTreeCtrlBase",
			"PresentBoxSceneController/sceneMain/CardListPanel=PresentBoxCardList", "-sceneMain",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"PresentBoxSceneController/sceneMain/MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn=UIButtonCustom;onClick=@/PresentBoxSceneController.OnClickReturn" },
		new[] { "GiftMain", "GiftMainController=GiftMainController",
			"-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"GiftMainPanel/TouchMask=UIButton;onClick=@/GiftMainController.OnClickText", "-StoryScene", "-ResultFrame", "-ResultFrameS" },
		new[] { "BingoCardMain", "BingoCardMainController=BingoCardMainController" },
		new[] { "CastTree", "CastTreeController=CastTreeController", "CastTreeController/sceneMain/CastTreeBase=CastTreeBaseMain", "-sceneMain" },
		new[] { "TutorialNameEntry", "TutorialNameEntryController=TutorialNameEntryController", "TutorialNameEntryMain=TutorialNameEntryMain" },
		new[] { "TutorialCastSelectOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=SELECT", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain" },
		new[] { "TutorialCastGachaOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=GACHA", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain",
			"TutorialCastSelectBaseMain/GachaAnimeBase=GachaAnimeBase", "-GachaAnimeBase" },
		new[] { "TutorialCastDeckOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=DECK", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain" },
		new[] { "TutorialStory2", "TutorialStory2Controller=TutorialStory2Controller", "TutorialStory2Main=TutorialStory2Main" },
		new[] { "TutorialMenu", "TutorialMenuController=TutorialMenuController", "TutorialMenuBaseMain=TutorialMenuBaseMain" },
		new[] { "TutorialSkip", "TutorialSkip=TutorialSkip" },
		new[] { "SoundTest", "SoundTestController=SoundTestController" },
		new[] { "Sample", "SampleController=SampleController" },
		new[] { "NetworkTest", "NetworkTest=NetworkTest;deleteClientMaster=false" },
		new[] { "AssetbundleTest", "AssetbundleTest=AssetbundleTest" },
		new[] { "DevGUI", "DevGUI=DevGUI", "DevGUIAsset=DevGUIAsset", "DevGUIMusic=DevGUIMusic" },
		new[] { "AppLogGUI", "AppLogGUI=AppLogGUI" },
	};

	// What the prefabs of the game's own components hold that their code reaches by name (EngineHost.RegisterContent).
	public static readonly string[][] Content = {
		new[] { "DispTweenCtrl", "=TweenPosition", "=TweenPosition;tweenGroup=1" },
		new[] { "CommonDialogCtrl", "DialogPanel/InfoDialogBase/DecideBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/DecideBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/DecideBtn/Tween=TweenScale;enabled=false;onFinished=@Close",
			"DialogPanel/InfoDialogBase/CancelBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/CancelBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/CancelBtn/Tween=TweenScale;enabled=false;onFinished=@Close",
			"DialogPanel/InfoDialogBase/CloseBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/CloseBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/CloseBtn/Tween=TweenScale;enabled=false;onFinished=@Close" },
		new[] { "GachaAnimeController", "=;m_animePrefab=#3",
			"m_skipButton=UIButtonCustom;onClick=@RequestSkip" },
		new[] { "GachaShowResultAll", "=;RareTexture=#3" },
		new[] { "TabSwitchAction", "=TweenPosition", "=TweenPosition;tweenGroup=1" },
		new[] { "FadeCtrl2", "=TweenAlpha", "=TweenAlpha;tweenGroup=1" },
		TheaterSeats(),
		VisitorClips(),
		BackstageDoors(),
		new[] { "MenuFunctionBtnCtrl", "BtnHome=UISprite;spriteName=my_footer_home_off", "BtnDeck=UISprite;spriteName=my_footer_deck_off",
			"BtnStory=UISprite;spriteName=my_footer_story_off", "BtnMusic=UISprite;spriteName=my_footer_music_off", "BtnGacha=UISprite;spriteName=my_footer_gacha_off",
			"BtnMenu=UISprite;spriteName=my_footer_menu_off", "BtnBackstage=UISprite;spriteName=my_footer_backstage_off" },
		MenuDialogButtons(),
		new[] { "MenuCommonDisp", "Footer/FunctionFrame/BtnHome=UIButtonCustom;onClick=@SetChangeHome", "Footer/FunctionFrame/BtnDeck=UIButtonCustom;onClick=@SetChangeDeckMenu",
			"Footer/FunctionFrame/BtnStory=UIButtonCustom;onClick=@SetChangeStorySel", "Footer/FunctionFrame/BtnMusic=UIButtonCustom;onClick=@SetChangeMusicSel",
			"Footer/FunctionFrame/BtnGacha=UIButtonCustom;onClick=@SetChangeGacha", "Footer/FunctionFrame/BtnMenu=UIButtonCustom;onClick=@SetChangeEtcMenu",
			"Footer/FunctionFrame/BtnBackstage=UIButtonCustom;onClick=@SetChangeBackstage" },
		new[] { "ContainerSwitchCtrl", "=TweenParam;enabled=false" },
		new[] { "HelpMainController", "=;FrameObjectS=#1;FrameObjectL=#1", "Dialog=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale" },
		new[] { "DialogCtrl", "=;configDispBtn=[{},{},{},{},{},{},{},{},{},{},{},{}]", "=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale" },
		new[] { "StorySceneView", "FadeMask=TweenAlpha;enabled=false" },
		new[] { "DialogBuilder", "DialogBaseSpr=UISprite", "TitleBaseLabel=UILabel", "MessageBaseLabel=UILabel", "DecideBtnBase=UIButtonCustom",
			"CancelBtnBase=UIButtonCustom", "CloseBtnBase=UIButtonCustom", "BtnBase=UIButtonCustom", "DispItemBaseSpr=UISprite",
			"DispItemNameLabel=UILabel", "DispItemIconTex=UITexture",
			"=TweenScale;from=0,0,0;duration=0.1;enabled=false" },
		new[] { "PresentBoxListMain", "PresentTab=UIButton;onClick=@OnClickTab", "HistoryTab=UIButton;onClick=@OnClickTab", "ScrollListBuilderBase=ScrollListBuilder", "PresentBadgeSpr=UISprite",
			"PresentBadgeSpr/PresentBadgeLabel=UILabel", "NoItemInfoLabel=UILabel", "ScrollListBuilderBase/Cell/IconTex=UITexture", "ScrollListBuilderBase/Cell/TitleLabel=UILabel",
			"ScrollListBuilderBase/Cell/DetailLabel=UILabel", "ScrollListBuilderBase/Cell/ReceiveLabel=UILabel", "ScrollListBuilderBase/Cell/ReceiveBtn=UIButtonCustom",
			"AllReceiveBtn=UIButtonCustom;onClick=@OnClickAllReceive",
			"AllItemReceiveBtn=UIButtonCustom;onClick=@OnClickAllItemReceive" },
		new[] { "EventAllRankingBase", "DramaPtRankingPanel=DramaPtRankingMain", "ScorePtRankingPanel=ScorePtRankingMain", "CharaPtRankingPanel=CharaPtRankingMain",
			"FavoritePtRankingPanel=FavoritePtRankingMain", "VotePtRankingPanel=VotePtRankingMain" },
		new[] { "DramaPtRankingMain", "InfoLabel=UILabel", "_Label=UILabel", "ScrollListBuilder=ScrollListBuilder" },
		new[] { "VotePtRankingMain", "InfoLabel=UILabel", "_Label=UILabel", "SortModeBtn=UIButtonCustom", "FavoriteTabSwitch=TabSwitchAction", "ScoreTabSwitch=TabSwitchAction",
			"ScrollListBuilder/Cell/UserCell=UISprite", "ScrollListBuilder/Cell/FavoriteCell=UISprite", "ScrollListBuilder/Cell/FavoriteRankingSpr=UISprite",
			"ScrollListBuilder/Cell/FavoriteNameLabel=UILabel", "ScrollListBuilder/Cell/FavoriteCharaSpr=UISprite", "ScrollListBuilder/Cell/FavoriteDetailBtn=UIButtonCustom", "ScrollListBuilder=ScrollListBuilder" },
		new[] { "CharaPtRankingMain", "TitleLabel=UILabel", "CharaTex=UITexture", "InfoLabel=UILabel", "_Label=UILabel", "ScrollListBuilder=ScrollListBuilder" },
		new[] { "SortPanelController", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn0=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn1=UIButtonCustom",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn2=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn3=UIButtonCustom",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn4=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn5=UIButtonCustom",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn6=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn7=UIButtonCustom",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn8=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn9=UIButtonCustom",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn10=UIButtonCustom", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn11=UIButtonCustom" },
		new[] { "CardMain", "=;DeckMainListBase=/CardMainPanel/DeckMainListBase", "CardTableBase/HeaderFrame/SortPanel=SortPanelController",
			"MergMainTopBase=MergMainTopBase;LabelList=#6;ThumbList=#10;GaugeExpList=#2;LvUpNumber=#2" },
		CardListColumns(),
		new[] { "DeckMainListBase", "=;LeaderSkillLabel=#2", "PagePositionParent/0=UISprite", "PagePositionParent/1=UISprite", "PagePositionParent/2=UISprite",
			"PagePositionParent/3=UISprite", "PagePositionParent/4=UISprite", "PagePositionParent/5=UISprite", "PagePositionParent/6=UISprite" },
		new[] { "CardDeckFrame", "=;CastFramePrefab=#2" },
		new[] { "ResultBase", "=;GaugeExpList=#2" },
		new[] { "MergMainAnimBase", "=;particle=#2;animateMngr=#2" },
		new[] { "AwakeMainTopBase", "=;ResultLabelList=#4;BaseLabelList=#5;OtherLabelList=#5" },
		new[] { "CardDialogCtrl", "=;configDispBtn=[{},{},{},{},{},{},{},{},{},{}]" },
		new[] { "CardDetailDisp", "=;LabelList=#23" },
		// The gacha: the top's draw buttons, the shared dialog's buttons (Setting renames them to their index), the reveal's skip,
		// a new card's first-meeting skip and the result's buttons.
		new[] { "GachaMainTopBase",
			"BtnFreeDaily=UIButtonCustom;onClick=@PressFreeDailyGacha",
			"BtnFreeOnce=UIButtonCustom;onClick=@PressFreeOnceGacha",
			"BtnFreeTimes=UIButtonCustom;onClick=@PressFreeTimesGacha",
			"BtnGachaTicket=UIButtonCustom;onClick=@PressTicketGacha",
			"BtnGachaTicketTimes=UIButtonCustom;onClick=@PressTicketTimesGacha",
			"BtnGachaOnce=UIButtonCustom;onClick=@PressJewelOnceGacha",
			"BtnGachaTimes=UIButtonCustom;onClick=@PressJewelTimesGacha",
			"BtnGoodsShop=UIButtonCustom;onClick=@PressGoodsShop" },
		new[] { "SimpleDialogCtrl",
			"ContainerBtn/BtnOrg0=UIButtonCustom;onClick=@OnClickButton",
			"ContainerBtn/BtnOrg1=UIButtonCustom;onClick=@OnClickButton",
			"ContainerBtn/BtnOrg2=UIButtonCustom;onClick=@OnClickButton",
			"CloseBtn=UIButtonCustom;onClick=@OnClickCloseButton" },
		new[] { "CardNewbieScene",
			"SkipButton=UIButtonCustom;onClick=@OnClickSkipButton" },
		new[] { "GachaResultBase",
			"FrameFreeGacha/btnBuy=UIButtonCustom;onClick=@PressFreeGacha",
			"FrameTicketGacha/btnBuy=UIButtonCustom;onClick=@PressTicketGacha",
			"FrameJewelGacha/btnBuy=UIButtonCustom;onClick=@PressJewelGacha",
			"BtnGachaTop=UIButtonCustom;onClick=@PressToGachaTop",
			"BtnMerg=UIButtonCustom;onClick=@PressToMergScene",
			"BtnSell=UIButtonCustom;onClick=@PressToBuyScene" },
		// The shops: the item and goods rows' buttons (their click tween names the row), the jewel shop dialog's rows and its age
		// check, age confirm and result dialogs (each scales in from nothing; the shop dialog reads their close at scale zero).
		new[] { "ItemShopMainBaseMain",
			"ListBase/BaseFrame/ClipPanel/ItemFrameBase/BuyBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickChangeItem",
			"RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel/ContainsBase/AdFrameBase/DetailBtn=UIButtonCustom;onClick=@OnClickCardDetail" },
		new[] { "GoodsShopMainBaseMain",
			"ListBase/BaseFrame/ClipPanel/ItemFrameBase/ChangeBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickChangeItem",
			"RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel/ContainsBase/AdFrameBase/DetailBtn=UIButtonCustom;onClick=@OnClickCardDetail" },
		new[] { "JewelDialogCtrl",
			"ItemList/ScrollViewPanel/ItemFrameBase/BuyBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickBuy",
			"CancelBtn=UIButtonCustom;onClick=@OnClickBtnCancel",
			"CloseBtn=UIButtonCustom;onClick=@ResumeClose" },
		new[] { "ShopDialogCtrl",
			"AgeCheckDialog2Base=TweenScale;from=0,0,0;enabled=false;onFinished=@AgeCheckDialog2Base.OnFinishedScale,@OnFinishedAgeCheck",
			"AgeCheckDialog2Base=AgeCheckDialog2Ctrl",
			"AgeCheckInfoDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@AgeCheckInfoDialogBase.OnFinishedScale,@OnFinishedAgeCheckInfo",
			"AgeCheckInfoDialogBase=AgeCheckInfoDialogCtrl",
			"ShopInfoPanel/ShopInfoDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@ShopInfoPanel/ShopInfoDialogBase.OnFinishedScale",
			"ShopInfoPanel/ShopInfoDialogBase=ShopInfoPanelCtrl" },
		new[] { "AgeCheckDialog2Ctrl",
			"DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide",
			"CancelBtn=UIButtonCustom;onClick=@OnClickBtnCancel" },
		new[] { "AgeCheckInfoDialogCtrl",
			"DecideBtn=UIButtonCustom;onClick=@OnClickDecide",
			"CancelBtn=UIButtonCustom;onClick=@OnClickCancel" },
		new[] { "ShopInfoPanelCtrl",
			"DecideBtn=UIButtonCustom;onClick=@OnClickDecide",
			"CloseBtn=UIButtonCustom;onClick=@OnClickCancel" },
		// Home's present box button and the banners (a banner's name is its index), the system dialog's buttons (its close
		// callback reads the button's name), gifts, items and the reward quests' rows (their click tween names the row).
		new[] { "MenuHomeMain",
			"RightAnchor/BoxBtnBase/BtnPresent=UIButtonCustom;onClick=@/UI Root (2D)/Camera/MenuController.OnClickPresent" },
		new[] { "LoopBannerBaseCtrl",
			"BannerFrameBase=UIButton;onClick=@OnClickBanner" },
		new[] { "SystemDialogController",
			"=;m_DecideBtn=DecideBtn;m_Decide1Btn=Decide1Btn;m_Decide2Btn=Decide2Btn",
			"m_DialogCtrl/DialogPanel/InfoDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@m_DialogCtrl.OnFinishedTween",
			"m_DialogCtrl=SystemDialogBase;m_tweenScale=DialogPanel/InfoDialogBase",
			"DecideBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@m_DialogCtrl.Close",
			"Decide1Btn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@m_DialogCtrl.Close",
			"Decide2Btn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@m_DialogCtrl.Close" },
		new[] { "GiftMain",
			"SelectedBase/DecideBtn=UIButtonCustom;onClick=@PressChangeSubMode",
			"SortBtn=UIButtonCustom;onClick=@PressSortGiftItemToggle",
			"UnlockDialog/CloseBtn=UIButtonCustom;onClick=@PressCloseUnlockDialog" },
		new[] { "ItemSelectMain",
			"SelectBase/ItemListBase/ListPanel/ItemBase/Button=UIButton;onClick=@OnClickItemFrame",
			"SelectBase/EventItemListBase/ListPanel/ItemBase/Button=UIButton;onClick=@OnClickItemFrame",
			"SelectBase/GUIPanel/ItemTabSwitch=UIButton;onClick=@OnClickTab",
			"SelectBase/GUIPanel/EventTabSwitch=UIButton;onClick=@OnClickTab",
			"InfoBase/UseBtn=UIButtonCustom;onClick=@OnClickUse" },
		RewardQuestRows(),
		// A story's text area (a tap goes on) and a gift reaction's result windows (their close button).
		new[] { "StorySceneMain",
			"m_StorySceneView/TextAreaAnim=UIButton;onClick=@TapTextArea",
			"ResultFrame/CloseBtn=UIButtonCustom;onClick=@CloseResultWindow",
			"ResultFrameS/CloseBtn=UIButtonCustom;onClick=@CloseResultWindow" },
		new[] { "CharaProfileMainBaseMain", "CharaFrame/CharaTex=TweenPosition", "CharaFrame/CharaTex=TweenPosition;tweenGroup=1",
			"CharaFrame/NamePlate=TweenPosition", "CharaFrame/NamePlate=TweenPosition;tweenGroup=1" },
	};

	// The menu dialog's buttons (MenuDialogBaseCtrl keys them by name) and its close button.
	static string[] MenuDialogButtons()
	{
		var l = new List<string> { "MenuDialogBaseCtrl", "CloseBtn=UIButtonCustom;onClick=@OnClickBtnCancel" };
		foreach (string n in new[] { "Friend", "Profile", "Item", "Shop", "Record", "Album", "Trophy", "Invite", "Campaign", "Help", "Inquiry", "Option", "CastTree" })
			l.Add("MenuList/ScrollViewPanel/" + n + "Btn=UIButtonCustom;onClick=@OnClickBtn" + n);
		return l.ToArray();
	}

	// The reward quests' eight rows (RewardQuestBaseMain: QuestBase_N), each with its get and detail buttons (their click tween, on the
	// button's image, names the row).
	static string[] RewardQuestRows()
	{
		var l = new List<string> { "RewardQuestBaseMain" };
		for (int i = 0; i < 8; i++) {
			l.Add("RewardQuestMainBase/QuestBase_" + i + "/GetBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickGetBtn");
			l.Add("RewardQuestMainBase/QuestBase_" + i + "/DetailBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickDetailBtn");
		}
		return l.ToArray();
	}

	// The card list's footer labels (LABEL_LIST_ID) and first page: seven columns "0".."6" of two thumbnails each (CardListCtrl.UpdateThumbnail).
	static string[] CardListColumns()
	{
		var l = new List<string> { "CardListCtrl", "=;DeckChgLabelList=#15;AwakeChgBaseLabelList=#15;MergChgBaseLabelList=#15;MergChgTgtLabelList=#15;TableShowLabelList=#15;BuyMultipleLabelList=#15;GaugeExpList=#2;LvUpNumber=#2" };
		for (int i = 0; i < 7; i++) l.Add("CardListTable/Container/" + i + "=ThumbnailContainer;mCardThumbnail=#2");
		return l.ToArray();
	}

	// The etc. menu: options and friends. A scene without its own scene controller holds the stand-alone one, whose update system
	// runs the friend list's ScrollListBuilder; the list sits below its panel's origin, and its cell holds these named parts.
	static string[] EtcMenu()
	{
		var l = new List<string> { "EtcMenu", "MenuCommonDisp=MenuCommonDisp", "UI Root (2D)/EtcMenuMain=EtcMenuMainController",
			"UI Root (2D)/OptionMenuPanel=OptionMenuController;m_switchCtr=SpriteSwitchBase0/Switch,SpriteSwitchBase1/Switch,SpriteSwitchBase2/Switch,SpriteSwitchBase3/Switch,SpriteSwitchBase4/Switch",
			"UI Root (2D)/FriendMenuPanel=FriendMainController", "ScrollListBuilderStandAloneController=ScrollListBuilderStandAloneController",
			"ScrollListBuilderStandAloneController/guardMaskLayer/Mask=UITexture", "UI Root (2D)/FriendMenuPanel/InfoPanel/ScrollListBuilder/ScrollListBuilderBase=UnityEngine.Transform;localPosition=0,-40,0",
			"-OptionMenuPanel", "-FriendMenuPanel" };
		const string c = "UI Root (2D)/FriendMenuPanel/InfoPanel/ScrollListBuilder/ScrollListBuilderBase/Cell/";
		foreach (string n in new[] { "RankLabel", "TitleLabel", "DetailLabel", "RimitLabel", "LabelMainCharaLevel" }) l.Add(c + "InfoFrameMain/" + n + "=UILabel");
		foreach (string n in new[] { "SpriteNew", "SpriteMainCharaPanel" }) l.Add(c + "InfoFrameMain/" + n + "=UISprite");
		l.Add(c + "InfoFrameMain/SpriteMainCharaIcon=UITexture");
		l.Add(c + "InfoFrameMain/SpriteMainCharaIcon/LoadingIcon");
		l.Add(c + "InfoFrameMain=UISprite");
		l.Add(c + "InfoFrameSub=UISprite");
		l.Add(c + "SubPanel=UISprite");
		foreach (string n in new[] { "Left", "Right", "Sub" }) {
			string b = n == "Sub" ? "SubButton" : n + "Btn";
			l.Add(c + b + "=UIButtonCustom");
			l.Add(c + b + "/" + n + "ButtonImage=UISprite");
			l.Add(c + b + "/" + n + "ButtonLabel=UILabel");
		}
		return l.ToArray();
	}

	// TheaterMain's three rows of ten seats, chair_N/Visitor_N numbered on across the rows (TheaterMain.VisitarLine), and its
	// twelve interior places Avator/Avator_N (LayoutMain.Setting).
	static string[] TheaterSeats()
	{
		var l = new List<string> { "TheaterMain", "=;visitorLines=#3" };
		for (int i = 0; i < 30; i++) l.Add("visitorLines" + i / 10 + "/chair_" + i + "/Visitor_" + i + "=VisitorMain");
		for (int i = 0; i < 12; i++) l.Add("Avator/Avator_" + i + "=UITexture");
		return l.ToArray();
	}

	// The backstage's three doors (BackstageMain: Door_N/Background plays "Open" and "Close"), one frame each.
	static string[] BackstageDoors()
	{
		var l = new List<string> { "BackstageMain" };
		for (int i = 0; i < 3; i++)
			l.Add("Door_" + i + "=UIButton;onClick=@OnClickDoor");
		for (int i = 0; i < 3; i++)
			l.Add("Door_" + i + "/Background=NGUISpriteAnimation;animSet=[{\"name\":\"Open\",\"animParam\":[{\"spriteName\":\"theatre_door_open\"}]},{\"name\":\"Close\",\"animParam\":[{\"spriteName\":\"theatre_door_close\"}]}]");
		return l.ToArray();
	}

	// A visitor's sprite clips (VisitorMain.PlayAnimation: type_direction_action or type_spin), one frame each.
	static string[] VisitorClips()
	{
		var l = new List<string>();
		foreach (string t in new[] { "a", "b", "c" })
			foreach (string n in new[] { "angle_idle", "angle_turn", "angle_smile", "angle_get", "back_idle", "back_turn", "back_smile", "back_get", "spin" })
				l.Add("{\"name\":\"" + t + "_" + n + "\",\"animParam\":[{\"spriteName\":\"" + t + "_" + n + "\"}]}");
		return new[] { "VisitorMain", "=NGUISpriteAnimation;animSet=[" + string.Join(",", l) + "]" };
	}

	public const int Port = 80;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static bool serverStarted;

	public static int Main(string[] args)
	{
		string scene = "Boot";
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--scene") scene = args[i + 1];
		}
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-player");
		Setup(dataPath, Path.Combine(dataPath, "server-record.json"));
		Open("Boot");
		if (scene != "Boot") {
			// Another scene opens once Boot has logged in and the Title has synced the masters and waits for its tap.
			for (int i = 0; i < 3000 && !TitleReady(); i++) Frames(1);
			Open(scene);
		}
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				switch (words[0]) {
				case "tap": Console.WriteLine(Tap(line.Trim().Substring(4).Trim())); break;
				case "type": Console.WriteLine(Type(words[1], words.Length > 2 ? words[2] : "")); break;
				case "touch": {
					string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Touch(new Vector2(float.Parse(a[1]), float.Parse(a[2])), a.Length > 3 ? int.Parse(a[3]) : 1);
					break;
				}
				case "swipe": {
					string[] a = line.Trim().Split(' ', 6, StringSplitOptions.RemoveEmptyEntries);
					Console.WriteLine(Swipe(new Vector2(float.Parse(a[1]), float.Parse(a[2])), new Vector2(float.Parse(a[3]), float.Parse(a[4])), a.Length > 5 ? a[5] : null));
					break;
				}
				case "frames": Frames(int.Parse(words[1])); break;
				case "show": Console.Write(Show()); break;
				case "gui": EngineHost.PressGUI(line.Trim().Substring(4).Trim()); Frames(2); break;
				case "guitype": EngineHost.TypeGUI(words[1], words.Length > 2 ? words[2] : ""); Frames(2); break;
				case "quit": Application.Quit(); GameServer.Server.Stop(); return 0;
				default: Console.WriteLine("commands: tap PATH | type PATH TEXT | touch X Y [FRAMES] | swipe X1 Y1 X2 Y2 [PATH] | gui TEXT | guitype CURRENT TEXT | frames N | show | quit"); break;
				}
			} catch (Exception e) {
				Console.WriteLine(e);
			}
		}
		Application.Quit();
		GameServer.Server.Stop();
		return 0;
	}

	// The server stand-in (its record kept in serverFile, if given), the scene list and where PlayerPrefs live.
	public static void Setup(string dataPath, string serverFile = null)
	{
		if (!serverStarted) {
			GameServer.Server.Start(Port, serverFile);
			EngineHost.SceneLoaded += OnSceneLoaded;
			serverStarted = true;
		}
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
		Boot.intra_ip_addr = Boot.test_ip_addr; // the developer scenes' intranet host (RhythmTestController) is this machine, as Boot's Local is
		_ = typeof(Boot).Assembly; // the scene list names the game's classes: load its assembly first
		foreach (string[] s in Scenes) {
			var roots = new List<string> { "AdxSoundManager=AdxSoundManager", "SystemDialogController=SystemDialogController" };
			for (int i = 1; i < s.Length; i++) roots.Add(s[i]);
			EngineHost.RegisterScene(s[0], roots.ToArray());
		}
		foreach (string[] c in Content) {
			EngineHost.RegisterContent(c[0], c[1..]);
		}
	}

	static bool TitleReady()
	{
		TitleController title = UnityEngine.Object.FindObjectOfType<TitleController>();
		return title != null && title.m_goMainBtns.activeSelf && Singleton<UserStatus>.GetInstance().playerBasic != null
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting();
	}

	// Opens a scene as its root.
	public static void Open(string scene)
	{
		EngineHost.LoadScene(scene);
	}

	// What each loaded scene's file would carry: the sound manager's CRIWARE object holds its four sources (one-shot,
	// loop, BGM, voice), and Boot points at this machine.
	static void OnSceneLoaded(string scene)
	{
		Transform cri = AdxSoundManager.GetInstance().transform.Find("CRIWARE");
		if (cri.GetComponents<CriAtomSource>().Length == 0) {
			for (int i = 0; i < 4; i++) cri.gameObject.AddComponent<CriAtomSource>();
		}
		Boot boot = UnityEngine.Object.FindObjectOfType<Boot>();
		if (boot != null) boot.IPAddrType = Boot.IPADDR.Local;
	}

	// Runs frames; game time runs at most four times ahead of real time, so the code's own timeouts hold.
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			double ahead = Time.time / 4.0 - clock.Elapsed.TotalSeconds;
			if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
			EngineHost.Frame();
		}
	}

	// A click on the object at PATH, as NGUI's UICamera sends it.
	public static string Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || !go.activeInHierarchy) return "no active object at " + path;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return "tapped " + path;
	}

	// A message of NGUI's UICamera to the object under the touch.
	static void Notify(GameObject go, string message, object arg)
	{
		UICamera.currentTouchID = -1;
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = go, pressed = go, dragged = go };
		UICamera.hoveredObject = go;
		UICamera.Notify(go, message, arg);
		UICamera.currentTouch = null;
	}

	// A touch on the screen at a point, held for a number of frames (the game reads it from Input), then those frames run.
	public static void Touch(Vector2 at, int frames)
	{
		var stroke = new Vector2[Math.Max(1, frames)];
		Array.Fill(stroke, at);
		EngineHost.TouchScreen(stroke);
		Frames(stroke.Length + 1);
	}

	// A swipe over the screen from one point to another in ten frames; with PATH, also NGUI's press, drags and release on the object there.
	public static string Swipe(Vector2 from, Vector2 to, string path)
	{
		GameObject go = path == null ? null : GameObject.Find(path);
		if (path != null && (go == null || !go.activeInHierarchy)) return "no active object at " + path;
		var stroke = new Vector2[10];
		for (int i = 0; i < stroke.Length; i++) stroke[i] = Vector2.Lerp(from, to, i / 9f);
		EngineHost.TouchScreen(stroke);
		Frames(1);
		if (go != null) { Notify(go, "OnPress", true); Notify(go, "OnDragStart", null); }
		for (int i = 1; i < stroke.Length; i++) {
			Frames(1);
			if (go != null) Notify(go, "OnDrag", stroke[i] - stroke[i - 1]);
		}
		if (go != null) { Notify(go, "OnDragEnd", null); Notify(go, "OnPress", false); }
		Frames(1);
		return "swiped" + (go != null ? " " + path : "");
	}

	// A UIInput's value, then submit.
	public static string Type(string path, string text)
	{
		GameObject go = GameObject.Find(path);
		UIInput[] inputs = go != null ? go.GetComponents<UIInput>() : new UIInput[0];
		if (inputs.Length == 0) return "no input at " + path;
		UIInput input = inputs[0];
		input.value = text;
		input.Submit();
		return "typed into " + path;
	}

	// The active objects, with their labels' text and sprite names; "[tap]" marks those a tap reaches (a component takes OnClick).
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (GameObject root in EngineHost.Roots) Show(root.transform, root.name, sb);
		if (EngineHost.GUITexts.Count > 0) sb.Append("gui: ").AppendLine(string.Join(" | ", EngineHost.GUITexts));
		return sb.ToString();
	}

	static void Show(Transform t, string path, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero) return;	// (a dialog scaled to nothing is closed)
		sb.Append(path);
		if (EngineHost.Receiver(t.gameObject, "OnClick") != null) sb.Append("  [tap]");
		foreach (UILabel label in t.GetComponents<UILabel>()) sb.Append("  label: \"").Append(label.text).Append('"');
		foreach (UISprite sprite in t.GetComponents<UISprite>()) sb.Append("  sprite: ").Append(sprite.spriteName);
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			Show(c, path + "/" + c.name, sb);
		}
	}
}
