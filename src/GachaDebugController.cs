/*
 * Runs a debug batch of gacha draws and writes the tallies to a CSV file. It draws from the chosen
 * gacha 10 cards at a time, counts each drawn card by master ID and by rarity, and sells the drawn
 * cards after each batch. The CSV goes under the app's persistent data path. Setup fills the type
 * popup from UserStatus.gachaDataList in list order, and GachaPlayDebug later maps the selected
 * popup entry back to that list by position. The isCreateData flag stops a second run from
 * starting, and stops CloseWindow from hiding the panel, until the CSV has been written. Each
 * server request is followed by a per-frame wait until RequestManager reports it idle, and only
 * then is its result read from UserStatus.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using UnityEngine;
using static MasterData;

public class GachaDebugController : MonoBehaviour {
	private UIPopupList m_typePopupList;
	private UIPopupList m_numPopupList;
	private UIPopupList m_settingPopupList;

	private UILabel m_infoLabel;
	
	/// <summary>
	/// Running count of how many times one card master ID was drawn during the current run.
	/// </summary>
	private class DebugResult 
	{
		public int mstId;
		public int num;
	}

	private List<DebugResult> m_simulateTemporary = new List<DebugResult>();
	/// <summary>
	/// Draw counts per rarity, indexed by the rarity's numeric value; the report reads only slots 1
	/// to 4.
	/// </summary>
	private int[] m_simulateTemporary2;
	
	/// <summary>
	/// Pairs a master record with its draw count so the per-card CSV rows can be sorted and
	/// printed.
	/// </summary>
	private class ResultCard 
	{
		public CardMst cardData;
		public int num;
	}
	/// <summary>
	/// Indexed by the card master's rarity number when writing per-card rows; slot 0 is blank.
	/// </summary>
	private string[] rarity_name = {"", "N", "R", "SR", "UR"};

	private bool isCreateData = false;

	#region Unity methods

	void Awake () {
		m_typePopupList = transform.FindChild( "Sprite/Popup List Type" ).GetComponent<UIPopupList>();
		m_numPopupList = transform.FindChild( "Sprite/Popup List Num" ).GetComponent<UIPopupList>();
		m_infoLabel = transform.FindChild( "Sprite/LabelInfo" ).GetComponent<UILabel>();
		m_infoLabel.text += "引いたガチャの排出数はAppDataに保存されます\n・所持キャストを10枚分空けておくこと\n";
		m_infoLabel.text += "・回数に必要な夢石orチケットorガチャptを用意しておくこと";
	}
	
	void OnEnable () {
		Setup();
	}
	#endregion

	/// <summary>
	/// ユーザーのガチャ状況を取得
	/// </summary>
	public void Setup()
	{
		var gachaDataList = Singleton<UserStatus>.GetInstance().gachaDataList;
		
		m_typePopupList.items.Clear();
		for( int i = 0; i < gachaDataList.Count; i++ )
		{
			m_typePopupList.items.Add( gachaDataList[i].type + ":ID[" + gachaDataList[i].gachaID + "]" );
		}
		// Switching the popup off and on again re-runs its enable callbacks, so it picks up the
		// rebuilt item list.
		m_typePopupList.gameObject.SetActive( false );
		m_typePopupList.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// ガチャ回した時の排出数をcsvで保存するデバッグ機能
	/// </summary>
	public void StartDebug()
	{
		if(isCreateData == false) StartCoroutine( GachaPlayDebug() );
	}
	
	private IEnumerator GachaPlayDebug() 
	{
		isCreateData = true;
		
		var gachaDataList = Singleton<UserStatus>.GetInstance().gachaDataList;
		m_infoLabel.text = "実行中・・・";
		if( gachaDataList == null || gachaDataList.Count <= 0 )
		{
			m_infoLabel.text = "エラー：ガチャデータ受け取り失敗";
			isCreateData = false;
			yield break;
		}
		
		// This works only because Setup added the popup items in the same order as gachaDataList,
		// so the selected text's position is also the list index.
		var GachaId = gachaDataList[m_typePopupList.items.IndexOf( m_typePopupList.value )].gachaID;
		
		var num = int.Parse( m_numPopupList.value );
		m_simulateTemporary.Clear();
		m_simulateTemporary2 = new int[5];

		
		// Each pass requests 10 draws, so num = 100 sends 10 draw requests and 10 sell requests.
		for( int cnt = 0; cnt < num; cnt += 10 )
		{
			//ガチャ結果取得
			MonoSingleton<RequestManager>.GetInstance().RequestOrderGachaResult( GachaId, 10, 0 );
			while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ){ yield return null; }
			
			var result = Singleton<UserStatus>.GetInstance().orderGachaResult;
			if( result != null && result.getBox != null ) 
			{
				// 排出結果保存
				foreach( var data in result.getBox ) 
				{
					var card = data.card;
					var temporary = m_simulateTemporary.Find( item => item.mstId == card.mstId);
					if( temporary == null)
					{
						temporary = new DebugResult();
						temporary.mstId = card.mstId;
						temporary.num = 1;
						m_simulateTemporary.Add( temporary );
					}
					else
					{
						temporary.num++;
					}
					// The array has 5 slots, so any rarity value above 4 would fall outside it.
					m_simulateTemporary2[(int)card.rarity]++;
				}
				
				// 排出されたカードは全部売却
				var cardDataIdList = new List<ulong>();
				foreach( var box in result.getBox)
				{
					cardDataIdList.Add(box.card.dataId);
				}
				MonoSingleton<RequestManager>.GetInstance().RequestOrderCardSell(cardDataIdList, false);
				while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ){ yield return null; }
			}
		}
		
		string csv_str = string.Empty;
		for( int i = 1; i < 5; ++i )
		{
			csv_str += (CardData.RARITY)i + ",";
			csv_str += m_simulateTemporary2[i] + ",";
			// The percentage is taken against the requested count: 3 hits with num = 100 prints
			// 3.00%.
			csv_str += (m_simulateTemporary2[i] * 100.0 / num).ToString("F") + "%";
			csv_str += "\n";
		}
		csv_str += "\n";
		
		var data_list = new List<ResultCard>();
		for( int i = 0; i < m_simulateTemporary.Count; i++ )
		{
			var result_card = new ResultCard();
			var temp = Singleton<MasterStatus>.GetInstance().GetCardMst( m_simulateTemporary[i].mstId );
			result_card.cardData = temp;
			result_card.num = m_simulateTemporary[i].num;
			data_list.Add(result_card);
		}
		// LINQ ordering is stable, so sorting by count and then by rarity leaves the rows grouped
		// by rarity, highest first, with the most-drawn cards first within each group.
		data_list = data_list.OrderByDescending( data => data.num ).OrderByDescending( data => data.cardData.rarity ).ToList();
		
		for( int i = 0; i < data_list.Count; i++ )
		{
			var data = data_list[i];
			csv_str += rarity_name[data.cardData.rarity] + ",";
			csv_str += data.cardData.card_mst_id + ":" + data.cardData.name + ",";
			csv_str += data.num + ",";
			csv_str += (data.num * 100.0 / num).ToString("F") + "%";
			csv_str += "\n";
		}
		
		// CreateDirectory does nothing if the folder already exists; a later run for the same
		// gacha ID overwrites the file.
		Directory.CreateDirectory(Application.persistentDataPath + "/SimulateOut" );
		
		var filePath = Application.persistentDataPath + "/SimulateOut/GachaTest[" + GachaId + "].csv";
		isCreateData = false;
		System.IO.File.WriteAllText(filePath, csv_str, Encoding.UTF8);
		
		/// キャストリスト更新
		MonoSingleton<RequestManager>.GetInstance().RequestCardList( true );
		while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ){ yield return null; }
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true );
		while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting( false ) ){ yield return null; }

		m_infoLabel.text = "完了";
	}
	
	/// <summary>
	/// ウィンドウ閉じるボタン
	/// </summary>
	public void CloseWindow()
	{
		if(isCreateData == false) gameObject.SetActive( false );
	}
}
