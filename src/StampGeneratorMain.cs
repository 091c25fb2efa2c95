/*
 * Spawns the user's cheer stamps one at a time under stampPanel. Check copies the stamp list,
 * builds an id lookup and activates this object. Update waits generateTime between stamps, starts
 * loading the first stamp's prefab and pauses until OnFinishedAssetBundleLoad places it. That
 * callback removes the stamp from the list and, once the list is empty, deactivates this object so
 * Update stops.
 */
using UnityEngine;
using System.Collections.Generic;

/*!
@brief スタンプ作成メイン処理クラス
*/

public class StampGeneratorMain : MonoBehaviour {
	//! スタンプ作成インターバル
	public float generateTime = 0.5f;

	public Transform		stampPanel;						//! スタンプの親となるパネル

	private List<CheerStampData>	m_cheerStampList;		//! スタンプデータリスト
	private float 					m_time;					//! 時間計測用
	private HashGeneric				m_stampHash;			//! アセットバンドルHash
	private bool					m_isCreatePrefab;		//! プレハブ作成途中かどうか

	//! スタンプデータを持っているかをチェックしてスタンプを生成
	public void Check() {
		// With no stamps the object's active state is left unchanged.
		if ( Singleton<UserStatus>.GetInstance().cheerStampList != null &&
			Singleton<UserStatus>.GetInstance().cheerStampList.Count > 0 ) {
			//! アセットバンドルリストをHash化
			m_stampHash = TheatreStampParam.CreateHash(
				Singleton<UserStatus>.GetInstance().cheerStampAssetList );

			//============================
			// スタンプリストをディープコピー
			//---
			m_cheerStampList = new List<CheerStampData>();
			// Cloning keeps the removals made here from touching the user's list.
			foreach ( CheerStampData data in Singleton<UserStatus>.GetInstance().cheerStampList )
				m_cheerStampList.Add( data.Clone() );

			gameObject.SetActive( true );
			stampPanel.gameObject.SetActive( true );
			m_time = 0;
			m_isCreatePrefab = false;
		}
	}

	private void Update () {
		//!　プレハブ読み込み中は無視
		if ( m_isCreatePrefab )
			return;

		//! 生成時間になるまで待機
		m_time += Time.deltaTime;
		if ( m_time < generateTime )
			return;

		//! アセットバンドルロード
		CheerStampData Data = m_cheerStampList[0];
		TheatreStampParam param = m_stampHash.Get<TheatreStampParam>( Data.stamp_mst_id );
		new AssetBundleLoadCallback( param.PrefabName,
			new AssetBundleLoadCallback.CallBack( OnFinishedAssetBundleLoad ) );

		// Subtracting keeps the overshoot, e.g. 0.53 with interval 0.5 leaves 0.03 toward the next
		// wait.
		m_time -= generateTime;
		m_isCreatePrefab = true;
	}

	//! アセットバンドルロード終了時に呼ばれる
	void OnFinishedAssetBundleLoad( UnityEngine.Object obj_ ) {
		CheerStampData Data = m_cheerStampList[0];
		//! スタンプを親の子にする
		GameObject stamp = (GameObject)Instantiate( obj_ );
		stamp.transform.parent = stampPanel;
		// Each stamp is placed at its stored panel-local position.
		stamp.transform.localPosition = new Vector3(
			Data.stamp_pos_x,
			Data.stamp_pos_y,
			0
			);
		stamp.transform.localScale = Vector3.one;
		stamp.AddComponent< AnimationFinishCtrl >();

		stamp.SetActive( true );

		//! 生成データリストから削除
		m_cheerStampList.RemoveAt( 0 );
		//! リストが０になったら終了する
		if ( m_cheerStampList.Count <= 0 ) {
			m_time = 0;
			gameObject.SetActive( false );
		}

		m_isCreatePrefab = false;
	}
}
