/*
 * Fills the panel with 100 numbered frame clones each time it is enabled and destroys them when it
 * is disabled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// テストスクリプト
/// </summary>
public class TestPanel : MonoBehaviour {
	public GameObject frame;			// フレーム
	private ArrayList array;	// オブジェクト格納リスト
	
	/// <summary>
	/// 使用されたときの処理
	/// </summary>
	private void OnEnable()
	{
		// 配列生成
		array = new ArrayList();
		for( int i=0;i<100;i++)
		{
			//生成
			GameObject obj = (GameObject)GameObject.Instantiate(frame);
			obj.transform.parent = this.transform;
			obj.transform.localScale = Vector3.one;
			// Rows step 78 units down from y=146, so row 0 sits at 146 and row 2 at -10.
			obj.transform.localPosition = new Vector3( 0,146-78*i,0);
			obj.name = i.ToString();
			obj.SetActive(true);

			// 番号を振る
			Transform child = obj.transform.SafeFind( "TitleLabel" );
			// The clone's name is its row number, so the label shows that number.
			UILabel label = child.GetSafeComponent <UILabel>();
			label.text = obj.name;

			//配列追加
			array.Add( obj);
		}
	}
	
	/// <summary>
	/// 使用しなくなっときの処理
	/// </summary>
	private void OnDisable()
	{
		// 配列を破棄する
		foreach( GameObject deleteObj in array )
		{
			GameObject.Destroy( deleteObj );
		}
	}
}
