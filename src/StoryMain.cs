using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drama list screen that StoryMainController shows between stories (the component; the
/// master row of the same name is MasterData.StoryMain). InitStoryListBase builds the list base
/// once, RestMainEpList has the main episode list built again the next time the screen shows,
/// SetEnd closes the screen for a story, and GetIsReturn tells whether a return leaves the
/// list (only from its top). A kind chosen at the top sets the controller's list mode and lists
/// its episodes from UserStatus.dramaList (an unread one marked NEW); an episode chosen there is started
/// (RequestOrderStartStory) and handed to the controller's story scene.
/// </summary>
public class StoryMain : MonoBehaviour
{
	private bool m_isListBase = false;       /// リストのベース作成済み
	private bool m_isResetMainEp = false;    /// メインエピソードリスト再作成待ち
	private bool m_isTop = true;             /// 一覧のトップ表示中

	private StoryMainController m_controller;
	private GameObject m_goTop;              /// 種類選択
	private GameObject m_goEpList;           /// エピソード一覧

	public void InitStoryListBase()
	{
		m_isListBase = true;
		m_isResetMainEp = false;
		m_isTop = true;
		m_controller = Object.FindObjectOfType<StoryMainController>();
		m_goTop = NGUITools.AddChild(gameObject);
		m_goTop.name = "Top";
		AddButton(m_goTop, "Main", "メインドラマ", go => OpenList(StoryMainController.MODE.story_MAIN_MAIN_LIST));
		AddButton(m_goTop, "Ext", "特別ドラマ", go => OpenList(StoryMainController.MODE.story_MAIN_EXT_LIST));
		AddButton(m_goTop, "Chara", "メンバードラマ", go => OpenList(StoryMainController.MODE.story_MAIN_CHARA));
		AddButton(m_goTop, "Other", "その他のドラマ", go => OpenList(StoryMainController.MODE.story_MAIN_OTHER));
	}

	public void RestMainEpList()
	{
		m_isResetMainEp = true;
	}

	private void OnEnable()
	{
		if (m_isListBase && m_isResetMainEp) {
			m_isResetMainEp = false;
			m_isTop = true;
			m_goTop.SetActive(true);
			if (m_goEpList != null) Destroy(m_goEpList);
		}
	}

	public void SetEnd()
	{
		gameObject.SetActive(false);
	}

	public bool GetIsReturn()
	{
		return m_isTop;
	}

	private static GameObject AddButton(GameObject parent, string name, string text, UIEventListener.VoidDelegate onClick)
	{
		GameObject go = NGUITools.AddChild(parent);
		go.name = name;
		go.AddComponent<UILabel>().text = text;
		UIEventListener.Get(go).onClick = onClick;
		return go;
	}

	// The episodes of a kind with the story type each is started with.
	private void OpenList(StoryMainController.MODE mode)
	{
		DramaData drama = Singleton<UserStatus>.GetInstance().dramaList;
		var eps = new List<KeyValuePair<DramaData.STORY_TYPE, DramaData.EpisodeData>>();
		System.Action<List<DramaData.EpisodeData>, DramaData.STORY_TYPE> add = (list, type) => {
			if (list != null) foreach (DramaData.EpisodeData ep in list) eps.Add(new KeyValuePair<DramaData.STORY_TYPE, DramaData.EpisodeData>(ep.override_story_type != 0 ? (DramaData.STORY_TYPE)ep.override_story_type : type, ep));
		};
		System.Action<DramaData.CharaList> addChara = c => { if (c != null) { add(c.MainEpisode, DramaData.STORY_TYPE.LOVELY); add(c.SubEpisode, DramaData.STORY_TYPE.MEMBER); add(c.ExtEpisode, DramaData.STORY_TYPE.NEWBIE); } };
		switch (mode) {
		case StoryMainController.MODE.story_MAIN_MAIN_LIST:
			if (drama.MainDrama != null) foreach (DramaData.ChapterData ch in drama.MainDrama) add(ch.Episode, DramaData.STORY_TYPE.MAIN);
			break;
		case StoryMainController.MODE.story_MAIN_EXT_LIST:
			if (drama.EventDrama != null) foreach (DramaData.ChapterData ch in drama.EventDrama) add(ch.Episode, DramaData.STORY_TYPE.EVENT);
			break;
		case StoryMainController.MODE.story_MAIN_CHARA:
			if (drama.MainCharaDrama != null) foreach (DramaData.CharaList c in drama.MainCharaDrama) addChara(c);
			break;
		case StoryMainController.MODE.story_MAIN_OTHER:
			addChara(drama.OtherCharaDrama);
			break;
		}
		m_isTop = false;
		m_goTop.SetActive(false);
		if (m_goEpList != null) Destroy(m_goEpList);
		m_goEpList = NGUITools.AddChild(gameObject);
		m_goEpList.name = "EpList";
		foreach (var e in eps) {
			// An episode the player doesn't hold yet comes with id 0.
			if (e.Value.id == 0) continue;
			DramaData.STORY_TYPE type = e.Key;
			int id = e.Value.id;
			GameObject button = AddButton(m_goEpList, DramaData.GetScriptFileName(type, id), e.Value.title, go => StartStory(type, id));
			// An episode not read yet carries the NEW mark (the read count as the list request answered it).
			if (!e.Value.alRead) {
				GameObject mark = NGUITools.AddChild(button);
				mark.name = "New";
				mark.AddComponent<UISprite>().spriteName = "cmn_new_icon";
			}
		}
		m_controller.Mode = mode;
	}

	private void StartStory(DramaData.STORY_TYPE type, int id)
	{
		// The controller stores the list mode (to come back to) before it settles on story_MAIN.
		if (m_controller.Mode != StoryMainController.MODE.story_MAIN) return;
		m_controller.StoryType = type;
		m_controller.StoryID = id;
		m_controller.StoryFileName = DramaData.GetScriptFileName(type, id);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(type, id);
		m_controller.Mode = StoryMainController.MODE.story_SCENE;
	}
}
