using UnityEngine;

/// <summary>
/// Single tab button that reports its tab type to the parent when pressed.
/// </summary>
public class GachaTabButton : MonoBehaviour {
	/// <summary>
	/// タブの種類
	/// </summary>
	public GachaData.TabType tabType;

	/// <summary>
	/// ボタンのパーツ
	/// </summary>
	public UIButtonCustom buttonCustom;

	/// <summary>
	/// アクテブ時のタグの変化させる奴
	/// </summary>
	public UISprite tabTag;

	/// <summary>
	/// ガチャのタイプ名
	/// </summary>
	public UILabel gachaName;

	/// <summary>
	/// 親
	/// </summary>
	private GameObject parentObject;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	/// <param name="_parent">Parent.</param>
	/// <param name="_isSelected">If set to <c>true</c> is selected.</param>
	public void Initialize(GachaData.TabType _tabType, GameObject _parent, bool _isSelected = false){
		tabType = _tabType;

		parentObject = _parent;

		gachaName.text = GachaData.GetGachaName(_tabType);

		// Called with isDisable false, so the tag starts white and only the selected state decides
		// if it is clickable.
		ChangeButtonSelected(_isSelected, false);
	}
	
	/// <summary>
	/// ボタンの状態変更
	/// </summary>
	/// <param name="_isSelected">If set to <c>true</c> is selected.</param>
	/// <param name="_isDisable">If set to <c>true</c> is disable.</param>
	public void ChangeButtonSelected(bool _isSelected, bool _isDisable){
		// ボタン選択時点、無効時点で無効にする
		buttonCustom.isEnabled = !_isSelected && !_isDisable;

		// 無効状態ならグレーアウト
		if(_isDisable){
			tabTag.color = Color.gray;
		}
		// 通常状態なら真っ白に戻す
		else{
			tabTag.color = Color.white;
		}
	}

	/// <summary>
	/// ボタン押下時
	/// </summary>
	public void OnPressButton(){
		if(parentObject != null){
			// SendMessage needs a method named OnPressTabButton on the parent, and does nothing
			// without a receiver when a parent is set.
			parentObject.SendMessage("OnPressTabButton", tabType);
		}
	}
}
