/*
 * Loads the test-theater management list in Awake and drives a recycled LoadScrollView from it.
 * InitCellInfo fills the cells from index 0, and RenewCellInfo refills them from the view's top
 * index. Setting receives the item count before both callbacks are registered, and both callbacks
 * read m_arrayList.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// テストシーンの一覧ロード
/// </summary>
public class TestInformationList : MonoBehaviour
{
	private LoadScrollView m_scrollView;	// ロードスクロールビュー
	private ArrayList m_arrayList;			// 一覧情報

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// 一覧情報のロード
		Singleton<TestTheaterData>.GetInstance().LoadManagementInfo();			
		
		// 情報の取得
		m_arrayList = Singleton<TestTheaterData>.GetInstance().GetManagementInfo();

		// スクロールビューの登録
		m_scrollView = transform.SafeFind("Panel").GetSafeComponent<LoadScrollView>();
		
		// スクロールビューの設定
		m_scrollView.Setting(m_arrayList.Count);
		m_scrollView.SetInitCallback    ( new EventDelegate.Callback(InitCellInfo) );
		m_scrollView.SetRenewCallback   ( new EventDelegate.Callback(RenewCellInfo) );
	}

	/// <summary>
	/// セル情報の初期化
	/// </summary>
	public void InitCellInfo()
	{
		ArrayList cellArray = m_scrollView.GetCellList();
		for( int i=0;i<cellArray.Count;i++)
		{
			// セル情報設定
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellArray[i];

			// ラベル情報設定
			cellInfo.label[0].text = i.ToString() + ":" + ((TestTheaterData.ManagementInfo)m_arrayList[i]).title;
		}
	}
	
	// セルの再描画
	public void RenewCellInfo()
	{
		// Cell i shows item topIdx+i; for example, with topIdx 5 the third cell (i=2) shows item
		// 7.
		int topIdx = m_scrollView.GetTopIdx();
		ArrayList cellArray = m_scrollView.GetCellList();
		for( int i=0;i<cellArray.Count;i++)
		{
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellArray[i];
			
			// もし最大数を超えていたら、スクロールしたときにセルを拡張しているためラベルを非表示に
			if( topIdx + i >= m_arrayList.Count )
			{
				// Cells past the last item are hidden rather than destroyed, so they can be reused
				// when the list scrolls back.
				cellInfo.obj.SetActive(false);
				continue;
			}
			
			// セルの表示状態を見えるように
			cellInfo.obj.SetActive(true);
			cellInfo.obj.name = (topIdx + i).ToString();
			
			// セルの表示情報を書き換え
			cellInfo.label[0].text =  (topIdx + i).ToString() + ":" + ((TestTheaterData.ManagementInfo)m_arrayList[topIdx + i]).title;
		}
	}
}
