/*
 * Keeps one persistent manager that downloads CPK archives from a server into the CriWare install
 * path, binds them, and loads files through the binder. UpdateStageTable builds the CPK lists from
 * master data for the player's current stage. Callers then check which archives exist, download
 * the missing ones, poll the waiting methods until done, and bind the entries marked for binding.
 * Bind, existence-check and install requests run as coroutines capped by the binder and installer
 * counts of the file system config. Generation counters let waiting coroutines see that their
 * lists were reset and stop without touching the new state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class AdxFileManager : MonoBehaviour {
	
	/// <summary>
	/// List methods take entries whose stage is at or below the given one, so the default COMMON
	/// covers NONE, TUTORIAL and COMMON entries; MAX only bounds the loop in UpdateStageTable.
	/// </summary>
	public enum STAGE
	{
		NONE = 0,
		TUTORIAL = 1,
		COMMON = 2,

		MAX = 3,

	};
	/// <summary>
	/// One CPK entry copied from a master-data row: the file name without the .cpk extension, its
	/// stage, whether it should be bound, and its bind priority.
	/// </summary>
	public class DownLoadCpk
	{
		public readonly string cpkname;
		public readonly STAGE stage;
		public readonly bool isBind;
		public readonly int priority;

		public DownLoadCpk(MasterData.CpkVersion _cpkVersion)
		{
			cpkname = _cpkVersion.cpk_file_name;
			stage = (STAGE)_cpkVersion.download_stage;
			isBind = _cpkVersion.bind_on_stage;
			priority = _cpkVersion.priority;
		}

	}
	/// <summary>
	/// StageCpkList holds the entries fetched for stages TUTORIAL and COMMON, and
	/// StageCpkListOthers those fetched for NONE. Both are null until UpdateStageTable runs, so the
	/// ...Master wrappers below need that call first.
	/// </summary>
	private List<DownLoadCpk> StageCpkList,StageCpkListOthers;
	public  void CheckExistCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		CheckExistCpkList(StageCpkList, _stage);
	}
	public  bool CheckDownLoadCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		return CheckDownLoadCpkList(StageCpkList, _stage);
	}
	public  void StartDownLoadCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		StartDownLoadCpkList(StageCpkList, _stage);
	}
	public  void BindCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		BindCpkList(StageCpkList,_stage);
	}
	public  void UnbindCpkListMaster(STAGE _stage = STAGE.COMMON)
	{
		UnbindCpkList(StageCpkList,_stage);
	}

	/// <summary>
	/// Deletes every installed .cpk file whose path matches a name in neither list.
	/// </summary>
	public void UnInstallCpkUnusedMaster(){
		UnInstallCpkUnused(StageCpkList, StageCpkListOthers);
	}
	
	/// <summary>
	/// Both are read on each access from AdxSoundManager's CriWare initializer, which
	/// GetInstance(true) may create; they cap concurrent bind and install coroutines.
	/// </summary>
	private int NumberOfBinders {
		get { return AdxSoundManager.GetInstance(true).criWareInitializer.fileSystemConfig.numberOfBinders; }
	}
	
	private int NumberOfInstallers {
		get { return AdxSoundManager.GetInstance(true).criWareInitializer.fileSystemConfig.numberOfInstallers; }
	}
	
	/// <summary>
	/// Fills the {1} slot of cpk_url, so downloads come from the Android folder whatever platform
	/// is running.
	/// </summary>
	private string target_os = "Android";
	/// <summary>
	/// URL template with {0} for the CPK name and {1} for the OS folder; while it is null, installs
	/// log an error and do nothing.
	/// </summary>
	private string cpk_url = null;
	
	private static AdxFileManager m_instance = null;
	
	static AdxFileManager(){
	}
	
	public void UpdateStageTable()
	{
		int stage_num;
		// With no player data yet, the master lookups use stage number 0.
		if(Singleton<UserStatus>.GetInstance().playerBasic!=null){
			stage_num = Singleton<UserStatus>.GetInstance().playerBasic.now();
		}else{
			stage_num = 0;
		}

		if( StageCpkList != null ){
			StageCpkList = null;
		}
		if( StageCpkListOthers != null ){
			StageCpkListOthers = null;
		}
		// Forgets every known archive, stops and drops all installs, and unbinds everything before
		// rebuilding, so existence checks must be run again afterwards.
		if( existCpkList != null ){
			existCpkList.Clear();
		}
		if( installRQList != null ){
			StopInstallRequests();
			installRQList.Clear();
			installingCount = 0;
		}

		UnbindCpkAll();

		StageCpkList = new List<DownLoadCpk>();

		// Covers stages TUTORIAL and COMMON (1 and 2). NONE entries go to the separate list, which
		// is consulted only when deleting unused files.
		for ( int i = (int)STAGE.NONE+1; i < (int)STAGE.MAX; ++i )
		{
			List<MasterData.CpkVersion> stage_cpk_name = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStage(i,stage_num);
			foreach( MasterData.CpkVersion stage_cpk_data in stage_cpk_name ){
		   		 StageCpkList.Add( new DownLoadCpk(stage_cpk_data));
			}
	    }

		StageCpkListOthers = new List<DownLoadCpk>();
		List<MasterData.CpkVersion> stage_cpk_name2 = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionByStage((int)STAGE.NONE,stage_num);
		foreach( MasterData.CpkVersion stage_cpk_data in stage_cpk_name2 ){
			StageCpkListOthers.Add( new DownLoadCpk(stage_cpk_data));
		}
	}

	public static void Finish()
	{
		// Destroying the GameObject runs OnDestroy, which stops installs, unbinds and disposes the
		// binder.
		if( m_instance != null ){
			Destroy(m_instance.gameObject);
		}
	}

	public static AdxFileManager GetInstance(bool isCreate = true)
		{
			// Reuses an instance already in the scene, otherwise creates a GameObject named after
			// the type that carries this component; either way it survives scene loads. With
			// isCreate false it only returns the current instance, which may be null.
			if (m_instance == null)
			{
				if (isCreate)
				{
					Type t = typeof(AdxFileManager);
					
					m_instance = (AdxFileManager) FindObjectOfType(t);
					if (m_instance == null)
					{
						string goName        = t.ToString();
						GameObject go        = new GameObject(goName, new Type[] { t });
						m_instance           = go.GetComponent<AdxFileManager>();
						if (m_instance == null)
						{
							Debug.LogError("Problem during the creation of " + goName, go);
						}
					}
					if( m_instance != null ){
						GameObject.DontDestroyOnLoad(m_instance.gameObject);
					}
				}
			}
			return m_instance;
		}
	
	protected bool CheckInstance()
	{
		// Called from Awake so a second copy destroys its GameObject and skips creating its own
		// binder and lists.
		if (this == GetInstance(true))
		{
			return true;
		}
		Destroy(gameObject);
		return false;
	}

	public CriFsBinder GetBinder()
	{
		return binder;
	}

	private	CriFsBinder				binder;
	
	/// <summary>
	/// Maps each CPK name to the bind ID of an archive that stays bound.
	/// </summary>
	private Dictionary<string, uint>					bindList;//バインドしたリスト
	/// <summary>
	/// In the three request dictionaries a key is added as soon as its coroutine starts, with a
	/// null value until a slot frees up. The duplicate checks and waiting methods test only whether
	/// the key is present.
	/// </summary>
	private Dictionary<string, CriFsBindRequest>		bindRQList;//バインドリクエストリスト
	private Dictionary<string, CriFsInstallRequest>		installRQList;//インストールリクエストリスト
	/// <summary>
	/// Names confirmed present by a successful bind; finishing a download does not add to it.
	/// </summary>
	private HashSet<string> 							existCpkList;//存在しているCPKリスト
	private Dictionary<string, CriFsBindRequest>		checkRQList;//存在確認リクエストリスト
	
	/// <summary>
	/// Counts of started requests, compared against NumberOfBinders and NumberOfInstallers.
	/// </summary>
	private int											bindingCount;//バインド中数
	private int											installingCount;//インストール中数
	/// <summary>
	/// Bumped when requests are cancelled in bulk. A coroutine that sees a changed generation exits
	/// without removing its key or decrementing a count, because the reset already cleared them.
	/// </summary>
	private int											bindGeneration;//バインド世代
	private int											installGeneration;//インストール世代
	
	private void Awake(){
		if(CheckInstance()==false){
			return;
		}
		
		binder = new CriFsBinder();
		bindList     = new Dictionary<string, uint>();
		bindRQList     = new Dictionary<string, CriFsBindRequest>();
		installRQList  = new Dictionary<string, CriFsInstallRequest>();
		existCpkList  = new HashSet<string>();
		checkRQList  = new Dictionary<string, CriFsBindRequest>();
	}
	
	public void SetupIP(string _ip){
		if(_ip.IndexOf("http")!=-1){
			cpk_url = _ip + "cpk/{1}/{0}.cpk";
			Dorbetor.Log.d("cpk:"+cpk_url);
		}else{
			cpk_url = "http://" + _ip + "/contents/asset/cpk/{1}/{0}.cpk";
		}
	}
	
	private void OnDestroy(){
		// Null here means Awake returned early for a duplicate, so this copy has nothing to
		// release.
		if(installRQList==null){return;}
		foreach(CriFsInstallRequest _rq in installRQList.Values){
			if(_rq != null){
            	_rq.Stop();
			}
		}
		installRQList.Clear();
		installingCount = 0;
		
		// All bind IDs are released before the binder itself is disposed.
		UnbindCpkAll();
		
		binder.Dispose();
		binder = null;
	}
	
	// 存在確認リクエスト
	public void CheckExistCpkFile(string _cpkname){
		// Starts a check-mode bind that only records existence. A name that is already bound,
		// known to exist, or being checked is skipped, so repeated calls cost nothing.
		if(bindList.ContainsKey(_cpkname)){return;}//バインド済み
		if(existCpkList.Contains(_cpkname)){return;}//存在済み
		if(checkRQList.ContainsKey(_cpkname)){return;}//確認リクエスト済み
		StartCoroutine(BindCpkInternal(_cpkname,0,true));
	}
	
	// 存在確認リクエスト待ち
	public bool IsFinishCheckExistCpkFile(string _cpkname){
		// Also true for names never checked; IsExsitCpkFile gives the result.
		if(checkRQList.ContainsKey(_cpkname)){return false;}
		return true;
	}
	
	// 存在確認リクエスト待ち全部
	public bool IsFinishCheckExistCpkFileAll(){
		return checkRQList.Count<=0;
	}

	// CPKダウンロード完了確認
	public bool IsExsitCpkFile(string _cpkname){
		// False can mean missing, not checked yet, downloaded since the last check, or a failed
		// check.
		if(existCpkList.Contains(_cpkname)){return true;}//存在済み
		return false;
	}

	// CPKダウンロードリクエスト
	public void StartDownLoadCpkFile(string _cpkname){
		// Install keys stay in installRQList after completion, so a name is not fetched again
		// until FinishInstallCpkFileAll or a reset clears that dictionary.
		if(existCpkList.Contains(_cpkname)){return;}//存在済み
		if(bindList.ContainsKey(_cpkname)){return;}//バインド済み
		if(bindRQList.ContainsKey(_cpkname)){return;}//バインドリクエスト中
		if(installRQList.ContainsKey(_cpkname)){return;}//ダウンロード済み(リクエスト中)
		StartCoroutine(InstallCpkInternal(_cpkname));
	}
	
	// CPKダウンロード待ち
	public bool IsFinishInstallCpkFileAll(){
		// A null value is a request still waiting for a slot. An empty dictionary, including the
		// case where no URL was set, counts as finished.
		foreach(CriFsInstallRequest _rq in installRQList.Values){
			if( _rq == null ){return false;}
			if( _rq.isDone==false ){return false;}
		}
		return true;
	}

	// CPKダウンロードエラー確認
	public string GetErrInstallCpkFileAll(){
		// Returns the first error met in the dictionary's enumeration order.
		foreach(CriFsInstallRequest _rq in installRQList.Values){
			if(_rq != null && _rq.error != null){
				return _rq.error;
			}
		}
		return null;
	}
	
	// CPKダウンロード再試行
	public void RetryInstallCpkFileAll(){
		// Failed names are collected first because removing from installRQList while enumerating
		// it would throw. Their slots were released when each request finished, so restarting them
		// does not inflate installingCount.
		List<string> _errList = new List<string>();
		foreach(KeyValuePair<string, CriFsInstallRequest> _rq in installRQList){
			if(_rq.Value != null && _rq.Value.error != null){
				_errList.Add(_rq.Key);
			}
		}
		foreach(string _err in _errList){
			installRQList.Remove(_err);
			StartDownLoadCpkFile(_err);
		}
	}
	
	// CPKダウンロード完了
	public void FinishInstallCpkFileAll(){
		// Only forgets the requests and does not stop them; StopInstallRequests does the stopping.
		installRQList.Clear();
		installingCount = 0;
	}

	// 実行中のダウンロードリクエストを停止
	private void StopInstallRequests(){
		// Bumping installGeneration makes waiting and running install coroutines exit; callers
		// then clear installRQList and reset installingCount.
		foreach(CriFsInstallRequest _rq in installRQList.Values){
			if(_rq != null){
				_rq.Stop();
			}
		}
		installGeneration++;
	}

	// バインドリクエスト
	public void BindCpkFile(string _cpkname,int _prio = 0){
		// A name is bound once. A repeat call while it is bound or pending is ignored, and its new
		// priority is not applied.
		if(bindList.ContainsKey(_cpkname)){return;}//バインド済み
		if(bindRQList.ContainsKey(_cpkname)){return;}//バインドリクエスト済み(リクエスト中)
		StartCoroutine(BindCpkInternal(_cpkname,_prio,false));
	}
	
	// バインド待ち
	public bool IsBindCpkFile(string _cpkname){
		// Also true after a failed bind, since the key is removed either way.
		if(bindRQList.ContainsKey(_cpkname)){return false;}
		return true;
	}
	
	// バインド待ち全部
	public bool IsBindCpkFileAll(){
		return bindRQList.Count<=0;
	}
	
	private IEnumerator BindCpkInternal(string _cpkname, int _prio, bool _isCheck){
		//リクエスト数制限
		Dictionary<string, CriFsBindRequest>			_RqList = _isCheck?checkRQList:bindRQList;
		
		// _isCheck selects checkRQList and unbinds right after success; otherwise the bind stays
		// in bindList with _prio.
		int _gen = bindGeneration;
		// The placeholder key is registered before waiting, so duplicate calls are rejected during
		// the wait.
		_RqList.Add(_cpkname, null);
		
		// Polls once per frame; a reset during the wait ends the coroutine.
		while (bindingCount>= NumberOfBinders) {
			yield return null;
			if(_gen != bindGeneration){yield break;}
		}
		bindingCount++;
		
		//バインド
		if(bindList.ContainsKey(_cpkname)==false){//バインド済みは再度バインドしない
			// Binds the local file in the install path, so a successful bind is taken as proof
			// that the archive was downloaded.
			string path = Path.Combine(CriWare.installTargetPath,_cpkname+ ".cpk");
			CriFsBindRequest request = CriFsUtility.BindCpk(binder, path);
			_RqList[_cpkname] = request;
			yield return request.WaitForDone(this);
			if(_gen != bindGeneration){yield break;}
			// On error the name is neither recorded nor bound, and its key is still removed below.
			if (request.error == null) {
				existCpkList.Add(_cpkname);
				if(_isCheck){
					// Check mode keeps only the existence record and releases the bind at once.
					CriFsBinder.Unbind(request.bindId);
				}else{
					bindList.Add(_cpkname,request.bindId);
					CriFsBinder.SetPriority(request.bindId, _prio);
				}
			} 
		}
		
		// Also reached when another request bound the name while this one waited; in that case no
		// second bind is made.
		_RqList.Remove(_cpkname);
		bindingCount--;
		yield break;
	}
	
	private IEnumerator InstallCpkInternal(string _cpkname){
		// Returns before adding a key, so nothing waits on it.
		if(cpk_url==null){
			Debug.LogError("AdxFileManager: error- url is uninitialized");
			yield break;
		}
		
		//リクエスト数制御
		int _gen = installGeneration;
		// Add throws on a duplicate key, which is why StartDownLoadCpkFile rejects names already
		// present.
		installRQList.Add(_cpkname, null);
		
		while (installingCount >= NumberOfInstallers) {
			yield return null;
			if(_gen != installGeneration){yield break;}
		}
		installingCount++;
		
		string install_path = Path.Combine(CriWare.installTargetPath,_cpkname+ ".cpk");
		string src_path = string.Format(cpk_url,_cpkname,target_os);
		CriFsInstallRequest request = CriFsUtility.Install(null,src_path, install_path);
		// The request stays in installRQList after it completes, so progress, errors and retries
		// can read it.
		installRQList[_cpkname] = request;
		yield return request.WaitForDone(this);
		if(_gen != installGeneration){yield break;}
		if (request.error == null) {
			Debug.Log( "Completed installation."+src_path);
		} else {
			Debug.LogWarning("Failed installation."+src_path);
		}
		// The slot is released on success and on failure, but the key is kept.
		installingCount--;
		
		yield break;
	}
	
	public float GetInstallProgressAll(){
		// Averages progress over every tracked request and counts waiting ones as 0: one finished
		// and one waiting give 0.5. With nothing tracked it returns 1, which reads as complete.
		float _ttlproc=0;
		int _cnt=0;
		foreach(CriFsInstallRequest _rq in installRQList.Values){
			_ttlproc += (_rq==null)?0:_rq.progress;
			++_cnt;
		}
		if(_cnt>0){
			return _ttlproc/_cnt;
		}else{
			return 1f;
		}
	}

	//指定名のバインドを解除
	public void UnblindCpk(string _name){
		// Removes one binding kept by BindCpkFile; unknown names are ignored.
		if(bindList.ContainsKey(_name)){
			CriFsBinder.Unbind(bindList[_name]);
			bindList.Remove(_name);
		}
	}
	
	//CPKのバインドを解除
	public void UnbindCpkAll(){
		//キャンセル中のリクエスト処理
		foreach(CriFsBindRequest _rq in bindRQList.Values){
			if(_rq != null){
            	_rq.Stop();
			}
		}
		// Clearing, resetting the count and bumping the generation together makes stopped
		// coroutines exit on their generation check instead of decrementing the fresh count.
		bindRQList.Clear();
		foreach(CriFsBindRequest _rq in checkRQList.Values){
			if(_rq != null){
				_rq.Stop();
			}
		}
		checkRQList.Clear();
		bindingCount = 0;
		bindGeneration++;
		
		//バインド解除
		foreach(uint _bindid in bindList.Values){
			// A zero bind ID is skipped.
			if(_bindid>0){
				CriFsBinder.Unbind(_bindid);
			}
		}
		bindList.Clear();
	}

	// 存在確認
	public void CheckExistCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON){
		int _cnt = _list.Count;
		for(int _i=0;_i<_cnt;++_i){
			if(_list[_i].stage<=_stage){
				CheckExistCpkFile(_list[_i].cpkname);
			}
		}
	}
	
	// バインドリクエスト
	public void BindCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON){
		int _cnt = _list.Count;
		for(int _i=0;_i<_cnt;++_i){
			// Needs both the bind flag and the stage filter; the priority comes from master data.
			if( _list[_i].isBind && _list[_i].stage<=_stage ){
				BindCpkFile(_list[_i].cpkname, _list[_i].priority);
			}
		}
	}
	
	// バインド解除
	public void UnbindCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON){
		int _cnt = _list.Count;
		for(int _i=0;_i<_cnt;++_i){
			if( _list[_i].stage<=_stage ){
				UnblindCpk(_list[_i].cpkname);
			}
		}
	}

	// ダウンロードチェック
	public bool CheckDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON){
		int _cnt = _list.Count;
		for(int _i=0;_i<_cnt;++_i){
			if(_list[_i].stage<=_stage){
				// Returns true as soon as one archive in range is not known to exist, meaning a
				// download is needed; an empty list returns false.
				if( IsExsitCpkFile(_list[_i].cpkname) == false ){
					return true;
				}
			}
		}
		return false;
	}

	// ダウンロードリクエスト
	public void StartDownLoadCpkList(List<DownLoadCpk> _list, STAGE _stage = STAGE.COMMON){
		int _cnt = _list.Count;
		for(int _i=0;_i<_cnt;++_i){
			if(_list[_i].stage<=_stage){
				StartDownLoadCpkFile(_list[_i].cpkname);
			}
		}
	}
	
	//CPK削除
	public static void UnInstallCpkAll()
	{
		// Clears bindings, install requests and existence records before deleting every .cpk file
		// in the install path, so no state still points at removed files.
		GetInstance(true).UnbindCpkAll();//バインド解除
		GetInstance(true).StopInstallRequests();
		GetInstance(true).FinishInstallCpkFileAll();//ダウンロードリクエストも解除
		GetInstance(true).existCpkList.Clear();
		
		string[] _file_list = Directory.GetFiles(CriWare.installTargetPath,"*.cpk");
		foreach(string _file_name in _file_list){
			File.Delete(_file_name);
		}
	}
	
	//CPK削除
	public static void UnInstallCpkUnused(List<DownLoadCpk> _list ,List<DownLoadCpk> _list_none)
	{
		string[] _file_list = Directory.GetFiles(CriWare.installTargetPath,"*.cpk");
		foreach(string _file_name in _file_list){
			bool _exsit = false;
			foreach(DownLoadCpk _cpk in _list){
				// Matching is a substring test on the whole path, so a file is kept whenever its
				// path contains any listed name.
				if(_file_name.IndexOf(_cpk.cpkname)>=0){
					_exsit = true;
					break;
				}
			}
			
			//シチュエーションでダウンロードしているので無いかもしれない
			if(_exsit==false){
				foreach(DownLoadCpk _cpk in _list_none){
					if(_file_name.IndexOf(_cpk.cpkname)>=0){
						_exsit = true;
						break;
					}
				}
			}
			
			// 必要ない物を削除
			if(_exsit==false){
				File.Delete(_file_name);
			}
		}
	}
	
	/// <summary>
	/// Each loader starts a coroutine that reads _fname through the shared binder, and the result
	/// arrives only through the callback on a later frame.
	/// </summary>
	public delegate void CallBackBytes(byte[] _bytes);
	public void LoadFile(string _fname,CallBackBytes _cb)
	{
		StartCoroutine(coLoadFile(_fname,_cb));
	}
	private IEnumerator coLoadFile(string _fname,CallBackBytes _cb)
	{
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1048576);
		yield return request.WaitForDone(this);
		// The callback runs only on success and only when non-null; a failure logs a warning and
		// never calls back.
		if (request.error == null) 
		{
			if( _cb != null )
			{
				_cb( request.bytes );
			}
		}else{
			Debug.LogWarning( "AdxfileManager::Failed to load - " + _fname );
		}
	}

	public delegate void CallBackText(string _text);
	public void LoadTextFile(string _fname,CallBackText _cb)
	{
		StartCoroutine(coLoadTextFile(_fname,_cb));
	}
	private IEnumerator coLoadTextFile(string _fname,CallBackText _cb)
	{
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1048576);
		yield return request.WaitForDone(this);
		if (request.error == null) 
		{
			if( _cb != null )
			{
				// The loaded bytes are decoded as UTF-8.
				Encoding enc = Encoding.GetEncoding("utf-8");
				string _txt = enc.GetString(request.bytes);
				_cb( _txt );

			}
		}else{
			Debug.LogWarning( "AdxfileManager::Failed to load - " + _fname );
		}
	}

	public delegate void CallBackTexture(Texture _tex);
	public void LoadTextureFile(string _fname,CallBackTexture _cb)
	{
		StartCoroutine(coLoadTextureFile(_fname,_cb));
	}
	private IEnumerator coLoadTextureFile(string _fname,CallBackTexture _cb)
	{
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(GetBinder(), _fname, 1048576);
		yield return request.WaitForDone(this);
		if (request.error == null) 
		{
			if( _cb != null )
			{
				// LoadImage replaces the 0x0 size with the image's own size. Apply(false, true)
				// skips mipmaps and drops the CPU-side copy, so the pixels can't be read
				// afterward.
				Texture2D _tex = new Texture2D(0,0,TextureFormat.RGB24,false);
				_tex.LoadImage(request.bytes);
				_tex.anisoLevel = 9;
				_tex.Apply(false,true);
				_cb( _tex );
			}
		}else{
			Debug.LogWarning( "AdxfileManager::Failed to load - " + _fname );
		}
	}

	public delegate void CallBackAssetBundle(AssetBundle _asset);
	public void LoadAssetBundleFile(string _fname,CallBackAssetBundle _cb)
	{
		StartCoroutine(coLoadAssetBundleFile(_fname,_cb));
	}
	private IEnumerator coLoadAssetBundleFile(string _fname,CallBackAssetBundle _cb)
	{
		// Like the other loaders, this resolves the file through the shared binder.
		CriFsLoadAssetBundleRequest request = CriFsUtility.LoadAssetBundle(GetBinder(), _fname, 1048576);
		yield return request.WaitForDone(this);
		if (request.error == null) 
		{
			if( _cb != null )
			{
				_cb( request.assetBundle );
			}
		}else{
			Debug.LogWarning( "AdxfileManager::Failed to load - " + _fname );
		}
	}

}
