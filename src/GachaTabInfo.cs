using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one tab's content and the gacha data it shows, and shows or hides that content.
/// </summary>
public class GachaTabInfo : MonoBehaviour {
	/// <summary>
	/// 親のオブジェクト
	/// </summary>
	public GameObject rootObject;

	/// <summary>
	/// 一番親のTable
	/// </summary>
	public UITable listTable;

	/// <summary>
	/// ガチャ名の背景
	/// </summary>
	public UISprite gachaNameBG;

	/// <summary>
	/// ガチャの名前用スプライト
	/// </summary>
	public UISprite gachaName;

	/// <summary>
	/// 背景
	/// </summary>
	public UISprite gachaItemBG;

	/// <summary>
	/// 夢石ガチャのアイテム名
	/// </summary>
	public UILabel gachaItemStoneTitle;

	/// <summary>
	/// 課金のアイテム名
	/// </summary>
	public UILabel gachaItemBuyTitle;

	/// <summary>
	/// 期間限定のアイテム名
	/// </summary>
	public UILabel gachaItemFreeTitle;

	/// <summary>
	/// 課金回数
	/// </summary>
	public UILabel gachaItemBuyNum;
	
	/// <summary>
	/// 期間限定回数
	/// </summary>
	public UILabel gachaItemFreeNum;

	/// <summary>
	/// チケットガチャのアイテム名
	/// </summary>
	public UILabel gachaItemTicketTitle;

	/// <summary>
	/// ガチャ回数
	/// </summary>
	public UILabel gachaItemTicketNum;

	/// <summary>
	/// PTガチャのアイテム名
	/// </summary>
	public UILabel gachaItemPointTitle;

	/// <summary>
	/// PT回数
	/// </summary>
	public UILabel gachaItemPointNum;

	/// <summary>
	/// 夢石配列
	/// </summary>
	public List<UILabel> gachaStoneLabelList = new List<UILabel>();

	/// <summary>
	/// チケット配列
	/// </summary>
	public List<UILabel> gachaTicketLabelList = new List<UILabel>();

	/// <summary>
	/// PT配列
	/// </summary>
	public List<UILabel> gachaPointLabelList = new List<UILabel>();

	/// <summary>
	/// ガチャBOXボタンの配列
	/// </summary>
	public GachaButton[] gachaButtonArray = new GachaButton[3];

	/// <summary>
	/// 設置ボタン列挙型
	/// </summary>
	public enum ButtonKind{
		Once,
		Times,
		Special,
		/// <summary>
		/// Count of real kinds; it matches the three-entry gachaButtonArray.
		/// </summary>
		Max
	}

	/// <summary>
	/// ガチャガチャタブを表示するためのTabタイプ
	/// </summary>
	public GachaData.TabType tabType;

	/// <summary>
	/// ペアレント
	/// </summary>
	private GameObject parentObject;

	/// <summary>
	/// ガチャ情報
	/// </summary>
	private GachaData gachaData;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_gachaData">Gacha data.</param>
	/// <param name="_parent">Parent.</param>
	public void Initialize(GachaData _gachaData, GameObject _parent){
		gachaData = _gachaData;
		
		parentObject = _parent;
	}

	// 文言変更
	public void ChangeText(GachaData _gachaData) {
		// Only swaps the stored gacha data; no label is updated here.
		gachaData = _gachaData;
	}

	/// <summary>
	/// タブ表示
	/// </summary>
	/// <param name="_active">If set to <c>true</c> active.</param>
	public void ChangeDisp(bool _active){
		if(rootObject != null){
			rootObject.SetActive(_active);
		}

		// アクティブならテーブルを再配置
		if(_active){
			listTable.Reposition();
		}
	}
}
