/*
 * Test scene for the story player. It connects to a debug server and binds the common CPK
 * archives, then offers a button that activates the hidden StoryScene object with the assigned
 * script asset. A second button binds a local debug directory, and binding_now hides START SCENE
 * while that bind runs. When the story ends, the callback resets push_start so START SCENE can
 * appear again.
 */
using UnityEngine;
using System.Collections;

public class StorySceneTest : MenuBase
{
	public TextAsset LoadAsset;
	
	/// <summary>
	/// Selects which server DebugConnect connects to.
	/// </summary>
	public Boot.IPADDR IPAddrType = Boot.IPADDR.Intra;
	
	StorySceneMain m_StorySceneMain;
	bool push_start = false;
	bool debug_bind = false;
	bool binding_now = false;
	
	void Awake()
	{
		// StoryScene must be active when Awake runs, since GameObject.Find skips inactive objects;
		// it is then hidden until START SCENE is pressed.
		m_StorySceneMain = GameObject.Find("StoryScene").GetComponent<StorySceneMain>();
		m_StorySceneMain.gameObject.SetActive(false);
		m_StorySceneMain.SetSceneEndCallback(StorySceneEnd);
		m_StorySceneMain.EnableMenuBtn(true);
	}
	
	// Use this for initialization
	void Start () {
		
		// デバッグ接続
		StartCoroutine(DebugConnect());
		DevMemory.SetVisible(false);
	}
	
	private IEnumerator DebugConnect()
	{
		Boot.DebugServerConnection(IPAddrType);
		
		// Waits until isDoneInit() returns true, then requests the CPK master and binds the
		// COMMON archives.
		while (Boot.isDoneInit() == false)
			yield return null;
		
		// CPKマスタ取得
		MasterManager mm = MonoSingleton<MasterManager>.GetInstance();
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);
		
		AdxFileManager.GetInstance().UpdateStageTable();
		
		// COMMONのCPKファイルをバインド
		AdxFileManager.GetInstance().BindCpkListMaster (AdxFileManager.STAGE.COMMON);
	}

	public void StorySceneEnd ()
	{
		// ストーリー画面終わり
		m_StorySceneMain.SetEnd();
		this.push_start = false;
	}
	
	void OnGUI()
	{
		// Shown only once init is done, all CPKs are bound, and no debug bind or story scene is
		// running.
		if( Boot.isDoneInit() && !binding_now && !this.push_start && AdxFileManager.GetInstance().IsBindCpkFileAll() )
		{
			if( GUI.Button(new Rect(20,240,210,100), "START SCENE") )
			{
				this.push_start = true;
				m_StorySceneMain.gameObject.SetActive(true);
				m_StorySceneMain.EnableMenuBtn(true);
				m_StorySceneMain.SetLoadAsset(LoadAsset);
				
			}
		}
		
		// debug_bind is never reset, so this button can be used only once per scene load.
		if( Boot.isDoneInit() && !this.debug_bind && !this.push_start && AdxFileManager.GetInstance().IsBindCpkFileAll() )
		{
			if( GUI.Button(new Rect(20,500,210,80), "DEBUG BIND") )
			{
				debug_bind = true;
				string path = CriWare.streamingAssetsPath + "/DramaDebug";
				StartCoroutine(BindDirectory(path));
			}
		}
	}
	
	private IEnumerator BindDirectory(string path)
	{
		binding_now = true;
		CriFsBinder _binder = AdxFileManager.GetInstance().GetBinder();
		CriFsBindRequest request = CriFsUtility.BindDirectory(_binder, null, path);
		yield return request.WaitForDone(this);
		binding_now = false;

		if (request.error == null)
		{
			// The new bind gets priority 9999. binding_now was already cleared above, so START
			// SCENE comes back whether the bind worked or not.
			CriFsBinder.SetPriority(request.bindId, 9999);
			Debug.Log("Completed to bind Directory. (path="+path+")");
		} else
		{
			Debug.LogWarning("Failed to bind Directory. (path="+path+")");
		}
	}
}
