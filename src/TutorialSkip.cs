/*
 * Scene controller that runs a fixed series of server requests to move the player's tutorial state
 * forward and then reopen the Title scene. The scene main starts at once. On each OnUpdateScene
 * pass where RequestManager reports no request in progress, the step chosen by count runs and
 * count goes up by one. The steps fetch player and master data, send push approval, create the
 * player if needed, load the player's collections, finish story 101, set a name, move the tutorial
 * main ID from MAIN001 to MAIN007, create a deck with a leader, and finally load Title.
 */
using UnityEngine;

public class TutorialSkip : SceneCtrlBase
{
	public UILabel stateLabel;
	int count;

	protected override void OnInitScene()
	{
		StartSceneMain();    // すぐにScene処理を開始させる
			
		count = 0;
	}
	
	protected override bool OnUpdateScene()
	{
		// Each step waits here until the previous step's requests are no longer in progress, and
		// count does not advance on those frames.
		if(RequestManager.GetInstance().GetIsRequesting(false))
		{
			return false;
		}
			
		// One step runs per pass, in order from 0 to 14, because count goes up after the switch.
		switch( count )
		{
		case 0:
			stateLabel.text = "count:" + count + "\n" + "RequestPlayerBasic" + "\nRequestOrderMstVersionMaster";
			RequestManager.GetInstance().RequestPlayerBasic(true, true, true);
			MasterManager.GetInstance().RequestOrderMstVersionMaster(true, false);
			break;
		case 1:
			stateLabel.text = "count:" + count + "\n" + "pNotePushAprove";
			// The public ID comes from playerBasic, which step 0 requested, and is sent together
			// with the stored uuid.
			pNoteSupport.pNotePushAprove(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString(), Singleton<UserStatus>.GetInstance().lKey.uuid);
			break;
		case 2:
			stateLabel.text = "count:" + count + "\n" + "UpdateMasterRecode" + "\nRequestMasterRecode";
			// UpdateMasterRecode runs before this step's record requests, after step 0 requested
			// the master version data.
			MasterManager.GetInstance().UpdateMasterRecode();
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MC_GROUP, false);
			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SERIES_BONUS, false);
			break;
		case 3:
			// The player is created only when no tutorial main step is recorded. Otherwise this
			// step sends nothing, but count still goes up.
			if( Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.NONE )
			{
				stateLabel.text = "count:" + count + "\n" + "RequestPlayerCreate";
				RequestManager.GetInstance().RequestPlayerCreate(2, true, false, true, false);
			}
			break;
		case 4:
			stateLabel.text = "count:" + count + "\n" + "RequestPlayerState" + "\nRequestCharacterDataList" + "\nRequestTheatreAvatar" + "\nRequestGiftItemList" + "\nRequestCardList" + "\nRequestGetDeckList";
			RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
            RequestManager.GetInstance().RequestCharacterDataList(true, true, true);
            RequestManager.GetInstance().RequestTheatreAvatar(true, true, true);
			RequestManager.GetInstance().RequestGiftItemList(true, true, true);
			RequestManager.GetInstance().RequestCardList(true, true, true);
			RequestManager.GetInstance().RequestGetDeckList(true, true, true);
			break;
		case 5:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderFinishStory" + "\nRequestOrderEntryPlayerNameBoth";
			RequestManager.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 101, false, true, false, true);
			// The name sent is "UID:" followed by the player's numeric id, so id 123 gives
			// "UID:123".
			RequestManager.GetInstance().RequestOrderEntryPlayerNameBoth("UID:" + Singleton<UserStatus>.GetInstance().playerBasic.id.ToString(), true, true, true);
			break;
		case 6:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			// Steps 6 to 12 each raise the tutorial main ID by one, from MAIN001 to MAIN007, and
			// each update waits for the one before it to finish.
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN001, false, true, false);
			break;
		case 7:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN002, false, true, false);
			break;
		case 8:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN003, false, true, false);
			break;
		case 9:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN004, false, true, false);
			break;
		case 10:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN005, false, true, false);
			break;
		case 11:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN006, false, true, false);
			break;
		case 12:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderUpdateTutorialMain";
			RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false);
			break;
		case 13:
			stateLabel.text = "count:" + count + "\n" + "RequestOrderCreateCardDeck";
			RequestManager.GetInstance().RequestOrderCreateCardDeck(1, true, true, true);
			RequestManager.GetInstance().RequestOrderSetLeaderChar(1, true, true, true);
			break;
		case 14:
			stateLabel.text = "count:" + count + "\n" + "LoadLevel(Title)";
			// SetSkipTitleMain is called before LoadLevel, so the flag is already set when Title
			// loads.
			TitleController.SetSkipTitleMain();
			Application.LoadLevel("Title");
			// If another pass still runs, count is 15 or more, which matches no case, so it only
			// goes up.
			this.enabled = false;
			break;
		}
		count++;

		return false;
	}
}
