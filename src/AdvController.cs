/*
 * Plays a scripted scene of character portraits, a picture, a background and a typed message
 * window for one dungeon id and scene type. Update drives a step machine: on enable it asks the
 * AdvManager singleton to load, waits for its data, fetches the step list, waits on pending sound
 * callbacks, then runs the list in UpdateMain one entry at a time. Entries advance by elapsed time
 * or by taps handled in OnClick. Reaching the list end, or calling SetSkip, switches to END, which
 * hides the visible parts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// ADV表示.
/// </summary>
public class AdvController : Base
{
	private enum STEP
	{
		NO = 0,
		DATA_REQ,
		SOUND_REQ,
		MAIN,
		END,
		MAX,
	}


	/// <summary>
	/// Values double as indices into m_charas, so Awake must fill the array in this same order.
	/// </summary>
	private enum ASSET_LOC
	{
		RIGHT = 0,
		CENTER,
		LEFT,
		PIC,
		BG,
		MAX,
	}


	private STEP m_step = STEP.NO;		//メインステップ.
	private STEP m_stepHis = STEP.NO;	//ステップ履歴.

	/// <summary>
	/// Read only when the data step finishes, so a value set through dungeonId before or during
	/// DATA_REQ takes effect.
	/// </summary>
	int m_dungeonId = 1010101;	//フロアのID.
	AdvData.TYPE m_advType = AdvData.TYPE.BEFORE_DUNGEON;
	/// <summary>
	/// -1 never equals a valid step index, so the first UpdateMain call always runs the setup of
	/// step 0.
	/// </summary>
	int m_advStepHis = -1;	//ADVステップの履歴.

	//各キャラ表示用.
	AdvChara[] m_charas;
	//メッセージウィンドウ.
	AdvMesWindow m_mesWindow;

	GameObject m_goBtnSkip;

	int m_advStep = 0;			//ADVのステップ.
	float m_advStepTime = 0f;	//ADVステップの開始時間.
	/// <summary>
	/// Earliest real time the step may advance; equals the start time unless a shake command adds
	/// 0.5 seconds.
	/// </summary>
	float m_advStepEndTime = 0f;	//ADVステップの終了時間.

	List<AdvData.Data> m_datas;		//取得したADVデータ.

	//サウンド取得.
	List<AssetCallBackBase> m_cbList;
	

	public int dungeonId
	{
		set { m_dungeonId = value; }
	}

	public AdvData.TYPE advType
	{
		set { m_advType = value; }
	}

	public bool isEnd { get { return (m_step == STEP.END); } }


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		//デバッグデータ読み込み.
		Boot.DebugInit();
		m_charas = new AdvChara[ (int)ASSET_LOC.MAX ];
		m_charas[0] = transform.SafeFind("CharaRight").GetSafeComponent<AdvChara>();
		m_charas[1] = transform.SafeFind("CharaCenter").GetSafeComponent<AdvChara>();
		m_charas[2] = transform.SafeFind("CharaLeft").GetSafeComponent<AdvChara>();
		m_charas[3] = transform.SafeFind("CharaPicture").GetSafeComponent<AdvChara>();
		m_charas[4] = transform.SafeFind("CharaBg").GetSafeComponent<AdvChara>();

		m_mesWindow = transform.SafeFind("MesWindow").GetSafeComponent<AdvMesWindow>();

		m_goBtnSkip = transform.SafeFind("BtnSkip").gameObject;
	}


	/// <summary>
	/// OnEnable this instance.
	/// </summary>
	void OnEnable()
	{
		// Each time the object is enabled, the scene runs again from the data request. m_advStep
		// and m_advStepHis are reset here.
		m_step = STEP.DATA_REQ;
		m_advStep = 0;
		m_advStepHis = -1;
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Entry actions run once, on the first frame after m_step changes; m_stepHis starts at NO
		// and OnEnable sets DATA_REQ, so each enable requests a load.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch (m_step)
			{
			case STEP.MAIN:
				break;
			case STEP.END:
				// Only the three characters and the picture are hidden here, together with the
				// window and skip button; the background slot is left as it is.
				m_charas[(int)ASSET_LOC.RIGHT].SetHide(0.5f, false);
				m_charas[(int)ASSET_LOC.CENTER].SetHide(0.5f, false);
				m_charas[(int)ASSET_LOC.LEFT].SetHide(0.5f, false);
				m_charas[(int)ASSET_LOC.PIC].SetHide(0.5f, false);
				m_mesWindow.SetHide();
				m_goBtnSkip.SetActive(false);
				break;
			case STEP.DATA_REQ:
				Singleton<AdvManager>.GetInstance().Load();
				break;
			case STEP.SOUND_REQ:
				RequestSounds();
				break;
			}
		}

		switch (m_step)
		{
		case STEP.DATA_REQ:
			// isReady also starts a load itself when no data exists and no request is pending.
			if (Singleton<AdvManager>.GetInstance().isReady)
			{
				// GetData returns null when the dictionary is empty or holds no entry for the
				// dungeon and type.
				m_datas = Singleton<AdvManager>.GetInstance().GetData(m_dungeonId, m_advType);
				m_step = STEP.SOUND_REQ;
			}
			break;

		case STEP.SOUND_REQ:
			{
				bool isReady = true;
				// RequestSounds, run on entry to this step, leaves the list empty, so nothing is
				// pending and the step moves to MAIN in that same frame.
				for (int i=0; i<m_cbList.Count; i++)
				{
					//音が取れていなかったら.
					if (!m_cbList[i].IsReady)
						isReady = false;
				}
				if (isReady)
					m_step = STEP.MAIN;
			} break;

		case STEP.MAIN:
			UpdateMain();
			break;

		case STEP.END:
			{
				bool isComp = true;
				// Waits until all five slots, the background included, report no running action.
				for (int i=0; i<(int)ASSET_LOC.MAX; i++)
				{
					//前のが終わっていない状態なら待ち.
					if (m_charas[i].isAct)
						isComp = false;
				}
				if (isComp)
				{
				}
			} break;
		}
	}


	/// <summary>
	/// UpdateMain this instance.
	/// </summary>
	void UpdateMain()
	{
		// m_advStep is below m_datas.Count here: every increment is followed by a check that
		// switches to END, and Update calls this only in MAIN.
		AdvData.Data data = m_datas[m_advStep];

		//初回のデータ準備.
		if (m_advStep != m_advStepHis)
		{
			// Times come from real time, so step durations do not depend on Time.timeScale.
			m_advStepTime = Time.realtimeSinceStartup;
			m_advStepEndTime = m_advStepTime;
			m_advStepHis = m_advStep;

			switch(data.cmd)
			{
			case AdvData.CMD.SHAKE_V_RIGHT:	//振動right.
				// A shake holds the step for 0.5 seconds: set up at t=10.0, it cannot advance
				// before t=10.5.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.RIGHT].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_CENTER:	//centerを振動させる.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.CENTER].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_LEFT:	//振動left.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.LEFT].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_PIC:	//振動picture.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.PIC].SetShakeV();
				break;
			case AdvData.CMD.SHAKE_V_BG:	//背景も振動するように.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.BG].SetShakeV();
				break;

			case AdvData.CMD.SHAKE_H_RIGHT:	//振動right.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.RIGHT].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_CENTER:	//centerを振動させる.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.CENTER].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_LEFT:	//振動left.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.LEFT].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_PIC:	//振動picture.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.PIC].SetShakeH();
				break;
			case AdvData.CMD.SHAKE_H_BG:	//背景も振動させる.
				m_advStepEndTime += 0.5f;
				m_charas[(int)AdvController.ASSET_LOC.BG].SetShakeH();
				break;

			case AdvData.CMD.SHOW_RIGHT:	//right表示.
				// Showing one side character disables the other two; SHOW_MES enables all three
				// again.
				m_charas[(int)ASSET_LOC.RIGHT].SetShow(data.texture, data.isTexRev, true);
				m_charas[(int)ASSET_LOC.CENTER].SetEnable(false);
				m_charas[(int)ASSET_LOC.LEFT].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.SHOW_CENTER:	//center表示.
				m_charas[(int)ASSET_LOC.CENTER].SetShow(data.texture, data.isTexRev, true);
				m_charas[(int)ASSET_LOC.RIGHT].SetEnable(false);
				m_charas[(int)ASSET_LOC.LEFT].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.SHOW_LEFT:	//left表示.
				m_charas[(int)ASSET_LOC.LEFT].SetShow(data.texture, data.isTexRev, true);
				m_charas[(int)ASSET_LOC.RIGHT].SetEnable(false);
				m_charas[(int)ASSET_LOC.CENTER].SetEnable(false);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.SHOW_PIC:	//Picture表示.
				m_charas[(int)ASSET_LOC.PIC].SetShow(data.texture, data.isTexRev, false);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.SHOW_MES:	//メッセージ表示.
				m_charas[(int)ASSET_LOC.RIGHT].SetEnable(true);
				m_charas[(int)ASSET_LOC.CENTER].SetEnable(true);
				m_charas[(int)ASSET_LOC.LEFT].SetEnable(true);
				m_mesWindow.SetName(data.charaName);
				break;

			case AdvData.CMD.HIDE_RIGHT:	//Right非表示.
				m_charas[(int)ASSET_LOC.RIGHT].SetHide(0.5f, false);
				break;
			
			case AdvData.CMD.HIDE_CENTER:	//Center非表示.
				m_charas[(int)ASSET_LOC.CENTER].SetHide(0.5f, false);
				break;

			case AdvData.CMD.HIDE_LEFT:	//Left非表示.
				m_charas[(int)ASSET_LOC.LEFT].SetHide(0.5f, false);
				break;
			case AdvData.CMD.HIDE_PICTURE:	//Picture非表示.
				m_charas[(int)ASSET_LOC.PIC].SetHide(0.5f, false);
				break;

			case AdvData.CMD.BG:	//背景表示.
				m_charas[(int)ASSET_LOC.BG].SetShow(data.texture, data.isTexRev, false);
				break;
			}

			//メッセージウィンドウ非表示.
			if (data.cmd == AdvData.CMD.HIDE_MES_WINDOW)
				m_mesWindow.SetHide();
			//メッセージあり
			else if (data.message.Length > 0)
			{
				m_mesWindow.SetFontSize(data.fontSize);
				m_mesWindow.SetShow(data.message);
			}
			PlaySe();
		}

		//メッセージが終わっていて.(メッセージが無いのは対象外.)
		if ( (data.message.Length == 0) ||
			 (!m_mesWindow.isActMes && !data.isWaitTap) )
		{
			//処理時間が過ぎた.
			if (m_advStepEndTime <= Time.realtimeSinceStartup)
			{
				m_advStep++;
			}
		}
		
		if (m_advStep >= m_datas.Count)
		{
			m_step = STEP.END;
		}
	}


	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClick()
	{
		// A tap first completes a message still typing; only a second tap moves on, and only on
		// entries that wait for a tap.
		if (m_step != STEP.MAIN)
			return;
		AdvData.Data data = m_datas[m_advStep];
		if (!data.isWaitTap)
			return;

		//メッセージの表示中だったら.
		if (data.message.Length > 0 && m_mesWindow.isActMes)
		{
			m_mesWindow.SetDispAllMes();
		}
		//次へ行く
		else
		{
			// The next Update runs the new step's setup, because m_advStep no longer matches
			// m_advStepHis.
			m_advStep++;
			if (m_advStep >= m_datas.Count)
			{
				m_step = STEP.END;
			}
		}
	}

	/// <summary>
	/// SkipButtonがクリックされた時.
	/// </summary>
	public void SetSkip()
	{
		// The hide actions for END then run on the next Update, the same as reaching the list end.
		m_step = STEP.END;
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	void PlaySe()
	{
		AdvData.Data data = m_datas[m_advStep];
		
		if (!string.IsNullOrEmpty(data.sound))
		{
			// The sound name is only logged; nothing is played here.
			Dorbetor.Log.i("Play SE: " + data.sound);
		}
	}


	void RequestSounds()
	{
		m_cbList = new List<AssetCallBackBase>();
	}
}
