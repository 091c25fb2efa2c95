/*
 * Runs queued tasks from Update. Each task is a sequence of steps (optional init, main, optional
 * term) sharing one argument. Each frame a task runs only its first remaining step, which is
 * removed once it returns true, so a step repeats every frame until it reports done. New tasks
 * wait in a reserve list until the next Update, finished tasks are removed after the loop, and the
 * component disables itself when nothing is left.
 */
using UnityEngine;
using System.Collections.Generic;


///////////////////////////////////////////////////////////
//
// アップデートシステム
//
///////////////////////////////////////////////////////////

public class UpdateSystemCtrl : SystemCtrlBase
{

	// 更新関数デリゲート
	public delegate bool TaskDelegate(object value_);


	// ================
	// アップデートタスク
	// ================
	private class UPDATE_TASK
	{
		public List<TaskDelegate>	m_taskStepList;
		public object				m_taskValue;

		/// <summary>
		/// With init, main and term all given, the steps run in that order over at least three
		/// frames.
		/// </summary>
		public UPDATE_TASK(TaskDelegate main_, object value_ = null, TaskDelegate init_ = null, TaskDelegate term_ = null)
		{
			m_taskStepList = new List<TaskDelegate>();
			if(init_ != null) { m_taskStepList.Add(init_); }
			m_taskStepList.Add(main_);
			m_taskValue = value_;
			if(term_ != null) { m_taskStepList.Add(term_); }
		}

		// タスクの実行
		public void Execute()
		{
			TaskDelegate exeTaskFunc = m_taskStepList[0];
			bool ret = exeTaskFunc(m_taskValue);
			if(ret) { m_taskStepList.Remove(exeTaskFunc); }
			// A null step list marks the task as finished; Update checks for it.
			if(m_taskStepList.Count <= 0) { m_taskStepList = null; }
		}
	};

 
	public bool				isDebugDisp;		// タスク実行中表示



	// タスクリスト
	List<UPDATE_TASK>		m_taskReserveList;	// 予約タスクリスト
	List<UPDATE_TASK>		m_taskList;			// タスクリスト
	List<UPDATE_TASK>		m_taskRemoveList;	// 削除リスト
	

	// タスクを作成
	public void CreateTask(TaskDelegate main_, object value_ = null, TaskDelegate init_ = null, TaskDelegate term_ = null)
	{
		if(m_taskList == null)
		{
			// 作成
			m_taskReserveList = new List<UPDATE_TASK>();
			m_taskList = new List<UPDATE_TASK>();
			m_taskRemoveList = new List<UPDATE_TASK>();
		}

		// タスク作成
		UPDATE_TASK newTask = new UPDATE_TASK(main_, value_, init_, term_);
		// リストに登録
		m_taskReserveList.Add(newTask);

		// Re-enables Update, which Term switches off when the lists are empty.
		base.enabled = true;
	}

	// 終了処理
	private void Term()
	{
		base.enabled = false;
	}


	// Update is called once per frame
	private void Update()
	{
		if(m_taskList == null || m_taskList.Count <= 0)
		{
			if(m_taskReserveList == null || m_taskReserveList.Count <= 0)
			{
				Term();
				return;
			}
		}

		// Tasks created since the last frame, including those created by running tasks, are moved
		// in only here. Adding them to m_taskList while it is being enumerated would throw.
		if(m_taskReserveList.Count > 0)
		{
			// 予約中のタスクを追加
			foreach(UPDATE_TASK task in m_taskReserveList)
			{
				m_taskList.Add(task);
			}
			
			// 予約リストリセット
			m_taskReserveList = new List<UPDATE_TASK>();
		}

		if(isDebugDisp) { Log("- [Start Task Update]"); }

		foreach(UPDATE_TASK task in m_taskList)
		{
			if(isDebugDisp) { Log("Execute Task : [" + task.m_taskStepList[0].Method.Name + "] from : [" + task.m_taskStepList[0].Target + "]"); }

			// タスク実行
			task.Execute();

			if(task.m_taskStepList == null)	// 終了してたら削除予約
			{
				m_taskRemoveList.Add(task);
			}
		}

		if(isDebugDisp) { Log("- [End Task Update]"); }

		
		// Finished tasks are removed after the loop for the same reason.
		if(m_taskRemoveList.Count > 0)
		{
			// リスト削除
			foreach(UPDATE_TASK task in m_taskRemoveList)
			{
				m_taskList.Remove(task);
			}
			// 削除リストリセット
			m_taskRemoveList = new List<UPDATE_TASK>();
		}
	}


}
