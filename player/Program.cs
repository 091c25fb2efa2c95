// The start: does the Unity player's part. It starts the game server stand-in on 127.0.0.1:80, keeps the scene
// list (scene name -> root classes), opens Boot (or --scene NAME), runs frames and reads typed commands:
// tap PATH, type PATH TEXT, touch X Y [FRAMES], swipe X1 Y1 X2 Y2 [PATH [ONTO]], frames N, show, quit (PATH #N: the Nth object show lists there).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
		Title(),
		new[] { "Menu", "UI Root (2D)/Camera/MenuController=MenuController", "-LoginBonusBase", "-TheaterLayoutMain", "-StampGenerator", "-TheaterBackstageMain",
			"UI Root (2D)/Camera/MenuController/m_menuPanel/MiniTutorial=MiniTutorialCtrl;isAutoDestruct=false;isOnEnableSetting=false",
			"-MiniTutorial", "-DialogBase",
			"-Menu00Base", "-Menu01Base", "-Menu02Base", "-Menu03Base", "-BlackFillter",
			"ScrollListBuilderStandAloneController=ScrollListBuilderStandAloneController", "ScrollListBuilderStandAloneController/guardMaskLayer/Mask=UITexture",
			"UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterLayoutMain=LayoutMain",
			"UI Root (2D)/Camera=UnityEngine.Camera;orthographicSize=568",
			"-MenuDialog", "-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"UI Root (2D)/Camera/MenuController/m_idolPanel/Theater=IdolCtrl;idolCommentCtrl=/UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMain/IdolComment",
			"UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMain/IdolComment=IdolCommentCtrl;changeTime=300",
			"UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMain/IdolComment=UIButton;onClick=@/UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMain/IdolComment.OnClickComment",
			"-ProfileLayer", "-HelpLayer", "-ItemUseDialog", "-FooterTutorialPanel", "-TheaterBackstageMenuMain", "-InputDialogBase", "-ErrorDialog", "-FriendBonusBase", "-BannerFrameBase", "-ContaintsBase", "-CommonDialogBase", "-MarkEffectBase" }.Concat(LayoutPlaces()).Concat(TheaterMenuItems()).ToArray(),
		new[] { "SelRhythm", "DevGUIMusic=DevGUIMusic", "MenuCommonDisp=MenuCommonDisp", "MenuCommonDisp/Footer/FunctionFrame=MenuFunctionBtnCtrl;thisScene=MUSICAL", "UI Root (2D)/SelRhythmMusical=Rhythm.SelRhythmMusicalController",
			"UI Root (2D)/SelRhythmFriend=Rhythm.SelRhythmFriendContoroller", "UI Root (2D)/SelRhythmCasting=Rhythm.SelRhythmCastingController",
			"UI Root (2D)/SelMatchingInfo=Rhythm.SelMatchingInfoController", "SelMusicalManager/m_fadePanel=UIPanel;alpha=0",
			"SelMusicalManager/m_miniTutorialCtrl=MiniTutorialCtrl;isAutoDestruct=false;isOnEnableSetting=false", "-m_miniTutorialCtrl", "-m_itemUseDialog",
			"-SpriteEmphasis0", "-SpriteEmphasis1", "-SpriteEmphasis2", "-SpriteEmphasis3", "-SpriteEmphasis4", "-SpriteEmphasis5", "-SpriteEmphasis6", "-SpriteEmphasis7", "-SpriteEmphasis8",
			"DownloadDisp=DownloadDispMain;OnStartDownload=@/SelMusicalManager.StartDownload;OnFinishDownload=@/SelMusicalManager.FinishDownload", "SelMusicalManager=Rhythm.SelMusicalManager",
			"UI Root (2D)/SelRhythmFriend/SelFriendList=Rhythm.SelFriendListController;m_onClick=@/UI Root (2D)/SelRhythmFriend.ButtonDecideFriend;m_onLongPress=@/UI Root (2D)/SelRhythmFriend.OnLongPressFrientPanel",
			// The QA panel (shown after the rhythm's developer buttons' "Musical Debug Disp"): its toggles and the simulation's popups set RhythmTestData.
			"UI Root (2D)/SelRhythmMusical/DebugPanel/ToggleAuto=UIToggle;onChange=@/SelMusicalManager.OnValueChangeAutoPlay",
			"UI Root (2D)/SelRhythmMusical/DebugPanel/ToggleQuick=UIToggle;onChange=@/SelMusicalManager.OnValueChangeQuickPlay",
			"UI Root (2D)/SelRhythmMusical/DebugPanel/ToggleInfo=UIToggle;onChange=@/SelMusicalManager.OnValueChangeDispInfo",
			"UI Root (2D)/SelRhythmMusical/DebugPanel/ContainerSimulate/PopupType=UIPopupList;items=[\"NO\",\"SINGLE\",\"SEGMENT\",\"GROUP\",\"MODE\",\"ALL\"];onChange=@/SelMusicalManager.OnValueChangeSimulatePlayType",
			"UI Root (2D)/SelRhythmMusical/DebugPanel/ContainerSimulate/PopupNum=UIPopupList;items=[\"10\",\"50\",\"100\",\"200\",\"500\",\"1000\"];onChange=@/SelMusicalManager.OnValueChangeSimulatePlayNum" },
		new[] { "Rhythm", "DevGUIMusic=DevGUIMusic", "Main Camera=UnityEngine.Camera;orthographicSize=568", "-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel", "Main Camera=UnityEngine.Transform;localPosition=0,0,-10", "UI Root/DialogPanelSimple",
			"UI Root/Camera=UICamera", "UI Root/Camera=TapFallThrough", "UI Root/GameGui/TensionBonus/rhythm_tensionbonus_anim",
			// The timing calibration: the manual adjust's bar, its number and its step buttons in the dialog's ContainerCalibration; the return
			// of CalibrationGui, its collider on only during a run.
			"RhythmController=Rhythm.RhythmController;m_calibScrollBar=m_dialogCtrl/ContainerCalibration/ScrollBar;m_calibNumLabel=m_dialogCtrl/ContainerCalibration/NumLabel;m_calibRetrunCollision=/UI Root/CalibrationGui/ReturnBtn",
			"RhythmController/m_dialogCtrl/ContainerCalibration/ScrollBar=UIScrollBar;onChange=@/RhythmController.OnValueChangeCalibNum", "-ContainerCalibration", "-CalibrationGui",
			"RhythmController/m_dialogCtrl/ContainerCalibration/ScrollBar/ButtonL=UIButtonCustom;onClick=@/RhythmController.OnClickButtonCalibCursor",
			"RhythmController/m_dialogCtrl/ContainerCalibration/ScrollBar/ButtonR=UIButtonCustom;onClick=@/RhythmController.OnClickButtonCalibCursor",
			"UI Root/CalibrationGui/ReturnBtn=BoxCollider;enabled=false", "UI Root/CalibrationGui/ReturnBtn=UIButton;onClick=@/RhythmController.OnClickButtonCalibReturn",
			"Panels/PEx0=Rhythm.RhythmPanelController;PanelIndex=0", "Panels/PEx1=Rhythm.RhythmPanelController;PanelIndex=1", "Panels/PEx2=Rhythm.RhythmPanelController;PanelIndex=2",
			"Panels/PEx3=Rhythm.RhythmPanelController;PanelIndex=3", "Panels/PEx4=Rhythm.RhythmPanelController;PanelIndex=4", "Panels/PEx5=Rhythm.RhythmPanelController;PanelIndex=5",
			"Panels/PEx6=Rhythm.RhythmPanelController;PanelIndex=6", "Panels/PEx7=Rhythm.RhythmPanelController;PanelIndex=7",
			"UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala=AdxSoundPlay", "UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala/cala_eff=AdxSoundPlay",
			"UI Root/GameGui/rhythm_start_skill/rhythm_start_skill_l/base/cala/cala_eff=AdxSoundPlay",
			"TutorialGui/CharacterMessageWindow=UIButton;onClick=@/RhythmController.OnClickTutorialPanel", "-CharacterMessageWindow", "-SpriteFinger", "-SpriteEmphasis", "-SpriteEmphasis2", "-SpriteEmphasis3",
			"-SpriteEmphasis4", "-Success", "-PanelDemoPlay", "-PanelImage", "-PanelTips", "-SNSButton", "-solopart_effect_2_l", "-solopart_effect_2_c", "-solopart_effect_2_r",
			"UI Root/SNSButton=SocialSnapshot", "UI Root/SNSButton=UIButton;onClick=@/UI Root/SNSButton.OnClickSnapAndPost",
			// The lanes, as the touch command reaches them: the main camera (10 in front, 568 high: a screen point is world x-320, y-568)
			// and each panel's place and size (its hit area is its mesh's unit square): lanes 0-3 at screen (80|240|400|560, 200),
			// lanes 4-7 at (80|240|400|560, 400), 150 pixels square.
			"Panels/PEx0=UnityEngine.Transform;localPosition=-240,-368,0;localScale=150,150,1", "Panels/PEx1=UnityEngine.Transform;localPosition=-80,-368,0;localScale=150,150,1",
			"Panels/PEx2=UnityEngine.Transform;localPosition=80,-368,0;localScale=150,150,1", "Panels/PEx3=UnityEngine.Transform;localPosition=240,-368,0;localScale=150,150,1",
			"Panels/PEx4=UnityEngine.Transform;localPosition=-240,-168,0;localScale=150,150,1", "Panels/PEx5=UnityEngine.Transform;localPosition=-80,-168,0;localScale=150,150,1",
			"Panels/PEx6=UnityEngine.Transform;localPosition=80,-168,0;localScale=150,150,1", "Panels/PEx7=UnityEngine.Transform;localPosition=240,-168,0;localScale=150,150,1" },
		new[] { "RhythmTest", "RhythmTestController=Rhythm.RhythmTestController", "!Drop-down List",
			"RhythmTestController/PanelPopup0/PopupMenu=UIPopupList;items=[\"EASY\",\"NORMAL\",\"HARD\"];mSelectedItem=EASY;onChange=@/RhythmTestController.OnValueChangePopup", "RhythmTestController/PanelPopup1/PopupMenu=UIPopupList;items=[\"FULL\",\"A\",\"B\",\"C\"];mSelectedItem=FULL;onChange=@/RhythmTestController.OnValueChangePopup",
			"RhythmTestController/PanelPopup2/PopupMenu=UIPopupList;items=[\"00\"];mSelectedItem=00;onChange=@/RhythmTestController.OnValueChangePopup", "RhythmTestController/PanelPopup3/PopupMenu=UIPopupList;items=[\"1\"];mSelectedItem=1;onChange=@/RhythmTestController.OnValueChangePopup",
			"RhythmTestController/PanelPopup4/PopupMenu=UIPopupList;items=[\"1\",\"2\",\"3\"];mSelectedItem=1;onChange=@/RhythmTestController.OnValueChangePopup",
			"RhythmTestController/ComboList/Combo1/EditBase/Label=UILabel;text=50", "RhythmTestController/ComboList/Combo2/EditBase/Label=UILabel;text=100",
			"RhythmTestController/ComboList/Combo3/EditBase/Label=UILabel;text=150", "RhythmTestController/ComboList/Combo4/EditBase/Label=UILabel;text=200" }.Concat(RhythmTestButtons()).ToArray(),
		new[] { "EventAllTop", "EventAllTopController=EventAllTopController", "EventAllTopController/sceneMain/TypeDramaBase=TypeDramaBase", "-TypeDramaBase",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/RankingBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickRanking",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/ManualBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickManual",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/MenuCheckRewardBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickReward",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/RewardBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickReward",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/StartPerformBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickStartPerform",
			"EventAllTopController/sceneMain/TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo=UIButton;onClick=@/EventAllTopController.OnClickBingo",
			"EventAllTopController/sceneMain/TypeScoreBase=TypeScoreBase", "-TypeScoreBase", "-cardNewbieMain", "-ShopDialog", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"EventAllTopController/sceneMain/TypeScoreBase/RankingBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickRanking",
			"EventAllTopController/sceneMain/TypeScoreBase/ManualBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickManual",
			"EventAllTopController/sceneMain/TypeScoreBase/MenuCheckRewardBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickReward",
			"EventAllTopController/sceneMain/TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/RewardBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickReward",
			"EventAllTopController/sceneMain/TypeScoreBase/StartMusicBase/StartPerformBtn=UIButtonCustom;onClick=@/EventAllTopController.OnClickStartPerform",
			"EventAllTopController/sceneMain/TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo=UIButton;onClick=@/EventAllTopController.OnClickBingo" },
		new[] { "EventAllRanking", "EventAllRankingController=EventAllRankingController", "-sceneMain",
			"EventAllRankingController/sceneMain/DramaPtRankingPanel/ReturnBtn=UIButtonCustom;onClick=@/EventAllRankingController.OnClickReturn",
			"EventAllRankingController/sceneMain/VotePtRankingPanel/ReturnBtn=UIButtonCustom;onClick=@/EventAllRankingController.OnClickReturn" },
		new[] { "EventReward", "MenuCommonDisp=MenuCommonDisp", "UI Root (2D)/EventRewardMainController=EventRewardMainController", "EventRewardController=EventRewardController",
			"EventRewardController/PanelTab/ContainerTabs=TabButtonManager;m_firstSelectIndex=-1;m_tabSwitchActionList=Tab0,Tab1,Tab2" },
		new[] { "EventStoryView", "EventStoryViewController=EventStoryViewController", "EventStoryViewController/m_sceneBase=EventStoryView",
			"-m_sceneBase", "-RewardFrame" },
		EtcMenu(),
		new[] { "FriendTheatre", "FriendTheatreController=FriendTheatreController",
			"FriendTheatreController/sceneMain/MenuPanel/MiniTutorial=MiniTutorialCtrl;startType=THEATER_FRIEND_GO",
			"-MiniTutorial", "-DialogBase", "-FunctionFriend", "-FunctionOther", "-LayoutFrame", "-SelectFrame", "-TapArea" },
		new[] { "OldGachaMain", "GachaMainController=GachaMainController", "GachaMainPanel/MenuCommonDisp/Footer/FunctionFrame=MenuFunctionBtnCtrl;thisScene=GACHA" },
		GachaTest(),
		new[] { "GachaDebug", "GachaDebugController=GachaDebugController", "GachaDebugController/Sprite/Popup List Num=UIPopupList;items=[\"10\",\"100\",\"1000\"];mSelectedItem=10",
			"GachaDebugController/Sprite/BtnStart=UIButton;onClick=@/GachaDebugController.StartDebug", "GachaDebugController/Sprite/BtnClose=UIButton;onClick=@/GachaDebugController.CloseWindow" },
		new[] { "CardMain", "CardMainController=CardMainController", "CardMainPanel/MenuCommonDisp/Footer/FunctionFrame=MenuFunctionBtnCtrl;thisScene=CAST", "CardMainPanel/DeckMainListBase=DeckMainListBase;DialogCtrl=/UI Root (2D)/CardDialog",
			"CardMainPanel/DeckMainListBase/DeckMainList=UIPanel;clipping=SoftClip;baseClipRegion={\"x\":0,\"y\":0,\"z\":1156,\"w\":640}",
			"CardMainPanel/DeckMainListBase/DeckMainList=UIScrollView;horizontalScrollBar=/CardMainPanel/DeckMainListBase/ScrollBar" },
		new[] { "StoryMain", "StoryMainController=StoryMainController", "-RewardFrame", "StoryMainPanel/MenuCommonDisp/Footer/FunctionFrame=MenuFunctionBtnCtrl;thisScene=DRAMA" },
		new[] { "MiniDramaTest", "MiniDramaTestController=MiniDramaTestController" },
		new[] { "Album", "AlbumController=AlbumController", "AlbumController/m_albumBase=AlbumBaseMain;CardDetailDispPrefab=%",
			"AlbumController/m_albumBase/ThumbnailBase=ThumbnailBaseMain", "-m_albumBase",
			"AlbumController/m_albumBase/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn=UIButtonCustom;onClick=@/AlbumController.SetReturn",
			"-ThumbnailFrame", "-Thumbnail_0", "-Thumbnail_1", "-Thumbnail_2" },
		new[] { "Trophy", "TrophyController=TrophyController" },
		new[] { "GoodsShop", "GoodsShopController=GoodsShopController", "GoodsShopController/m_goodsBase/GoodsShopMainBase=GoodsShopMainBaseMain",
			"GoodsShopController/m_goodsBase/GoodsShopMainBase/RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel=ScrollViewLoopCtrl;cellWidth=546", "-ContainsBase",
			"-m_goodsBase", "-ChangeCheckDialog", "-ChangeDecideDialog", "-CardDetailDisp", "GoodsShopController/m_goodsBase/MiniTutorial=MiniTutorialCtrl;startType=GATYA_TICKET", "-MiniTutorial" },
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
			"-m_itemBase", "-ChangeCheckDialog", "-ChangeDecideDialog", "-JewelBuyCheckDialog", "-CardDetailDisp", "ItemShopController/m_itemBase/MiniTutorial=MiniTutorialCtrl;startType=GATYA_TICKET", "-MiniTutorial" },
		new[] { "ItemSelect", "ItemSelectController=ItemSelectController", "ItemSelectController/m_sceneBase/ItemSelectMain=ItemSelectMain", "-m_sceneBase", "-m_useCheckDlgCtrl", "-m_resultDlgCtrl" },
		// The profile and its cast view (the controller's m_castView, the profile's CastViewBase): the view's play and close buttons, and
		// a tap on its Live2D character.
		new[] { "CharaProfile", "CharaProfileController=CharaProfileController;m_castView=m_sceneBase/CastViewBase",
			"CharaProfileController/m_sceneBase/CharaProfileMain=CharaProfileMainBaseMain;CastViewBase=/CharaProfileController/m_sceneBase/CastViewBase", "-m_sceneBase", "-CastViewBase", "-CommonDialogBase",
			"CharaProfileController/m_sceneBase/CastViewBase=CharaProfileCastView;CharaProfileMain=/CharaProfileController/m_sceneBase/CharaProfileMain",
			"CharaProfileController/m_sceneBase/CastViewBase/CharaPlayBtn/PlayBtn=BoxCollider",
			"CharaProfileController/m_sceneBase/CastViewBase/CharaPlayBtn/PlayBtn=UIButtonCustom;onClick=@/CharaProfileController/m_sceneBase/CastViewBase.OnClickPlayBtn",
			"CharaProfileController/m_sceneBase/CastViewBase/CloseBtn=UIButtonCustom;onClick=@/CharaProfileController/m_sceneBase/CastViewBase.OnClickCastViewOff",
			"CharaProfileController/m_sceneBase/CastViewBase/l2dBase=LAppModelTheatreBase;modelname=",
			"CharaProfileController/m_sceneBase/CastViewBase/l2dBase=UIButton;onClick=@/CharaProfileController/m_sceneBase/CastViewBase/l2dBase.OnClickNGUI" },
		new[] { "RewardQuest", "RewardQuestController=RewardQuestController", "-m_sceneBase",
			"RewardQuestController/m_sceneBase=RewardQuestBaseMain",
			"DetailDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickDetailPositive",
			"RewardDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickGetReward",
			"RewardDialogBase/DialogPanel/InfoDialogBase/CloseBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickClose",
			"NextRewardQuestDialogBase/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@/RewardQuestController/m_sceneBase.OnClickNextRewardQuestPositive" },
		new[] { "PresentBox", "PresentBoxSceneController=PresentBoxSceneController", "PresentBoxSceneController/sceneMain=PresentBoxMain",
			"PresentBoxSceneController/sceneMain/BgPanel=SystemTreeCtrlBase", "PresentBoxSceneController/sceneMain/MenuCommonDispPanel=SystemTreeCtrlBase",
			"PresentBoxSceneController/sceneMain/PresentBoxListPanel=PresentBoxListMain;cardNewbieScenePrefab=/PresentBoxSceneController/sceneMain/CardNewbiePanel/cardNewbieScenePrefab", "PresentBoxSceneController/sceneMain/CardNewbiePanel=SystemTreeCtrlBase",
			"PresentBoxSceneController/sceneMain/CardListPanel=PresentBoxCardList", "-sceneMain", "-cardNewbieScenePrefab",
			"PresentBoxSceneController/sceneMain/MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn=UIButtonCustom;onClick=@/PresentBoxSceneController.OnClickReturn" },
		new[] { "GiftMain", "GiftMainController=GiftMainController",
			"GiftMainPanel/TouchMask=UIButton;onClick=@/GiftMainController.OnClickText", "-StoryScene", "-ResultFrame", "-ResultFrameS" },
		new[] { "BingoCardMain", "BingoCardMainController=BingoCardMainController", "BingoCardMainController/m_detailInfo=CommonDialogCtrl", "-m_detailInfo",
			"BingoCardMainController/m_detailInfo/cancelBtn=UIButton;onClick=@/BingoCardMainController/m_detailInfo.Close",
			"BingoCardMainController/m_detailInfo/cancelBtn2=UIButton;onClick=@/BingoCardMainController/m_detailInfo.Close",
			"BingoCardMainController/m_detailInfo/decideBtn=UIButton;onClick=@/BingoCardMainController/m_detailInfo.OnClickDetailPositive" },
		new[] { "CastTree", "CastTreeController=CastTreeController", "CastTreeController/sceneMain=CastTreeBaseMain", "-sceneMain", "-RewardSnapshotPanel", "-RewardJacketPanel",
			"CastTreeController/sceneMain/MiniTutorial=MiniTutorialCtrl;startType=CAST_TREE", "-MiniTutorial",
			"CastTreeController/sceneMain/MenuCommonDispPanel/MenuCommonDisp/LeftAnchor/BtnReturnBase/ButtonReturn=UIButtonCustom;onClick=@/CastTreeController.OnClickReturn" },
		new[] { "TutorialNameEntry", "TutorialNameEntryController=TutorialNameEntryController", "TutorialNameEntryMain=TutorialNameEntryMain", "-NameEntryBase" },
		new[] { "TutorialCastSelectOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=SELECT", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/SelectMain/DetailBtn=UIButton;onClick=@/TutorialCastSelectBaseMain.OnClickCastDetail",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/DetailMain/GUIPanel/DecideBtn=UIButton;onClick=@/TutorialCastSelectBaseMain.OnClickCastDecide", "-guardMask",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/SelectMain=TutorialCastSelectMain",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/SelectMain/CharaPlayBtn/PlayBtn=UIButton;onClick=@/TutorialCastSelectBaseMain/TutorialCastSelectMainBase/SelectMain.OnClickPlayBtn",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/DetailMain/GUIPanel/VoiceBtn=UIButton;onClick=@/TutorialCastSelectBaseMain.OnClickPlayVoice",
			"TutorialCastSelectBaseMain/TutorialCastSelectMainBase/DetailMain/GUIPanel/ReturnBtn=UIButton;onClick=@/TutorialCastSelectBaseMain.OnClickCastSelect" },
		new[] { "TutorialCastGachaOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=GACHA", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain",
			"TutorialCastSelectBaseMain/GachaAnimeBase=GachaAnimeBase", "-GachaAnimeBase" },
		new[] { "TutorialCastDeckOnly", "TutorialCastSelectController=TutorialCastSelectController;startMode=DECK", "TutorialCastSelectBaseMain=TutorialCastSelectBaseMain" },
		new[] { "TutorialStory2", "TutorialStory2Controller=TutorialStory2Controller", "TutorialStory2Main=TutorialStory2Main" },
		new[] { "TutorialMenu", "TutorialMenuController=TutorialMenuController;m_sceneBase=/UI Root (2D)/Camera/TutorialMenuBaseMain", "TutorialMenuController=CheckTouch;enabled=false",
			"UI Root (2D)/Camera/TutorialMenuBaseMain=TutorialMenuBaseMain", "UI Root (2D)/Camera=UnityEngine.Camera;orthographicSize=568",
			"UI Root (2D)/Camera/TutorialMenuBaseMain/FrontPanel/SkipBtn=UIButton;onClick=@/UI Root (2D)/Camera/TutorialMenuBaseMain.OnClickSkip" },
		new[] { "TutorialSkip", "TutorialSkip=TutorialSkip" },
		SoundTest(),
		new[] { "Sample", "SampleController=SampleController" },
		new[] { "NetworkTest", "NetworkTest=NetworkTest;deleteClientMaster=false" },
		new[] { "AssetbundleTest", "AssetbundleTest=AssetbundleTest" },
		new[] { "DevGUI", "DevGUI=DevGUI", "DevGUIAsset=DevGUIAsset" },
		new[] { "AppLogGUI", "AppLogGUI=AppLogGUI" },
		new[] { "Adv", "AdvController=AdvController", "AdvController/BtnSkip=UIButton;onClick=@/AdvController.SetSkip" },
		SoundTest2(),
		new[] { "StorySceneTest", "StorySceneTest=StorySceneTest;LoadAsset=Live2D/script_notfound" },
		new[] { "Test", "TestController=TestController", "-sceneMain" },
		new[] { "UIBase", "MenuCommonDisp=MenuCommonDisp", "UI Root (2D)/UIBaseController=UIBaseController" },
		new[] { "NewSceneBase", "NewSceneBaseController=NewSceneBaseController", "-m_sceneBase" },
		new[] { "ScrollListBuilder", "ScrollListBuilderController=ScrollListBuilderController", "-sceneMain" },
	};

	// What the prefabs of the game's own components hold that their code reaches by name (EngineHost.RegisterContent).
	public static readonly string[][] Content = {
		new[] { "DispTweenCtrl", "=TweenPosition", "=TweenPosition;tweenGroup=1" },
		new[] { "DownloadDispMain", "-m_loadStartWindow", "-m_loadErrorWindow" },
		new[] { "CommonDialogCtrl", "DialogPanel/InfoDialogBase/DecideBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/DecideBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/DecideBtn/Tween=TweenScale;enabled=false;onFinished=@Close",
			"DialogPanel/InfoDialogBase/CancelBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/CancelBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/CancelBtn/Tween=TweenScale;enabled=false;onFinished=@Close",
			"DialogPanel/InfoDialogBase/CloseBtn=UIButton;onClick=@DialogPanel/InfoDialogBase/CloseBtn/Tween.PlayForward",
			"DialogPanel/InfoDialogBase/CloseBtn/Tween=TweenScale;enabled=false;onFinished=@Close" },
		// The item use dialog (Home's ItemUseDialog, the music select's m_itemUseDialog): the list scales in and out from nothing, its row
		// template held inactive (each copy's use button, its click tween naming the row), its cancel; the result closed until the list
		// has closed after a use, its decide.
		new[] { "ItemUseDialogCtrl", "DialogPanel/InfoDialogBase=TweenScale;from=0,0,0;enabled=false", "-DialogPanel/InfoDialogBase/ScrollPanel/ItemContentsBase",
			"DialogPanel/InfoDialogBase/ScrollPanel/ItemContentsBase/UseBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickUse",
			"DialogPanel/InfoDialogBase/CancelBtn=UIButtonCustom;onClick=@OnClickCancel", "-DialogPanel/ResultDialogBase",
			"DialogPanel/ResultDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedCloseTweenItemUse",
			"DialogPanel/ResultDialogBase/DecideBtn=UIButtonCustom;onClick=@OnClickDecide" },
		new[] { "GachaAnimeController", "=;m_animePrefab=#3", "m_skipButton=UIButton;onClick=@RequestSkip" },
		new[] { "GachaShowResultAll", "=;RareTexture=#3" },
		new[] { "TabSwitchAction", "=TweenPosition", "=TweenPosition;tweenGroup=1" },
		new[] { "FadeCtrl2", "=TweenAlpha", "=TweenAlpha;tweenGroup=1" },
		TheaterSeats(),
		TheaterMenu(),
		new[] { "TweenListAction", "=;actionObjList=[{\"name\":\"normal\"},{\"name\":\"rare\"}]", "action=ExtraAction;enabled=false;m_Param={\"workType\":5,\"callbacks\":[]}" },
		new[] { "FruitGetAction", "=TweenAlpha;enabled=false", "=TweenPosition;tweenGroup=1;enabled=false;onFinished=@OnFinishedGetMove,@OnFinishedGetAction",
			"=TweenPosition;tweenGroup=5;enabled=false;onFinished=@OnFinishedGetMove,@OnFinishedGetAction", "=TweenPosition;tweenGroup=6;enabled=false;onFinished=@OnFinishedGetMove,@OnFinishedGetAction",
			"=TweenPosition;tweenGroup=7;enabled=false;onFinished=@OnFinishedGetMove,@OnFinishedGetAction" },
		Layout(),
		new[] { "FriendTheatreMenuMain", "Footer/FunctionFriend/BtnCheer=UIButton;onClick=@OnClickedCheer", "Footer/FunctionFriend/BtnOtherBase/BtnReturn=UIButton;onClick=@OnClickedReturn",
			"Footer/FunctionFriend/BtnOtherBase/BtnProfile=UIButton;onClick=@OnClickedProfile", "Footer/FunctionFriend/BtnOtherBase/BtnNextFriend=UIButton;onClick=@OnClickedNextFriend",
			"Footer/FunctionOther/BtnReturn=UIButton;onClick=@OnClickedReturn", "Footer/FunctionOther/BtnProfile=UIButton;onClick=@OnClickedProfile",
			"Footer/FunctionOther/BtnOrderFriend=UIButton;onClick=@OnClickedOrderFriend", "m_dispComment=UIButton;onClick=@OnClickedTheatreLook" },
		new[] { "FriendTheatreStampSelectMain", "=TweenPosition;enabled=false", "LayoutPanel/LayoutFrame=UIButton;onClick=@OnClickIcon", "LayoutPanel/LayoutFrame/AvatorTex/LoadingIcon",
			"LayoutPanel/LayoutFrame/SelectFrame", "TapArea=UIButton;onClick=@OnClickTapArea" },
		VisitList("FriendGoListCtrl", "ListFriend", "IconIsCheer"),
		VisitList("MarkListDialogCtrl", "ListMark", "IconFriend"),
		VisitorClips(),
		BackstageDoors(),
		new[] { "BackstageMenuMain", "RightAnchor/HealButton=UIButtonCustom;onClick=@/UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterBackstageMain.OnClickedHealButton" },
		new[] { "MenuFunctionBtnCtrl", "BtnHome=UISprite;spriteName=my_footer_home_off", "BtnDeck=UISprite;spriteName=my_footer_deck_off",
			"BtnStory=UISprite;spriteName=my_footer_story_off", "BtnMusic=UISprite;spriteName=my_footer_music_off", "BtnGacha=UISprite;spriteName=my_footer_gacha_off",
			"BtnMenu=UISprite;spriteName=my_footer_menu_off", "BtnBackstage=UISprite;spriteName=my_footer_backstage_off" },
		MenuDialogButtons(),
		new[] { "MenuCommonDisp", "-Header", "-Footer", "-WebViewWindow", "Footer/FunctionFrame/BtnHome=UIButtonCustom;onClick=@SetChangeHome", "Footer/FunctionFrame/BtnDeck=UIButtonCustom;onClick=@SetChangeDeckMenu",
			"Footer/FunctionFrame/BtnStory=UIButtonCustom;onClick=@SetChangeStorySel", "Footer/FunctionFrame/BtnMusic=UIButtonCustom;onClick=@SetChangeMusicSel",
			"Footer/FunctionFrame/BtnGacha=UIButtonCustom;onClick=@SetChangeGacha", "Footer/FunctionFrame/BtnMenu=UIButtonCustom;onClick=@SetChangeEtcMenu",
			"Footer/FunctionFrame/BtnBackstage=UIButtonCustom;onClick=@SetChangeBackstage",
			"Header/StoneBase=UIButton;onClick=@OpenJewelShopDialog",
			"-Footer/BadgePanel/BtnHome/Badge", "-Footer/BadgePanel/BtnDeck/Badge", "-Footer/BadgePanel/BtnGacha/Badge",
			"-MenuDialog", "MenuDialog=MenuDialogCtrl;OnFinished=@OnFinishedMenu", "-ShopDialog" },
		new[] { "MenuDialogCtrl", "-InviteDialogBase", "MenuDialogBase=MenuDialogBaseCtrl", "MenuDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@MenuDialogBase.OnFinishedScale,@OnFinishedMenu" },
		new[] { "MenuHomeMain", "RightAnchor/BoxBtnBase/BtnMail=UIButton;onClick=@/UI Root (2D)/Camera/MenuController.OnClickInformation",
			"RightAnchor/BoxBtnBase/BtnPresent=UIButton;onClick=@/UI Root (2D)/Camera/MenuController.OnClickPresent",
			"RightAnchor/BoxBtnBase/BtnBingo=UIButton;onClick=@/UI Root (2D)/Camera/MenuController.OnClickBingo",
			"RightAnchor/LoopBannerPosBase/LoopBannerBase=LoopBannerBaseCtrl",
			"RightAnchor/FixEventBannerBase/BannerFrameBase=UIButton;onClick=@RightAnchor/LoopBannerPosBase/LoopBannerBase.OnClickBanner" },
		new[] { "LoopBannerBaseCtrl", "BannerFrameBase=UIButton;onClick=@OnClickBanner" },
		new[] { "LoginBonusBaseMain", "=TweenAlpha;from=0;enabled=false;onFinished=@OnFinishedTween", "=TweenParam;enabled=false;onFinished=@OnFinishedTweenWait" },
		new[] { "ContainerSwitchCtrl", "=TweenParam;enabled=false" },
		HelpWindow(),
		new[] { "DialogCtrl", "=;configDispBtn=[{},{},{},{},{},{},{},{},{},{},{},{}]", "=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale",
			"BtnDecide=UIButton;onClick=@OnClickBtnDecide", "BtnCancel=UIButton;onClick=@OnClickBtnCancel", "BtnBuyStone=UIButton;onClick=@OnClickBuyStone", "BtnProfile=UIButton;onClick=@OnClickProfile",
			"BtnFriend=UIButton;onClick=@OnClickFriend", "BtnGoOut=UIButton;onClick=@OnClickGoOut", "BtnGoBackstage=UIButton;onClick=@OnClickGoBackstage",
			"BtnClose=UIButton;onClick=@OnClickNeutral" },
		new[] { "TutorialCastDetailMain", "ScrollPanel=ScrollViewLoopCtrl", "GUIPanel/AllowBtnCharaL=UIButton;onClick=@ScrollPanel.OnClickPageScrollBack",
			"GUIPanel/AllowBtnCharaR=UIButton;onClick=@ScrollPanel.OnClickPageScrollNext" }.Concat(Enumerable.Range(0, 7).Select(i => "GUIPanel/CardBase/Card_" + i + "=UITexture")).Concat(new[] {
			"GUIPanel/CardBase=TweenScale;to=0,1,1;duration=0.15;enabled=false;onFinished=@GUIPanel/CardBase.OnFinishedCardClose",
			"GUIPanel/CardBase=TweenScale;from=0,1,1;duration=0.15;tweenGroup=1;enabled=false;onFinished=@GUIPanel/CardBase.OnFinishedCardOpen", "GUIPanel/CardBase=CardFlipCtrl" }).ToArray(),
		new[] { "MiniDramaBaseMain", "CommonPanel/SkipBtn=UIButton;onClick=@OnClickDramaSkip", "-CoverPanel/SkipDialog",
			"CoverPanel/SkipDialog/DialogPanel/InfoDialogBase/DecideBtn=UIButtonCustom;onClick=@OnClickSkipDecide",
			"CoverPanel/SkipDialog/DialogPanel/InfoDialogBase/CancelBtn=UIButtonCustom;onClick=@OnClickSkipCancel",
			"CoverPanel/SkipDialog/DialogPanel/InfoDialogBase/CloseBtn=UIButtonCustom;onClick=@OnClickSkipCancel" },
		new[] { "StorySceneView", "FadeMask=TweenAlpha;enabled=false", "=;TextAreaAnim=TextAreaBase/TextAreaAnim;TextName=TextAreaBase/TextName" },
		new[] { "Rhythm.RhythmGuiRewardController", "WindowSpRewardLR/SpriteBase/ButtonOk=UIButton;onClick=@ClickOkButton" },
		new[] { "SystemDialogBase", "m_tweenScale=TweenScale;enabled=false;onFinished=@OnFinishedTween" },
		new[] { "SystemDialogController", "=;m_DecideBtn=m_DialogCtrl/InfoDialogBase/DecideBtn;m_Decide1Btn=m_DialogCtrl/InfoDialogBase/Decide1Btn;m_Decide2Btn=m_DialogCtrl/InfoDialogBase/Decide2Btn"
				+ ";m_DecideBtnLabel=m_DialogCtrl/InfoDialogBase/DecideBtn/Label;m_Decide1BtnLabel=m_DialogCtrl/InfoDialogBase/Decide1Btn/Label;m_Decide2BtnLabel=m_DialogCtrl/InfoDialogBase/Decide2Btn/Label",
			"m_DialogCtrl/InfoDialogBase/DecideBtn=UIButton;onClick=@m_DialogCtrl/InfoDialogBase/DecideBtn/Tween.PlayForward",
			"m_DialogCtrl/InfoDialogBase/DecideBtn/Tween=TweenScale;enabled=false;onFinished=@m_DialogCtrl.Close",
			"m_DialogCtrl/InfoDialogBase/Decide1Btn=UIButton;onClick=@m_DialogCtrl/InfoDialogBase/Decide1Btn/Tween.PlayForward",
			"m_DialogCtrl/InfoDialogBase/Decide1Btn/Tween=TweenScale;enabled=false;onFinished=@m_DialogCtrl.Close",
			"m_DialogCtrl/InfoDialogBase/Decide2Btn=UIButton;onClick=@m_DialogCtrl/InfoDialogBase/Decide2Btn/Tween.PlayForward",
			"m_DialogCtrl/InfoDialogBase/Decide2Btn/Tween=TweenScale;enabled=false;onFinished=@m_DialogCtrl.Close" },
		new[] { "WebViewWindow", "WebViewFrame/CloseBtn=UIButton;onClick=@Close" },
		new[] { "MaskLayerCtrl", "Middle=UITexture", "Up=UITexture", "Down=UITexture", "Left=UITexture", "Right=UITexture" },
		new[] { "MiniTutorialCtrl", "=TweenParam;enabled=false;onFinished=@OnFinishedTween", "-AllowBtnL", "-AllowBtnR", "AllowBtnL=UIButton;onClick=@OnClickScrollL", "AllowBtnR=UIButton;onClick=@OnClickScrollR",
			"-DialogScrollPanel/DialogBase", "-DialogScrollPanel/DialogBase/DecideBtn", "-DialogScrollPanel/DialogBase/PageBase",
			"DialogScrollPanel/DialogBase=TweenScale;from=0,0,0;onFinished=@OnFinishedClose", "DialogScrollPanel/DialogBase/DecideBtn=UIButtonCustom;onClick=@OnClickDecide" },
		SelRhythmMusicalButtons(),
		new[] { "Rhythm.SelRhythmCastingController", "PanelButton/TriangleDecideBtn=UIButtonCustom;onClick=@ButtonDecideCasting" },
		new[] { "Rhythm.RhythmGuiGameResultController", "WindowRankUp/ButtonOk=UIButtonCustom;onClick=@ClickOkButton" },
		new[] { "Rhythm.RhythmGuiRequestFriendController", "_SpriteBase/ButtonExit=UIButtonCustom;onClick=@OnClickCancelReturn", "_SpriteBase/ButtonRestart=UIButtonCustom;onClick=@OnClickOkReturn",
			"CmnWindowPanel/BaseSprite/CenterBtn=UIButtonCustom;onClick=@OnClickResultOK" },
		new[] { "RhythmRewardDialogController", "Dialog/DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide" },
		new[] { "MainQuestClearDialogController", "Dialog/BtnDecide=UIButtonCustom;onClick=@OnClickBtnDecide", "Dialog/BtnClose=UIButtonCustom;onClick=@OnClickBtnRefresh",
			"Dialog/BtnMoveDrama=UIButtonCustom;onClick=@OnClickBtnMoveDrama" },
		new[] { "OpenMusicalDialogController", "Dialog/DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide" },
		new[] { "OpenInteriorDialogController", "Dialog/DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide" },
		new[] { "Rhythm.SelRhythmRewardController", "SpriteWindow/DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide" },
		new[] { "StorySceneMain", "m_StorySceneView/TextAreaBase=UIButton;onClick=@TapTextArea", "MenuBtn=UIButton;onClick=@PressOpenSubMenuList", "SkipBtn=UIButton;onClick=@PressSkipMode",
			"AutoBtn=UIButton;onClick=@PressAutoMode", "-SubMenuListBase", "SubMenuListBase/SkipBtn=UIButton;onClick=@PressSkipMode",
			"SubMenuListBase/CloseBtn=UIButton;onClick=@PressCloseSubMenuList", "RewardFrame/DecideBtn=UIButton;onClick=@CloseRewardWindow",
			"=;TextLogList=TextLogListBase/TextLogList;TextLogFramePrefab=Templates/TextLogFrame",
			"-GuardMask", "-GuardMaskTop", "-ResultFrameS", "-TextLogListBase", "-VolumeSettingBase", "-Templates", "m_StorySceneView=UIButton;onClick=@TapTextArea",
			"SubMenuListBase/TextLogBtn=UIButton;onClick=@PressOpenTextLogList", "TextLogListBase/CloseBtn=UIButton;onClick=@PressCloseTextLogList",
			"Templates/TextLogFrame/LabelName=UILabel", "Templates/TextLogFrame/LabelText=UILabel",
			"Templates/TextLogFrame/VoiceBtn=BtnMessageOnClickID;FunctionName=TextLogVoiceBtnOnClickID",
			"SubMenuListBase/VolumeSettingBtn=UIButton;onClick=@PressOpenVolumeSetting", "VolumeSettingBase/CloseBtn=UIButton;onClick=@PressCloseVolumeSetting",
			"SubMenuListBase/DispOffBtn=UIButton;onClick=@PressCloseSubMenuList,@PressDispOff",
			"-ResultFrame", "ResultFrame/DecideBtn=UIButton;onClick=@CloseResultWindow" },
		new[] { "DialogBuilder", "DialogBaseSpr=UISprite", "TitleBaseLabel=UILabel", "MessageBaseLabel=UILabel", "DecideBtnBase=UIButtonCustom",
			"CancelBtnBase=UIButtonCustom", "CloseBtnBase=UIButtonCustom", "BtnBase=UIButtonCustom", "DispItemBaseSpr=UISprite",
			"DispItemNameLabel=UILabel", "DispItemIconTex=UITexture",
			"=TweenScale;from=0,0,0;duration=0.1;enabled=false", "=UnityEngine.Transform;localScale=0,0,0" },
		new[] { "PresentBoxListMain", "PresentTab=UIButton;onClick=@OnClickTab", "HistoryTab=UIButton;onClick=@OnClickTab", "ScrollListBuilderBase=ScrollListBuilder", "PresentBadgeSpr=UISprite",
			"PresentBadgeSpr/PresentBadgeLabel=UILabel", "NoItemInfoLabel=UILabel", "ScrollListBuilderBase/Cell/IconTex=UITexture", "ScrollListBuilderBase/Cell/TitleLabel=UILabel",
			"ScrollListBuilderBase/Cell/DetailLabel=UILabel", "ScrollListBuilderBase/Cell/ReceiveLabel=UILabel", "ScrollListBuilderBase/Cell/ReceiveBtn=UIButtonCustom",
			"AllReceiveBtn=UIButtonCustom;onClick=@OnClickAllReceive",
			"AllItemReceiveBtn=UIButtonCustom;onClick=@OnClickAllItemReceive" },
		TypeDramaParts(),
		new[] { "TypeScoreBase", "NumTotalEvPtLabel=UILabel", "IconEvItemTex=UITexture", "NumTotalEvItemLabel=UILabel", "NumRankingLabel=UILabel", "RankingBaseSpr=UISprite",
			"RewardInfoTex=UITexture", "StartMusicBase=SystemSearchObject", "TargetEvPtBase=SystemSearchObject", "TargetEvPtBase/TargetEvPtBaseSpr/NumTargetEvPtLabel=UILabel",
			"TargetEvPtBase/TargetEvPtBaseSpr/RewardTex=UITexture", "TargetEvPtBase/TargetEvPtBaseSpr/RewardNameLabel=UILabel", "TargetEvPtBase/TargetEvPtBaseSpr/RewardNumLabel=UILabel",
			"TargetEvPtBase/TargetEvPtBaseSpr/CompleteBaseSpr=UISprite" },
		new[] { "EventAllRankingBase", "BgPanel=SystemTreeCtrlBase", "MenuCommonDispPanel=SystemTreeCtrlBase", "DramaPtRankingPanel=DramaPtRankingMain", "ScorePtRankingPanel=ScorePtRankingMain",
			"CharaPtRankingPanel=CharaPtRankingMain", "FavoritePtRankingPanel=FavoritePtRankingMain", "VotePtRankingPanel=VotePtRankingMain" },
		RankingCells("DramaPtRankingMain", "InfoLabel=UILabel", "_Label=UILabel", "SortModeBtn=UIButtonCustom;onClick=@OnClickSortModeBtn"),
		RankingCells("VotePtRankingMain", "InfoLabel=UILabel", "_Label=UILabel", "SortModeBtn=UIButtonCustom;onClick=@OnClickSortModeBtn",
			"FavoriteTabSwitch=UIButton;onClick=@OnClickTab", "FavoriteTabSwitch=TabSwitchAction", "ScoreTabSwitch=UIButton;onClick=@OnClickTab", "ScoreTabSwitch=TabSwitchAction",
			"ScrollListBuilder/Cell/UserCell=UISprite", "ScrollListBuilder/Cell/FavoriteCell=UISprite", "ScrollListBuilder/Cell/FavoriteRankingSpr=UISprite",
			"ScrollListBuilder/Cell/FavoriteNameLabel=UILabel", "ScrollListBuilder/Cell/FavoriteCharaSpr=UISprite", "ScrollListBuilder/Cell/FavoriteDetailBtn=UIButtonCustom"),
		RankingCells("CharaPtRankingMain", "TitleLabel=UILabel", "CharaTex=UITexture", "InfoLabel=UILabel", "_Label=UILabel", "SortModeBtn=UIButtonCustom;onClick=@OnClickSortModeBtn",
			"ReturnBtn=UIButtonCustom;onClick=@OnClickReturn"),
		new[] { "SortPanelController", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn0=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn1=UIButtonCustom;onClick=@OnClickSortButton",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn2=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn3=UIButtonCustom;onClick=@OnClickSortButton",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn4=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn5=UIButtonCustom;onClick=@OnClickSortButton",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn6=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn7=UIButtonCustom;onClick=@OnClickSortButton",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn8=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn9=UIButtonCustom;onClick=@OnClickSortButton",
			"CmnWindowPanel/BaseSprite/SortContainer/SortBtn10=UIButtonCustom;onClick=@OnClickSortButton", "CmnWindowPanel/BaseSprite/SortContainer/SortBtn11=UIButtonCustom;onClick=@OnClickSortButton",
			"ButtonContainer/MainButton=UIButtonCustom;onClick=@OnClickMainButton", "ButtonContainer/SubButton=UIButtonCustom;onClick=@OnClickMainButton",
			"CmnWindowPanel/BaseSprite=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedWindowScale", "CmnWindowPanel/DialogGuardMask=UIButtonCustom;onClick=@OnClickExitButton" },
		new[] { "CardMain", "=;DeckMainListBase=/CardMainPanel/DeckMainListBase", "CardTableBase/HeaderFrame/SortPanel=SortPanelController",
			"MergMainTopBase=MergMainTopBase;LabelList=#6;ThumbList=ThumbnailListBase/0,ThumbnailListBase/1,ThumbnailListBase/2,ThumbnailListBase/3,ThumbnailListBase/4,ThumbnailListBase/5,ThumbnailListBase/6,ThumbnailListBase/7,ThumbnailListBase/8,ThumbnailListBase/9;ThumbnailBase=10;GaugeExpList=#2;LvUpNumber=#2",
			"CardMainListBase/CardMainList/CardOptFrame1=UIButtonCustom;onClick=@PressOpenDeckMain", "CardMainListBase/CardMainList/CardOptFrame2=UIButtonCustom;onClick=@PressOpenMergShow",
			"CardMainListBase/CardMainList/CardOptFrame3=UIButtonCustom;onClick=@PressOpenAwakeShow", "CardMainListBase/CardMainList/CardOptFrame4=UIButtonCustom;onClick=@PressOpenTableShow" },
		CardListColumns(),
		new[] { "DeckMainListBase", "=;LeaderSkillLabel=#2", "PagePositionParent/0=UISprite", "PagePositionParent/1=UISprite", "PagePositionParent/2=UISprite",
			"PagePositionParent/3=UISprite", "PagePositionParent/4=UISprite", "PagePositionParent/5=UISprite", "PagePositionParent/6=UISprite",
			"ButtonListFrame/SelectMainLabelFrame=UIButtonCustom;onClick=@onPressSelectMainCasting", "ButtonListFrame/ResetLabelFrame=UIButtonCustom;onClick=@onPressResetCasting",
			"ButtonListFrame/AutoLabelFrame=UIButtonCustom;onClick=@onPressAutoCasting", "ButtonListFrame/PositionLabelFrame=UIButtonCustom;onClick=@onPressPositionChange",
			"BtnArrowLeft=UIButtonCustom;onClick=@PressOpenDeckChange", "BtnArrowRight=UIButtonCustom;onClick=@PressOpenDeckChange", "ScrollBar=UIScrollBar;value=0;onChange=@onValueChangeDeckScrollBar" },
		new[] { "CardDeckFrame", "=;CastFramePrefab=#2", "NameLabelFrame=UIButtonCustom;onClick=@PressOpenDeckRename" },
		new[] { "DeckExchangeBase", "=;LeaderSkillLabel=#2;CardThumbnailPrefab=#2", "BtnDecide=UIButtonCustom;onClick=@OnPressDecide", "BtnCancel=UIButtonCustom;onClick=@OnPressCancel" },
		new[] { "CardThumbnail", "=UIButtonCustom;onClick=@PressSelectThumbnail;onLongPress=@HoldSelectThumbnail" },
		new[] { "ResultBase", "=;GaugeExpList=#2", "HeaderFrame/ToMusicalBtn=UIButtonCustom;onClick=@OnPressMusical" },
		new[] { "MergMainAnimBase", "=;particle=#2;animateMngr=#2", "whiteFillter=TweenAlpha;enabled=false;onFinished=@OnFinishedFadeToResult" },
		new[] { "AwakeMainAnimBase", "whiteFillter=TweenAlpha;enabled=false;onFinished=@OnFinishedFadeToResult" },
		new[] { "MergMainTopBase", "TriangleDecideBtn/EnableButton=UIButtonCustom;onClick=@OnClickDecide", "TriangleDecideBtn/DisableButton=UIButtonCustom;onClick=@OnClickDecide",
			"AutoSelectBtn=UIButtonCustom;onClick=@OnClickAutoSelect", "BaseChangeBtn=UIButtonCustom;onClick=@OnClickBaseChange", "MakeUpBtn=UIButtonCustom;onClick=@OnClickToMakeUp" },
		new[] { "AwakeMainTopBase", "=;ResultLabelList=#4;BaseLabelList=#5;OtherLabelList=#5",
			"=;ThumbnailBase=0;ThumbnailTgt=1;ThumbnailResult=2", "TriangleDecideBtn/EnableButton=UIButtonCustom;onClick=@OnClickDecide",
			"TriangleDecideBtn/DisableButton=UIButtonCustom;onClick=@OnClickDecide", "MergBtn=UIButtonCustom;onClick=@OnClickToMerg" },
		new[] { "CardDialogCtrl", "=;configDispBtn=[{},{},{},{},{},{},{},{},{},{}];m_parentPanel=..",
			"BtnDecide=UIButtonCustom;onClick=@OnClickBtnDecide", "BtnCancel=UIButtonCustom;onClick=@OnClickBtnCancel", "BtnMoveScene=UIButtonCustom;onClick=@OnClickMoveScene",
			"DeckAutoBtnFrame/BtnMaximam=UIButtonCustom;onClick=@OnClickBtnDecide", "DeckAutoBtnFrame/BtnMusic=UIButtonCustom;onClick=@OnClickMusic",
			"DeckAutoBtnFrame/BtnDance=UIButtonCustom;onClick=@OnClickDance", "DeckAutoBtnFrame/BtnStory=UIButtonCustom;onClick=@OnClickStory",
			"DeckAutoBtnFrame/BtnCancel=UIButtonCustom;onClick=@OnClickBtnCancel", "InputText=UIInput;onChange=@OnChangeText" },
		new[] { "SimpleDialogCtrl", "=;m_parentPanel=..", "ContainerBtn/BtnOrg0=UIButtonCustom;onClick=@OnClickButton", "ContainerBtn/BtnOrg1=UIButtonCustom;onClick=@OnClickButton",
			"ContainerBtn/BtnOrg2=UIButtonCustom;onClick=@OnClickButton", "CloseBtn=UIButtonCustom;onClick=@OnClickCloseButton" },
		new[] { "CardDetailDisp", "=;LabelList=#23",
			"CastOption/BuyBtn=UIButtonCustom;onClick=@OnPressBuy", "CastOption/LockBtn=UIButtonCustom;onClick=@OnPressLock", "CastOption/SpecialBtn=UIButtonCustom;onClick=@OnPressSpecial",
			"BtnClose=UIButtonCustom;onClick=@OnPressDecide", "MainFrame/CardFrame/Card=UIButtonCustom;onClick=@OnClickCard",
			"BtnArrowLeft=UIButton;onClick=@OnClickCursor", "BtnArrowRight=UIButton;onClick=@OnClickCursor",
			"TabButtonMng=TabButtonManager;m_firstSelectIndex=-1;m_tabSwitchActionList=TabNormal,TabAwake,TabMax" },
		ProfileLayer(),
		new[] { "ProfileInputCtrl", "InputDialog=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale",
			"InputDialog/InputLabel=UIInput;onSubmit=@OnSubmitInput;onChange=@OnChangeInput", "InputDialog/DecideBtn=UIButtonCustom;onClick=@OnClickDecide",
			"InputDialog/CancelBtn=UIButtonCustom;onClick=@OnClickCancel", "-ErrorDialog" },
		new[] { "MenuSoundSetting", "=;SliderBGM=ScrollBar0;SliderSE=ScrollBar1;SliderVoice=ScrollBar2", "ScrollBar1/TestBtn=UIButtonCustom;onClick=@OnClickTestSound",
			"ScrollBar2/TestBtn=UIButtonCustom;onClick=@OnClickTestSound" },
		new[] { "SampleMain", "BtnChangeSub=UIButtonCustom;onClick=@PressChangeSubMode", "BtnSubMenu=UIButtonCustom;onClick=@PressOpenSubMenuList",
			"SubMenuListBase/BtnClose=UIButtonCustom;onClick=@PressCloseSubMenuList", "-SubMenuListBase", "-GuardMask" },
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
		new[] { "GachaThumbnail", "=UIButtonCustom;onClick=@PressLinenap", "detailButtonRoot=UIButtonCustom;onClick=@PressDetail" },
		new[] { "GachaLinenapBase", "=;FrameRateDefault=FrameRate/FrameRateDefault;FrameRateSpecial=FrameRate/FrameRateSpecial" },
		new[] { "GachaDetailList", "=;CardDetailDispPrefab=%" },
		new[] { "CardNewbieScene", "-SkipButton",
			"SkipButton=UIButtonCustom;onClick=@OnClickSkipButton" },
		new[] { "GachaResultBase",
			"FrameFreeGacha/btnBuy=UIButtonCustom;onClick=@PressFreeGacha",
			"FrameTicketGacha/btnBuy=UIButtonCustom;onClick=@PressTicketGacha",
			"FrameJewelGacha/btnBuy=UIButtonCustom;onClick=@PressJewelGacha",
			"BtnGachaTop=UIButtonCustom;onClick=@PressToGachaTop",
			"BtnMerg=UIButtonCustom;onClick=@PressToMergScene",
			"BtnSell=UIButtonCustom;onClick=@PressToBuyScene" },
		// The shops: the item and goods rows' buttons (their click tween names the row), the jewel shop dialog's rows and its age
		// check, age confirm and result dialogs (each scales in from nothing; the shop dialog reads their close at scale zero); the
		// age check's year and month wheels scroll up and down, each cell dragging its wheel.
		new[] { "ItemShopMainBaseMain",
			"ListBase/BaseFrame/ClipPanel/ItemFrameBase/BuyBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickChangeItem",
			"RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel/ContainsBase/AdFrameBase/DetailBtn=UIButtonCustom;onClick=@OnClickCardDetail" },
		new[] { "GoodsShopMainBaseMain",
			"ListBase/BaseFrame/ClipPanel/ItemFrameBase/ChangeBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickChangeItem",
			"RimitedBase/BaseFrame/ItemBase/BgBase/ClipPanel/ContainsBase/AdFrameBase/DetailBtn=UIButtonCustom;onClick=@OnClickCardDetail" },
		new[] { "JewelDialogCtrl",
			"ItemList/ScrollViewPanel/ItemFrameBase/BuyBtn=UIButtonCustom;tweenTarget=ButtonImage;onClick=@OnClickBuy",
			"CancelBtn=UIButtonCustom;onClick=@OnClickBtnCancel",
			"CloseBtn=UIButtonCustom;onClick=@ResumeClose", "AgreementBtn=UIButtonCustom;onClick=@OnClickAgreement" },
		new[] { "ShopDialogCtrl", "-AgeCheckDialog2Base", "-AgeCheckInfoDialogBase", "-ShopInfoPanel",
			"AgeCheckDialog2Base=TweenScale;from=0,0,0;enabled=false;onFinished=@AgeCheckDialog2Base.OnFinishedScale,@OnFinishedAgeCheck",
			"AgeCheckDialog2Base=AgeCheckDialog2Ctrl",
			"AgeCheckInfoDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@AgeCheckInfoDialogBase.OnFinishedScale,@OnFinishedAgeCheckInfo",
			"AgeCheckInfoDialogBase=AgeCheckInfoDialogCtrl",
			"ShopInfoPanel/ShopInfoDialogBase=TweenScale;from=0,0,0;enabled=false;onFinished=@ShopInfoPanel/ShopInfoDialogBase.OnFinishedScale",
			"ShopInfoPanel/ShopInfoDialogBase=ShopInfoPanelCtrl" },
		new[] { "AgeCheckDialog2Ctrl",
			"BirthDayBase/YearPanel=UIScrollView;movement=Vertical", "BirthDayBase/YearPanel/FrameBase=UIDragScrollView;scrollView=..",
			"BirthDayBase/MonthPanel=UIScrollView;movement=Vertical", "BirthDayBase/MonthPanel/FrameBase=UIDragScrollView;scrollView=..",
			"DecideBtn=UIButtonCustom;onClick=@OnClickBtnDecide",
			"CancelBtn=UIButtonCustom;onClick=@OnClickBtnCancel" },
		new[] { "AgeCheckInfoDialogCtrl",
			"DecideBtn=UIButtonCustom;onClick=@OnClickDecide",
			"CancelBtn=UIButtonCustom;onClick=@OnClickCancel" },
		new[] { "ShopInfoPanelCtrl",
			"DecideBtn=UIButtonCustom;onClick=@OnClickDecide",
			"CloseBtn=UIButtonCustom;onClick=@OnClickCancel" },
		// Gifts, items and the reward quests' rows (their click tween names the row).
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
		new[] { "CharaProfileMainBaseMain", "CharaFrame/CharaTex=TweenPosition", "CharaFrame/CharaTex=TweenPosition;tweenGroup=1",
			"CharaFrame/NamePlate=TweenPosition", "CharaFrame/NamePlate=TweenPosition;tweenGroup=1",
			"ProfileInfoFrame/TabFrame/ProfileTab=UIButton;onClick=@OnClickTab", "ProfileInfoFrame/TabFrame/RecordTab=UIButton;onClick=@OnClickTab",
			"ProfileInfoFrame/ScrollPanel=ScrollViewLoopCtrl", "ProfileInfoFrame/AllowBtnL=UIButton;onClick=@ProfileInfoFrame/ScrollPanel.OnClickPageScrollBack",
			"ProfileInfoFrame/AllowBtnR=UIButton;onClick=@ProfileInfoFrame/ScrollPanel.OnClickPageScrollNext",
			"CharaFrame/NamePlate/MiniCastBtn=UIButtonCustom;onClick=@OnClickDecideMiniCast", "CharaFrame/CastViewBtn=UIButtonCustom;onClick=@OnClickCastView",
			"l2dBase=LAppModelTheatreBase;modelname=", "l2dBase=UIButton;onClick=@l2dBase.OnClickNGUI" },
		new[] { "ThumbnailBaseMain", "=TweenParam;enabled=false;onFinished=@OnFinishedScrollTween", "AllowBtnLeft=UIButton;onClick=@OnClickScrollBtnL",
			"AllowBtnRight=UIButton;onClick=@OnClickScrollBtnR", "SortModeBtn=UIButton;onClick=@OnValueChangeSortButton",
			"ThumbnailPanel/ThumbnailFrame/Thumbnail_0=UIButton;onClick=@OnClickThumbnail", "ThumbnailPanel/ThumbnailFrame/Thumbnail_1=UIButton;onClick=@OnClickThumbnail",
			"ThumbnailPanel/ThumbnailFrame/Thumbnail_2=UIButton;onClick=@OnClickThumbnail" },
		new[] { "CastTreeBaseMain", "CastTreePanel/DecideBtn=UIButtonCustom;onClick=@OnClickFooterButton", "MedalNumBtn=UIButtonCustom;onClick=@OnClickShowMedalNum",
			"RewardSnapshotPanel/CloseBtn=UIButtonCustom;onClick=@OnClickSnapshotPanelClose", "RewardJacketPanel/CloseBtn=UIButtonCustom;onClick=@OnClickJacketPanelClose" },
		new[] { "FolderTreeCtrl", "OffsetBase/BackLayer/CellBase/CellBtnBase=UIButtonCustom;onClick=@OnTapCell",
			"OffsetBase/BackLayer/CellBase/OpenSpr=UIButtonCustom;onClick=@OnTapCellOpen" },
	};

	// The Title: its tap, the download dialog's delegates, the buttons beside the tap (take-over, take-over input, terms, clean
	// cache) and its dialogs (held inactive until opened). A dialog button's click plays its child tween, whose end closes the
	// dialog: SystemDialogBase reads the button's name from the tween's parent, then runs the dialog's close callback.
	static string[] Title()
	{
		const string t = "TitleController/";
		var l = new List<string> { "Title", "TitleController=TitleController", "!TitleController", t + "m_goMainTop=UIButton;onClick=@/TitleController.SetSkipMain",
			t + "m_goMainNewuserTop=UIButton;onClick=@/TitleController.SetSkipMain",
			t + "m_downloadDisp=DownloadDispMain;OnStartDownload=@/TitleController.EventOnStartDownload;OnFinishDownload=@/TitleController.EventOnFinishDownload;OnRetryDownload=@/TitleController.EventOnRetryDownload;OnCancelDownload=@/TitleController.EventOnCancelDownload",
			t + "m_goMainBtns/TakeoverBtn=UIButton;onClick=@/TitleController.OnClickTakeover", t + "m_goMainBtns/TakeoverInputBtn=UIButton;onClick=@/TitleController.OnClickTakeoverInput",
			t + "m_goMainBtns/TermsBtn=UIButton;onClick=@/TitleController.OnClickOpenTerms", t + "m_goMainBtns/CleanCacheBtn=UIButton;onClick=@/TitleController.OnClickCleanCache",
			t + "m_TakeoverIssue/InfoDialogBase/IDTextBase/CopyBtn=UIButton;onClick=@/TitleController.OnClickCopyID",
			t + "m_TakeoverIssue/InfoDialogBase/PassTextBase/CopyBtn=UIButton;onClick=@/TitleController.OnClickCopyPASS",
			t + "m_TakeoverInput/InfoDialogBase/IDInput=UIInput", t + "m_TakeoverInput/InfoDialogBase/PassInput=UIInput", "-m_goMainBtns", "-m_goMainTop", "-m_goMainNewuserTop", "-m_TitleDialogBase", "-m_webview", "-m_TakeoverMigrated", "-m_downloadDisp" };
		foreach (var (dialog, buttons) in new[] { ("m_TakeoverSelect", "IssueBtn,InputBtn,CloseBtn"), ("m_TakeoverIssue", "RetryBtn,CloseBtn"),
			("m_TakeoverInput", "DecideBtn,CloseBtn"), ("m_TakeoverFinish", "DecideBtn"), ("m_CleanCache", "DecideBtn,CancelBtn") }) {
			foreach (string b in buttons.Split(',')) {
				l.Add(t + dialog + "/InfoDialogBase/" + b + "=UIButton;onClick=@Tween.PlayForward");
				l.Add(t + dialog + "/InfoDialogBase/" + b + "/Tween=TweenScale;enabled=false;onFinished=@/" + t + dialog + ".Close");
			}
			l.Add("-" + dialog);
		}
		return l.ToArray();
	}

	// The menu dialog's buttons (MenuDialogBaseCtrl keys them by name) and its close button.
	static string[] MenuDialogButtons()
	{
		var l = new List<string> { "MenuDialogBaseCtrl", "CloseBtn=UIButtonCustom;onClick=@OnClickBtnCancel" };
		foreach (string n in new[] { "Friend", "Profile", "Item", "Shop", "Record", "Album", "Trophy", "Invite", "Campaign", "Help", "Inquiry", "Option", "CastTree" })
			l.Add("MenuList/ScrollViewPanel/" + n + "Btn=UIButtonCustom;onClick=@OnClickBtn" + n);
		return l.ToArray();
	}

	// The music select's buttons: the part panels and the event play start the chosen part (the code reads the button's name), the
	// download, the rewards and ranking, the difficulty, the mode, the drum's cursors (ButtonCursorU/D by name) and the event's banner.
	static string[] SelRhythmMusicalButtons()
	{
		const string bar = "ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/";
		var l = new List<string> { "Rhythm.SelRhythmMusicalController", bar + "ContainerMenuSub/ButtonDownLoad=UIButtonCustom;onClick=@OnClickDownloadButton",
			bar + "ContainerMenuSub/ButtonEventPlay3=UIButtonCustom;onClick=@ButtonDecideMusical", bar + "ContainerMenuSub/ButtonReward_5=UIButtonCustom;onClick=@ButtonOpenRewardWindow",
			bar + "ButtonDifficulty=UIButtonCustom;onClick=@ButtonChangeDifficulty", "ButtonMode=UIButtonCustom;onClick=@ButtonChangeMode",
			"ContainerSelector/ContainerCursor/ContainerCursorU/ButtonCursorU=UIButtonCustom;onClick=@ButtonUDCursor",
			"ContainerSelector/ContainerCursor/ContainerCursorD/ButtonCursorD=UIButtonCustom;onClick=@ButtonUDCursor", "EventBannerFrame/EventBanner=UIButton;onClick=@ButtonEventBanner" };
		for (int i = 0; i < 4; i++) l.Add(bar + "ContainerMenuSub/SpritePartPanel" + i + "=UIButtonCustom;onClick=@ButtonDecideMusical");
		return l.ToArray();
	}

	// The drama event's top (its parts found by name, ComponentCtrl): the top panel with the points, the next reward and the next drama,
	// and the drama select panel whose cell (a template for each drama) opens its drama.
	static string[] TypeDramaParts()
	{
		const string top = "TopPanel/", tgt = top + "TargetEvPtBase/TargetEvPtBaseSpr/", next = top + "StartDramaBase/", cell = "SelectPanel/ScrollPanel/CellBase/";
		var l = new List<string> { "TypeDramaBase", "TopPanel=UIPanel", top + "NumTotalEvPtLabel=UILabel", top + "NumRankingLabel=UILabel", top + "RankingBaseSpr=UISprite",
			top + "RewardInfoTex=UITexture", top + "TargetEvPtBase=SystemSearchObject", tgt + "NumTargetEvPtLabel=UILabel", tgt + "RewardTex=UITexture",
			tgt + "RewardNameLabel=UILabel", tgt + "RewardNumLabel=UILabel", tgt + "CompleteBaseSpr=UISprite", top + "StartDramaBase=SystemSearchObject",
			next + "NameNextDramaLabel=UILabel", next + "NumNextDramaEvPtLabel=UILabel", next + "NumAllClearLabel=UILabel", next + "ClearBaseSpr=UISprite",
			next + "StartDramaBtn=UIButtonCustom;onClick=@OnClickStartDrama", "SelectPanel=UIPanel;alpha=0", "SelectPanel/ScrollPanel=UIPanel", "SelectPanel/ScrollPanel=UIScrollView",
			"SelectPanel/ReturnBtn=UIButtonCustom;onClick=@OnClickReturn", "SelectPanel/AllowBtnL=UIPanel", "SelectPanel/AllowBtnL/Btn=UIButtonCustom;onClick=@OnClickScrollLeft",
			"SelectPanel/AllowBtnR=UIPanel", "SelectPanel/AllowBtnR/Btn=UIButtonCustom;onClick=@OnClickScrollRight", "-" + cell.TrimEnd('/') };
		foreach (string n in new[] { "LineSpr", "UnknownBaseSpr", "LockIconSpr", "NewIconSpr" }) l.Add(cell + n + "=UISprite");
		foreach (string n in new[] { "UnknownInfoLabel", "UnknownTitleLabel", "TitleDramaNameLabel", "DramaNameBase/DramaNameLabel" }) l.Add(cell + n + "=UILabel");
		l.Add(cell + "OpenDramaBtn=UIButtonCustom;onClick=@OnClickOpenDrama");
		foreach (string n in new[] { "OpenDramaBtnSpr=UISprite", "OpenDramaBtnSepalatorSpr=UISprite", "OpenDramaBtnLabel=UILabel", "OpenDramaBtnTitleLabel=UILabel" }) l.Add(cell + "OpenDramaBtn/" + n);
		return l.ToArray();
	}

	// A ranking panel's own parts, then its list's cell (a ranked player's row: rank, name, player rank, points, leader card's icon) and list
	// (placed off its panel's centre, as an empty list's wait for its scroll view needs).
	static string[] RankingCells(string owner, params string[] parts)
	{
		const string cell = "ScrollListBuilder/Cell/";
		var l = new List<string> { owner };
		l.AddRange(parts);
		foreach (string n in new[] { "BgSpr", "RankingSpr", "OwnFrameSpr" }) l.Add(cell + n + "=UISprite");
		foreach (string n in new[] { "RankingLabel", "NameLabel", "RankNumLabel", "EvPtNumLabel" }) l.Add(cell + n + "=UILabel");
		l.AddRange(new[] { cell + "IconTex=UITexture", cell + "IconTex/LoadingIcon", "ScrollListBuilder=UnityEngine.Transform;localPosition=0,-40,0", "ScrollListBuilder=ScrollListBuilder" });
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
		// Each mode's footer frame holds its decide button (DecideBtnList by CardListCtrl.MODE); the sort order button, the page arrows.
		string[] frames = { "SettingTableShowFrame", "SettingDeckChgFrame", "SettingDeckChgFrame", "SettingMergChgBaseFrame", "SettingMergChgTgtFrame",
			"SettingAwakeChgBaseFrame", "SettingAwakeChgBaseFrame", "SettingBuyChgBaseFrame", "SettingTableShowFrame", "SettingTableShowFrame" };
		l.Add("=;DecideBtnList=" + string.Join(",", Array.ConvertAll(frames, f => "FooterFrame/" + f + "/BtnDecide")));
		foreach (string f in new HashSet<string>(frames)) l.Add("FooterFrame/" + f + "/BtnDecide=UIButtonCustom;onClick=@PressCardDecide");
		l.Add("SortModeFrame/Container=UIButtonCustom;onClick=@PressSortModeChange");
		l.Add("BtnArrowLeft=UIButtonCustom;onClick=@PressPageChange");
		l.Add("BtnArrowRight=UIButtonCustom;onClick=@PressPageChange");
		return l.ToArray();
	}

	// The etc. menu: options and friends. A scene without its own scene controller holds the stand-alone one, whose update system
	// runs the friend list's ScrollListBuilder; the list sits below its panel's origin, and its cell holds these named parts: a
	// friend's frame with its two buttons, and the sub frame (the pending list's first and last rows, the search's last) with its own.
	static string[] EtcMenu()
	{
		var l = new List<string> { "EtcMenu", "MenuCommonDisp=MenuCommonDisp", "UI Root (2D)/EtcMenuMain=EtcMenuMainController",
			"UI Root (2D)/OptionMenuPanel=OptionMenuController;m_optionWindow=m_optionWindow0,m_optionWindow1;m_switchCtr=m_optionWindow0/SpriteSwitchBase0/Switch,m_optionWindow0/SpriteSwitchBase1/Switch,m_optionWindow1/SpriteSwitchBase2/Switch,m_optionWindow1/SpriteSwitchBase3/Switch,m_optionWindow1/SpriteSwitchBase4/Switch",
			"UI Root (2D)/FriendMenuPanel=FriendMainController", "ScrollListBuilderStandAloneController=ScrollListBuilderStandAloneController",
			"ScrollListBuilderStandAloneController/guardMaskLayer/Mask=UITexture", "UI Root (2D)/FriendMenuPanel/InfoPanel/ScrollListBuilder/ScrollListBuilderBase=UnityEngine.Transform;localPosition=0,-40,0",
			"-OptionMenuPanel", "-FriendMenuPanel" };
		l.AddRange(OptionButtons());
		const string c = "UI Root (2D)/FriendMenuPanel/InfoPanel/ScrollListBuilder/ScrollListBuilderBase/Cell/";
		foreach (string n in new[] { "RankLabel", "TitleLabel", "DetailLabel", "RimitLabel", "LabelMainCharaLevel" }) l.Add(c + "InfoFrameMain/" + n + "=UILabel");
		foreach (string n in new[] { "SpriteNew", "SpriteMainCharaPanel" }) l.Add(c + "InfoFrameMain/" + n + "=UISprite");
		l.Add(c + "InfoFrameMain/SpriteMainCharaIcon=UITexture");
		l.Add(c + "InfoFrameMain/SpriteMainCharaIcon/LoadingIcon");
		l.Add(c + "InfoFrameMain=UISprite");
		l.Add(c + "InfoFrameSub=UISprite");
		l.Add(c + "InfoFrameSub/SubPanel=UISprite");
		l.AddRange(FriendMenuButtons());
		foreach (string n in new[] { "Left", "Right", "Sub" }) {
			string b = n == "Sub" ? "InfoFrameSub/SubButton" : "InfoFrameMain/" + n + "Btn";
			l.Add(c + b + "=UIButtonCustom");
			l.Add(c + b + "/" + n + "ButtonImage=UISprite");
			l.Add(c + b + "/" + n + "ButtonLabel=UILabel");
		}
		return l.ToArray();
	}

	// The friend screen's buttons and its window's tween, wired to FriendMainController (the handlers read the button's name); the
	// list cells' buttons are wired by the code (OnInitCellInfo).
	static string[] FriendMenuButtons()
	{
		const string f = "UI Root (2D)/FriendMenuPanel", m = "@/" + f + ".";
		var l = new List<string>();
		foreach (string n in new[] { "TabHave", "TabPending", "TabSearch" }) l.Add(f + "/" + n + "=UIButton;onClick=" + m + "OnClickTab");
		l.Add(f + "/SearchPanel/BaseSprite/AutoSearchButton=UIButtonCustom;onClick=" + m + "OnClickSearchButton");
		l.Add(f + "/SearchPanel/BaseSprite/SearchInputPanel/InputSearchButton=UIButtonCustom;onClick=" + m + "OnClickSearchButton");
		l.Add(f + "/SearchPanel/BaseSprite/PublicIdPanel/CopyButton=UIButtonCustom;onClick=" + m + "OnClickCopyPublicId");
		l.Add(f + "/ResultPanel/CenterButton=UIButtonCustom;onClick=" + m + "OnClickResultButton");
		l.Add("-CmnWindowPanel");
		foreach (string n in new[] { "LeftBtn", "RightBtn", "CenterBtn" }) l.Add(f + "/CmnWindowPanel/BaseSprite/" + n + "=UIButtonCustom;onClick=" + m + "OnClickWindowButton");
		l.Add(f + "/CmnWindowPanel/BaseSprite=TweenScale;from=0,0,0;enabled=false;onFinished=" + m + "OnFinishedWindowScale");
		return l.ToArray();
	}

	// The sound test's buttons: seven tests, and each panel's play and cursor buttons (the handlers read the panel's name).
	static string[] SoundTest()
	{
		var l = new List<string> { "SoundTest", "SoundTestController=SoundTestController" };
		for (int i = 1; i <= 7; i++) l.Add("SoundTestController/BtnTest" + i + "=UIButton;onClick=@/SoundTestController.OnClickTest" + (i > 1 ? i.ToString() : ""));
		foreach (string p in new[] { "_PanelSE", "_PanelVoice", "_PanelBGM" }) {
			l.Add("SoundTestController/" + p + "/BtnPlay=UIButton;onClick=@/SoundTestController.OnClickPlay");
			l.Add("SoundTestController/" + p + "/BtnCursor=UIButton;onClick=@/SoundTestController.OnClickCursor");
		}
		return l.ToArray();
	}

	// The second sound test: the archive list (its entries the code makes and wires), the cue list (entries named by index), the
	// server popup and the buttons; the lists and the loading mask start hidden.
	static string[] SoundTest2()
	{
		const string c = "SoundTest2Controller/", at = "=UIButton;onClick=@/SoundTest2Controller.";
		var l = new List<string> { "SoundTest2", c.TrimEnd('/') + "=SoundTest2Controller;m_FileSelectListGrid=m_FileSelectList/Grid;BaseWrapContent=m_SESelectList/Panel/WrapContent",
			c + "m_popupListIP=UIPopupList;items=[\"intra\",\"intra2\",\"cloud\",\"QA\"];mSelectedItem=intra", c + "BtnFileList" + at + "OnClickDispCpkFileList",
			c + "BtnSetting" + at + "OnClickSettingCpk", c + "BtnSeList" + at + "OnClickDispSeList", c + "BtnClear" + at + "OnClickClearSeList",
			c + "BtnPlay" + at + "OnClickPlay", c + "BtnStop" + at + "OnClickStop", c + "BtnCursorL" + at + "OnClickCursorL", c + "BtnCursorR" + at + "OnClickCursorR",
			c + "m_SESelectList/BtnClose" + at + "OnClickCloseSeList", c + "m_SESelectList/ScrollBar=UIScrollBar;onChange=@/SoundTest2Controller.OnValueChangeScroll",
			"-m_FileSelectList", "-m_SESelectList", "-m_maskObj" };
		for (int i = 0; i < 8; i++) l.Add(c + "m_SESelectList/Panel/WrapContent/" + i + at + "OnClickSeList");
		return l.ToArray();
	}

	// The gacha effect test: six popups (rarity, board, flip effect, spotlight, panels, gacha type) and its two buttons.
	static string[] GachaTest()
	{
		const string m = "GachaTestController/Menu/";
		return new[] { "GachaTest", "GachaTestController=GachaTestController;m_popupList=Menu/Rarity,Menu/Board,Menu/Mekuri,Menu/Spot,Menu/Num,Menu/Type",
			m + "Rarity=UIPopupList;items=[\"UR\",\"SR\",\"R\",\"N&R\",\"N\",\"Random\"];mSelectedItem=UR", m + "Board=UIPopupList;items=[\"Board-ON\",\"Board-OFF\"];mSelectedItem=Board-OFF",
			m + "Mekuri=UIPopupList;items=[\"0\",\"1\",\"2\"];mSelectedItem=0", m + "Spot=UIPopupList;items=[\"Spot-ON\",\"Spot-OFF\"];mSelectedItem=Spot-OFF",
			m + "Num=UIPopupList;items=[\"1\",\"5\",\"10\"];mSelectedItem=1", m + "Type=UIPopupList;items=[\"Free\",\"Jewel\"];mSelectedItem=Free",
			m + "BtnGacha=UIButton;onClick=@/GachaTestController.StartGacha", m + "BtnNewCast=UIButton;onClick=@/GachaTestController.StartNewCast" };
	}

	// The rhythm test's bars and their step buttons (the handler reads the button's and its bar's names), start, the two info buttons,
	// the camera start-time buttons, the combo border inputs and the lead character popup of the option dialog.
	static string[] RhythmTestButtons()
	{
		const string r = "RhythmTestController/", at = "=UIButton;onClick=@/RhythmTestController.";
		var l = new List<string> { r + "ButtonPlay" + at + "OnClickStartTest", r + "ButtonInfo" + at + "OnClickInfo", r + "ButtonInfo2" + at + "OnClickInfo2",
			r + "ScrollBarRamdom/ButtonRamdom" + at + "OnClickScrollCursor",
			r + "DialogPanelSimple2/Dialog/ContainerOption/PopupMainChara=UIPopupList;items=[\"-\",\"1\",\"2\",\"3\",\"4\",\"5\",\"6\",\"7\"];onChange=@/RhythmTestController.OnValueChangePopupByMainChara" };
		foreach (string b in new[] { "ScrollBarOffset", "ScrollBarStartTime", "ScrollBarRamdom" }) {
			l.Add(r + b + "=UIScrollBar;onChange=@/RhythmTestController.OnValueChangeScroll");
			foreach (string n in new[] { "ButtonL", "ButtonR", "ButtonClear" }) l.Add(r + b + "/" + n + at + "OnClickScrollCursor");
		}
		foreach (string n in new[] { "ButtonA", "ButtonB", "ButtonC" }) l.Add(r + "ContainerFrameSet/" + n + at + "OnClickFrameSet");
		for (int i = 1; i <= 4; i++) l.Add(r + "ComboList/Combo" + i + "/EditBase=UIInput;label=Label;onChange=@/RhythmTestController.OnChangePresentText");
		return l.ToArray();
	}

	// The options' two windows (sound and notices; the musical's effects) switched by their tabs, and their buttons: a reset button in
	// "DialogN" (N: what it resets, OnClickReset), the effects' rows "SpriteSwitchBaseN" that explain themselves (OnClickInfoFrame).
	static string[] OptionButtons()
	{
		const string o = "UI Root (2D)/OptionMenuPanel/", at = "=UIButtonCustom;onClick=@/UI Root (2D)/OptionMenuPanel.";
		var l = new List<string> { o + "PanelTab/ContainerTabs=TabButtonManager;m_tabSwitchActionList=TabSound,TabMusical",
			o + "m_optionWindow0/Dialog1/ResetBtn" + at + "OnClickReset", o + "m_optionWindow1/Dialog0/ResetBtn" + at + "OnClickReset",
			o + "m_optionWindow1/EffectOffBtn" + at + "OnClickEffectOff", o + "m_optionWindow1/TimingBtn" + at + "OnClickTiming" };
		for (int i = 2; i < 5; i++) l.Add(o + "m_optionWindow1/SpriteSwitchBase" + i + "=UIButton;onClick=@/UI Root (2D)/OptionMenuPanel.OnClickInfoFrame");
		return l.ToArray();
	}

	// The help window: its frames are copies of the two templates it holds (inactive; a page's frame clips it to its closed height, a
	// tap on it opens it, its inner button shows only where the page has a button_action), a frame's opening runs on its TweenParam;
	// its close button and scroll bar.
	static string[] HelpWindow()
	{
		return new[] { "HelpMainController", "=;FrameObjectS=Templates/FrameS;FrameObjectL=Templates/FrameL", "Templates/FrameS=UIPanel;mClipping=SoftClip;mClipRange=0,0,920,44",
			"Templates/FrameS/InfoFrame=UIButton;onClick=@OnClickHelpButton",
			"Templates/FrameS/InfoFrame/InfoBtn=UIButtonCustom;onClick=@OnClickInternalButton", "-Templates", "-Templates/FrameS/InfoFrame/InfoBtn",
			"=TweenParam;enabled=false;onFinished=@OnFinishedTween", "Dialog=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale",
			"Dialog/CloseBtn=UIButtonCustom;onClick=@CloseWindow", "Dialog/ScrollBar=UIScrollBar;onChange=@OnValueChangeScroll" };
	}

	// The profile layer (hidden until opened): its fade (closing it at 0), its return button (the plane's tabs back to the first, then
	// the fade out), the tabs, the panels' fades, and the edit buttons, whose press tween names the field to edit (OnClickEditBtn reads
	// UITweener.current's parent).
	static string[] ProfileLayer()
	{
		var l = new List<string> { "ProfileCtrl", "-", "=TweenAlpha;from=0;enabled=false;onFinished=@OnFinishedAlpha", "ProfilePlaneBase=ProfilePlaneBaseMain",
			"ProfilePlaneBase/ReturnBtn=UIButtonCustom;onClick=@ProfilePlaneBase.OnClickReturn,@OnClickReturn", "-InputDialogBase", "-ConnectGuardMask" };
		const string p = "ProfilePlaneBase/InfoFrame/", b = "=UIButtonCustom;onClick=@ProfilePlaneBase/";
		foreach (string t in new[] { "ProfileTab", "CommentTab", "InviteTab" }) l.Add(p + "TabFrame/" + t + "=UIButton;onClick=@ProfilePlaneBase.OnClickTab");
		foreach (string t in new[] { "ProfileInfo", "CommentInfo", "Invite" })	// the first panel fades out forward, the others in; they start hidden
			l.Add(p + "StatusFrame/" + (t == "Invite" ? "InviteBase" : t + "Base") + "=TweenAlpha;" + (t == "ProfileInfo" ? "from=1;to=0" : "from=0;to=1")
				+ ";enabled=false;onFinished=@ProfilePlaneBase.OnFinishedAlpha" + t);
		l.Add("-" + p + "StatusFrame/CommentInfoBase");
		l.Add("-" + p + "StatusFrame/InviteBase");
		foreach (string e in new[] { "ProfileInfoBase/NameBase/NameChangeBtn", "ProfileInfoBase/NameBase/NameCharaChangeBtn", "ProfileInfoBase/EditBase/CommentChangeBtn",
			"CommentInfoBase/GoMessageEditBase/GoMsgChangeBtn", "CommentInfoBase/WelcomeMessageEditBase/WelcomeMsgChangeBtn" }) {
			l.Add(p + "StatusFrame/" + e + b + "InfoFrame/StatusFrame/" + e + "/Tween.PlayForward");
			l.Add(p + "StatusFrame/" + e + "/Tween=TweenScale;enabled=false;onFinished=@ProfilePlaneBase.OnClickEditBtn");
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
		l.Add("=BoxCollider2D;size=1136,1136");
		l.Add("=TweenParam;from=1,1,1;to=1.1,1.1,1;style=PingPong");
		l.Add("=TweenParam;from=1,1,1;to=1,1.05,1;style=PingPong");
		for (int i = 0; i < 30; i++) l.AddRange(SeatColliders("visitorLines" + i / 10 + "/chair_" + i + "/Visitor_" + i));
		return l.ToArray();
	}

	// What DragHitFruit finds under a touch (Physics2D; the Menu scene's UI camera sees the screen in pixels): the stage (TheaterMain)
	// and, on it, a visitor and the drop grown above the visitor's head (Visitor_N/Fruit). TheaterMain's two pulses scale the drops and
	// the visitors (UpdateEffectFruit, UpdateEffectVisitor).
	static string[] SeatColliders(string visitor)
	{
		return new[] { visitor + "=BoxCollider2D;size=60,60", visitor + "/Fruit=UnityEngine.Transform;localPosition=0,80,0", visitor + "/Fruit=BoxCollider2D;size=60,60" };
	}

	// The theatre menu: its circle opens and closes it (the first item's scale tween ends both ways).
	static string[] TheaterMenu()
	{
		return new[] { "TheaterMenuMain", "LeftAnchor/MenuBase=UIButton;onClick=@OnClickMenu", "LeftAnchor/MenuBase/Menu00Base=TweenScale;from=0,0,0;enabled=false;onFinished=@OnOpenFinished" };
	}

	// The home theatre's menu items close the menu as they hand the theatre on to a mode of MenuController: the layout, the friends'
	// theatres, the visitors' list, the backstage.
	static string[] TheaterMenuItems()
	{
		const string t = "UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMenuMain";
		var l = new List<string> { t + "=TheaterMenuMain" };
		string[] modes = { "OnClickLayout", "OnClickFriendGo", "OnClickMarkList", "OnClickBackstage" };
		for (int i = 0; i < modes.Length; i++)
			l.Add(t + "/LeftAnchor/MenuBase/Menu0" + i + "Base=UIButton;onClick=@/" + t + ".OnClickMenuChangeMode,@/UI Root (2D)/Camera/MenuController." + modes[i]);
		return l.ToArray();
	}

	// The home theatre's lists of theatres to visit (friends', visitors'): a dialog that scales in and out, its close button, and a cell
	// whose visit button the code wires (OnSettingInitScrollList); the list sits below its panel's origin.
	static string[] VisitList(string type, string list, string icon)
	{
		string c = list + "/ScrollListBuilderBase/Cell/";
		return new[] { type, "=TweenScale;from=0,0,0;enabled=false;onFinished=@OnFinishedScale", "CloseBtn=UIButtonCustom;onClick=@OnClickBtnCancel",
			list + "/ScrollListBuilderBase=UnityEngine.Transform;localPosition=0,-40,0", c + "IconTex=UITexture", c + "IconTex/LoadingIcon", c + icon + "=UISprite",
			c + "LabelName=UILabel", c + "LabelRank=UILabel", c + "LabelMsg=UILabel", c + "VisitBtn=UIButtonCustom" };
	}

	// The layout's places for an interior piece on the wall or the floor of the home theatre, as LayoutMain shows them (SetDispSelectPlaceBtn):
	// PlaceA holds the wall places 0-3, PlaceB and PlaceC the floor places 4-7 and 8-11 (LayoutMain.placeMessage); a button's name
	// ends in its place.
	static string[] LayoutPlaces()
	{
		const string f = "UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterMain/FloorObjects/SelectPlaceBtn/";
		var l = new List<string> { "-PlaceA", "-PlaceB", "-PlaceC" };
		for (int i = 0; i < 12; i++) {
			string p = i < 4 ? "PlaceA" : i < 8 ? "PlaceB" : "PlaceC";
			l.Add(f + p + "/" + p + "_" + i + "=UIButton;onClick=@/UI Root (2D)/Camera/MenuController/m_menuPanel/TheaterLayoutMain.OnClickedSelectPlaceBtn");
		}
		return l.ToArray();
	}

	// The layout screen: its tabs ("Name_TAB"), the avatar frame its list clones ("avatorFrame_N_IDX"), the filter and page arrows, the
	// header's decide, cancel and look buttons and the interior panel's next and cancel buttons.
	static string[] Layout()
	{
		var l = new List<string> { "LayoutMain", "AvatorSelect/LayoutPanel/LayoutFrame=UIButton;onClick=@OnDecideAvator", "AvatorSelect/LayoutPanel=TweenParam;enabled=false;onFinished=@OnFinishedScrollTween",
			"AvatorSelect/CoverPanel/FilterBtn=UIButton;onClick=@OnClickFilterButton", "AvatorSelect/CoverPanel/ArrowBtn_0=UIButton;onClick=@OnClickPageScroll",
			"AvatorSelect/CoverPanel/ArrowBtn_1=UIButton;onClick=@OnClickPageScroll", "Header/BtnDecide=UIButton;onClick=@OnClickBtnDecide", "Header/BtnCancel=UIButton;onClick=@OnClickBtnCancel",
			"Header/BtnLook=UIButton;onClick=@OnClickBtnLook", "InteriorInfo/BtnNext=UIButton;onClick=@OnClickBtnNext", "InteriorInfo/BtnCancel=UIButton;onClick=@OnClickBtnCancel" };
		foreach (string t in new[] { "TabStage_0", "TabWall_1", "TabFloor_2", "TabChair_3", "TabInterior_4" }) l.Add("AvatorSelect/" + t + "=UIButton;onClick=@OnClickTab");
		return l.ToArray();
	}

	// The backstage's three doors, a tap on each reaching OnClickDoor (BackstageMain: Door_N/Background plays "Open" and "Close"), one frame each.
	static string[] BackstageDoors()
	{
		var l = new List<string> { "BackstageMain", "-TensionMaxDialog" };
		for (int i = 0; i < 3; i++) l.Add("Door_" + i + "=UIButton;onClick=@OnClickDoor");
		for (int i = 0; i < 3; i++)
			l.Add("Door_" + i + "/Background=NGUISpriteAnimation;animSet=[{\"name\":\"Open\",\"animParam\":[{\"spriteName\":\"theatre_door_open\"}]},{\"name\":\"Close\",\"animParam\":[{\"spriteName\":\"theatre_door_close\"}]}]");
		return l.ToArray();
	}

	// A visitor's sprite clips (VisitorMain.PlayAnimation: type_direction_action or type_spin), one frame each, and its hit, idle and
	// drop tweens (tweenGroup 1, 2, 3), the hit's end chaining the idle.
	static string[] VisitorClips()
	{
		var l = new List<string>();
		foreach (string t in new[] { "a", "b", "c" })
			foreach (string n in new[] { "angle_idle", "angle_turn", "angle_smile", "angle_get", "back_idle", "back_turn", "back_smile", "back_get", "spin" })
				l.Add("{\"name\":\"" + t + "_" + n + "\",\"animParam\":[{\"spriteName\":\"" + t + "_" + n + "\"}]}");
		return new[] { "VisitorMain", "=NGUISpriteAnimation;animSet=[" + string.Join(",", l) + "]",
			"=TweenScale;tweenGroup=1;enabled=false;onFinished=@OnFinishedHitExecTween", "=TweenScale;tweenGroup=2;enabled=false", "=TweenScale;tweenGroup=3;enabled=false" };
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
			LoadPlayer();
			Open(scene);
		}
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				switch (words[0]) {
				case "tap": Console.WriteLine(Tap(line.Trim().Substring(4).Trim())); break;
				case "type": Console.WriteLine(TypeLine(line.Trim().Substring(4).Trim())); break;
				case "touch": {
					string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Touch(new Vector2(float.Parse(a[1]), float.Parse(a[2])), a.Length > 3 ? int.Parse(a[3]) : 1);
					break;
				}
				case "swipe": {
					string[] a = line.Trim().Split(' ', 6, StringSplitOptions.RemoveEmptyEntries);
					string[] on = a.Length > 5 ? SwipePaths(a[5]) : new string[2];
					Console.WriteLine(Swipe(new Vector2(float.Parse(a[1]), float.Parse(a[2])), new Vector2(float.Parse(a[3]), float.Parse(a[4])), on[0], on[1]));
					break;
				}
				case "frames": Frames(int.Parse(words[1])); break;
				case "show": Console.Write(Show()); break;
				case "gui": EngineHost.PressGUI(line.Trim().Substring(4).Trim()); Frames(2); break;
				case "guitype": GuiType(words[1], words.Length > 2 ? words[2] : ""); Frames(2); break;
				case "quit": Application.Quit(); GameServer.Server.Stop(); return 0;
				default: Console.WriteLine("commands: tap PATH | type PATH TEXT | touch X Y [FRAMES] | swipe X1 Y1 X2 Y2 [PATH [ONTO]] | gui TEXT | guitype CURRENT TEXT | frames N | show | quit"); break;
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
		// The server stand-in and the client's HTTP share this process's thread pool: enough threads from the start that a burst
		// of requests (a master update beside asset loads) is not left waiting past the client's timeouts while the pool grows.
		System.Threading.ThreadPool.SetMinThreads(32, 32);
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

	// The player's data, as the Title requests it before it leaves for the menus, and the musicals, as the music select requests
	// them and leaves its choice (the screens --scene opens read them; a rhythm play reports to the chosen musical).
	public static void LoadPlayer()
	{
		RequestManager r = MonoSingleton<RequestManager>.GetInstance();
		r.RequestPlayerState(true, true, true, true); r.RequestCharacterDataList(true, true, true); r.RequestCardList(true, true, true); r.RequestGetDeckList(true, true, true);
		r.RequestMusicalList(true, true, true);
		for (int i = 0; i < 3000 && r.GetIsRequesting(); i++) Frames(1);
		Rhythm.RhythmRamData.GetInstance().playMusicalId = Singleton<UserStatus>.GetInstance().musicalGameDataList.Select(m => m.mm_mstID).FirstOrDefault();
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

	// Runs frames; game time runs at most four times ahead of real time, so the code's own timeouts hold. Real time the game
	// lagged behind (waiting for the next command, slow frames) is not caught up in a burst: that would run out those timeouts
	// (e.g. the HTTP connector's 15 game seconds) while a request is on its way.
	static double behind;
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			double ahead = Time.time / 4.0 - (clock.Elapsed.TotalSeconds - behind);
			if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else behind -= ahead;
			EngineHost.Frame();
		}
	}

	// A click on the object at PATH, as NGUI's UICamera sends it.
	public static string Tap(string path)
	{
		GameObject go = Find(path);
		if (go == null || !go.activeInHierarchy) return "no active object at " + path;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return "tapped " + path;
	}

	// A message of NGUI's UICamera to the object under the touch (that pressed and dragged another, for a drop; a drag's move is also
	// the touch's delta, as a scroll view reads it).
	static void Notify(GameObject go, string message, object arg, GameObject dragged = null)
	{
		UICamera.currentTouchID = -1;
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = go, pressed = dragged ?? go, dragged = dragged ?? go, delta = arg is Vector2 d ? d : Vector2.zero };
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

	// A swipe over the screen from one point to another in ten frames; with PATH, also NGUI's press, drags and release on the object there,
	// and with ONTO, the release over that object: NGUI's drop (OnDrop there, with the dragged object).
	public static string Swipe(Vector2 from, Vector2 to, string path, string onto = null)
	{
		GameObject go = path == null ? null : Find(path), drop = onto == null ? null : Find(onto);
		if (path != null && (go == null || !go.activeInHierarchy)) return "no active object at " + path;
		if (onto != null && (drop == null || !drop.activeInHierarchy)) return "no active object at " + onto;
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
		if (drop != null) Notify(drop, "OnDrop", go, go);
		Frames(1);
		return "swiped" + (go != null ? " " + path : "") + (drop != null ? " onto " + onto : "");
	}

	// "PATH [ONTO]", where the paths may hold spaces: the whole, if it names an object, else the first split whose two parts do.
	static string[] SwipePaths(string rest)
	{
		if (Find(rest) == null)
			for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
				if (Find(rest.Substring(0, i)) != null && Find(rest.Substring(i + 1)) != null) return new[] { rest.Substring(0, i), rest.Substring(i + 1) };
		return new[] { rest, null };
	}

	// TEXT typed into the text field that holds CURRENT on a screen drawn in code (at its next pass); "" names an empty field.
	public static void GuiType(string current, string text)
	{
		EngineHost.TypeGUI(current == "\"\"" ? "" : current, text);
	}

	// A UIInput's value, then submit.
	public static string Type(string path, string text)
	{
		GameObject go = Find(path);
		UIInput[] inputs = go != null ? go.GetComponents<UIInput>() : new UIInput[0];
		if (inputs.Length == 0) return "no input at " + path;
		UIInput input = inputs[0];
		input.value = text;
		input.Submit();
		return "typed into " + path;
	}

	// "PATH TEXT", where the path may hold spaces: the longest leading part that names an object with a UIInput.
	static string TypeLine(string rest)
	{
		for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1)) {
			GameObject go = Find(rest.Substring(0, i));
			if (go != null && go.GetComponent<UIInput>() != null) return Type(rest.Substring(0, i), i < rest.Length ? rest.Substring(i + 1) : "");
		}
		return "no input at " + rest;
	}

	// The active objects, with their labels' text, sprite names, bars', toggles' and popups' values; "[tap]" marks those a tap reaches
	// (a component takes OnClick); a second object at a path already listed shows as "PATH #2" (and so on), the form Find takes.
	// Then what the sound sources play (cue sheet/cue, or file) and the texts of a screen drawn in code.
	public static string Show()
	{
		var sb = new StringBuilder();
		var seen = new Dictionary<string, int>();
		foreach (GameObject root in EngineHost.Roots) Show(root.transform, root.name, sb, seen);
		List<string> sound = CriWareHost.Playing();
		if (sound.Count > 0) sb.Append("sound: ").AppendLine(string.Join(" | ", sound));
		if (EngineHost.GUITexts.Count > 0) sb.Append("gui: ").AppendLine(string.Join(" | ", EngineHost.GUITexts.Select(t => t == "" ? "\"\"" : t)));	// (an empty field as "")
		return sb.ToString();
	}

	static void Show(Transform t, string path, StringBuilder sb, Dictionary<string, int> seen)
	{
		if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero) return;	// (a dialog scaled to nothing is closed)
		seen[path] = seen.TryGetValue(path, out int n) ? n + 1 : 1;
		sb.Append(path);
		if (n > 0) sb.Append(" #").Append(n + 1);	// another object at the same path (copies of one template keep its name)
		if (EngineHost.Receiver(t.gameObject, "OnClick") != null) sb.Append("  [tap]");
		foreach (UILabel label in t.GetComponents<UILabel>()) sb.Append("  label: \"").Append(label.text).Append('"');
		foreach (UISprite sprite in t.GetComponents<UISprite>()) sb.Append("  sprite: ").Append(sprite.spriteName);
		foreach (UIProgressBar bar in t.GetComponents<UIProgressBar>()) sb.Append("  value: ").Append(bar.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		foreach (UIToggle toggle in t.GetComponents<UIToggle>()) sb.Append("  checked: ").Append(toggle.value);
		foreach (UIPopupList popup in t.GetComponents<UIPopupList>()) sb.Append("  selected: ").Append(popup.value);
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			Show(c, path + "/" + c.name, sb, seen);
		}
	}

	// The object at PATH; "PATH #N": the Nth active object at that path, in the order show lists them.
	public static GameObject Find(string path)
	{
		int k = path.LastIndexOf(" #");
		if (k < 0 || !int.TryParse(path.Substring(k + 2), out int n)) return GameObject.Find(path);
		foreach (GameObject root in EngineHost.Roots) { GameObject g = Nth(root.transform, root.name, path.Substring(0, k), ref n); if (g != null) return g; }
		return null;
	}

	static GameObject Nth(Transform t, string path, string want, ref int n)
	{
		if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero) return null;	// (counted as show lists them)
		if (path == want && --n == 0) return t.gameObject;
		for (int i = 0; i < t.childCount; i++) { GameObject g = Nth(t.GetChild(i), path + "/" + t.GetChild(i).name, want, ref n); if (g != null) return g; }
		return null;
	}
}
