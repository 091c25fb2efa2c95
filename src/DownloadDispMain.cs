/*
 * Drives a download screen. On enable it resets the gauge and may show a start dialog; closing
 * that dialog starts a per-frame poll of AdxFileManager for errors and overall install progress,
 * which is pushed into the gauge. Reaching 1 fires the finish delegate. An error opens a retry
 * dialog whose close either restarts polling or fires the cancel delegate. The screen is kept
 * awake only while polling.
 */
using UnityEngine;

public class DownloadDispMain : MonoBehaviour {

	public bool useStartWindow = true;		// 開始時にRetry Window出すかどうか

	public EventDelegate OnStartDownload;		// スタート時のデリゲート(NULLでも可)
	public EventDelegate OnFinishDownload;		// ダウンロード完成時のデリゲート(Nullでも可)
	public EventDelegate OnRetryDownload;		// エラーでリトライ時のデリゲート(NULLでも可)
	public EventDelegate OnCancelDownload;		// エラーでキャンセル時のデリゲート(NULLでも可)

	public LoadGaugeBase	m_loadGauge;			// DLゲージ
	public CommonDialogCtrl	m_loadStartWindow;	// 開始確認画面
	public CommonDialogCtrl m_loadErrorWindow;	// エラー画面
	
	float progress = 0;
	bool isDownloadStart = false;
	public bool isDownloadFinish()
	{ return ( progress >= 1.0f ); }
	
	void Awake () {
		
	}

	void OnEnable()
	{
		this.progress = 0.0f;
		m_loadGauge.value = this.progress;

		if(useStartWindow)
		{// ダウンロード開始リトライ画面を表示する命令設定
			m_loadStartWindow.Open(this.OnClosedStartDialogCallback);
		}
	}
	// ダウンロード開始確認画面OKボタンから起動する用
	public void OnClosedStartDialogCallback()
	{
		string clickedButtonName = m_loadStartWindow.GetClickBtnName();

		switch (clickedButtonName)
		{
			case "DecideBtn":
			{// はい時処理
				break;
			}
			case "CloseBtn":
			{// いいえ時処理
				break;
			}
			default:
			break;
		}

		// Both switch branches are empty, so whichever button closed the start dialog, the start
		// delegate fires and polling begins.
		if(OnStartDownload != null) OnStartDownload.Execute();
		this.StartDawnload();
	}
	
	// ダウンロードエラーリトライ確認画面OKボタンから起動する用
	public void OnClosedErrorDialogCallback()
	{
		string clickedButtonName = m_loadErrorWindow.GetClickBtnName();
		
		switch (clickedButtonName)
		{
			// Any button name other than CancelBtn or CloseBtn, including an unknown one, counts
			// as a retry.
			case "DecideBtn":
			default:
			{// リトライ
				if(OnRetryDownload != null) OnRetryDownload.Execute();
				this.StartDawnload();
				break;
			}
			case "CancelBtn":
			{// はい時処理
				if(OnCancelDownload != null) OnCancelDownload.Execute();
				break;
			}
			case "CloseBtn":
			{// いいえ時処理
				if(OnCancelDownload != null) OnCancelDownload.Execute();
				break;
			}
		}
	}
	
	void OnDisable()
	{
		Screen.sleepTimeout		= SleepTimeout.SystemSetting;
	}
	
	// downloadスタート
	public void StartDawnload()
	{
		Screen.sleepTimeout		= SleepTimeout.NeverSleep;
		this.isDownloadStart = true;
		this.m_loadGauge.isLoading = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(this.isDownloadStart)
		{
			//ADXエラーが起こっていないか確認
			string mess = AdxFileManager.GetInstance(true).GetErrInstallCpkFileAll();
			if(mess != null)
			{
				//エラーが起こったらエラー画面を開く
				this.m_loadErrorWindow.Open(this.OnClosedErrorDialogCallback);
				// Polling stops before returning, so the error dialog opens only once per failure.
				this.isDownloadStart = false;
				this.m_loadGauge.isLoading = false;
				Screen.sleepTimeout		= SleepTimeout.SystemSetting;
				Debug.LogWarning("AdxFileManagerError:" + mess);
				return;
			}

			// DL状況計算
			this.progress = AdxFileManager.GetInstance(true).GetInstallProgressAll();
			if(this.progress >= 1.0f)
			{
				// Clamped so the gauge and isDownloadFinish never see a value above 1.
				this.progress = 1.0f;

				if(OnFinishDownload!=null)
				{ OnFinishDownload.Execute(); }
				this.isDownloadStart	= false;
				this.m_loadGauge.isLoading = false;
				Screen.sleepTimeout		= SleepTimeout.SystemSetting;
			}
			this.m_loadGauge.value	= this.progress;
		}
	}
}
