/*
 * Shows the continue prompt for a performance whose members have run out of toughness, using the
 * shared simple dialog and the shop dialog found in the scene. The player's jewel count, compared
 * with the required number, picks the dialog type: 0 offers to spend jewels and 1 offers to buy
 * them. Cancelling either one opens warning type 2, which either ends the performance or goes back
 * to the jewel check. Callers poll IsOpen and GetResult, and OnFinishShopDialog re-runs the check
 * after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	public class GuiContinueWindow
	{
		//結果.
		private bool m_isDecide=false;
		/// <summary>
		/// Only meaningful once m_isDecide is true; true means the player chose to spend jewels,
		/// false means they ended the performance.
		/// </summary>
		private bool m_isContinue=false;
	
		//タイプ.
		private int m_type=0;
		
		//演目の表示フラグ.
		private bool m_isEventInfo;
		
		//オープン状態フラグ.
		private bool m_isOpen = false;
		
		//必要夢石の数.
		private int m_continueJewelNum = 5;
		
		//ダイアログ.
		private SimpleDialogCtrl m_dialog;
		private ShopDialogCtrl m_shopDialog;
		/// <summary>
		/// Looks up scene objects by name, so it must be constructed while "DialogPanelSimple"
		/// exists; the shop dialog is found relative to the simple dialog's grandparent.
		/// </summary>
		public GuiContinueWindow (int continueJewelNum)
		{
			m_continueJewelNum = continueJewelNum;
			m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();
			m_shopDialog = m_dialog.transform.parent.parent.FindChild("MenuCommonDisp/ShopDialog").transform.GetComponent<ShopDialogCtrl>();
		}
		/**
	 * ショップ画面から戻った際に呼ばれるメソッド.
	 */
		public void OnFinishShopDialog()
		{
			// Re-checks jewels after shopping: with 5 required and 3 held, type 1 reopens; after
			// buying up to 8, type 0 appears. The open state and the results are left unchanged.
			OpenWindowInternal(Singleton<UserStatus>.GetInstance().playerState.jewel < m_continueJewelNum ? 1:0);

		}

		/// <summary>
		/// Opens the window.
		/// </summary>
		/// <param name="isEventInfo">If set to <c>true</c> is event info.</param>
		public void OpenWindow(bool isEventInfo)
		{
			// Clears any earlier decision so GetResult does not report a stale answer for the new
			// prompt.
			m_isDecide = false;
			m_isContinue = false;
			m_isOpen = true;
			m_isEventInfo = isEventInfo;
			OpenWindowInternal(Singleton<UserStatus>.GetInstance().playerState.jewel < m_continueJewelNum ? 1:0);
		}

		/// <summary>
		/// Type 0 is spend, 1 is buy and 2 is the quit warning; m_type keeps the current one for
		/// IsOpenWarning.
		/// </summary>
		private void OpenWindowInternal(int type)
		{
			m_type=type;
			switch (type) {
			case 0:
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> selectButtonTexts = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				selectButtonTexts.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
				selectButtonTexts.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使う"));
				// The dialog is taller when the event notice is added so the extra line fits.
				m_dialog.Open("コンティニュー", Utility.ColorDefaultTextStr + "メンバーのタフネスがなくなりました。\n夢石を" + Utility.ColorStoneTextStr + m_continueJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\nタフネスを全回復して\n上演を続けることができます。"+ (m_isEventInfo ? "\n\n[FF0000FF]順位ボーナスは入りませんのでご注意ください。" : string.Empty) + Utility.ColorDefaultTextStr + "\n\n所持夢石：" + Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個",selectButtonTexts, false,OnClickButton0, Color.white,new Vector2(670,m_isEventInfo ? 470:400));
				break;
			case 1:
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> titleListz = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				titleListz.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
				titleListz.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購入する"));
				m_dialog.Open("コンティニュー", Utility.ColorDefaultTextStr + "メンバーのタフネスがなくなりました。\n夢石を" + Utility.ColorStoneTextStr + m_continueJewelNum + "個" + Utility.ColorDefaultTextStr + " 使うと\nタフネスを全回復して\n上演を続けることができます。"+ (m_isEventInfo ? "\n\n[FF0000FF]※順位ボーナスは入りませんのでご注意ください。" : string.Empty) + Utility.ColorDefaultTextStr + "\n\n夢石を購入しますか？\n所持夢石：" + Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", titleListz, false, OnClickButton1, Color.white,new Vector2(670,m_isEventInfo ? 490:400));
				break;
			case 2:
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> titleList2 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				titleList2.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演終了"));
				titleList2.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する"));
				m_dialog.Open("注意", Utility.ColorDefaultTextStr + "ここで上演を終了すると\nこの演目で得た報酬は入手できません。", titleList2, true, OnClickButton2, Color.white,winSize:new Vector2(670,350));
				break;
			}
		}

		private void OnClickButton0(int idx)
		{
			// Index 1 is the second button added, the PURCHASE "use" button; any other index means
			// cancel and leads to the warning. No jewels are deducted here; the caller acts on
			// GetResult.
			if (idx!=1) {

				OpenWindowInternal(2);
			} else {
				m_isOpen = false;
				m_isDecide = true;
				m_isContinue = true;
				m_shopDialog.transform.parent.gameObject.SetActive(false);
			}
		}
		private void OnClickButton1(int idx)
		{
			if (idx!=1) {
				OpenWindowInternal(2);
			}
			else{
				//購入ボタン押下.
				m_shopDialog.transform.parent.gameObject.SetActive(true);
				// The window stays open while the shop is shown; OnFinishShopDialog brings the
				// player back to the prompt.
				m_shopDialog.gameObject.SetActive(true);
			}
			
		}
		
		private void OnClickButton2(int idx)
		{
			// Index 0 is the first, "end performance" button; the other choice re-evaluates
			// jewels, because they may have changed since the first prompt.
			if (idx != 0) {
				OpenWindowInternal(Singleton<UserStatus>.GetInstance().playerState.jewel < m_continueJewelNum ? 1:0);
			} else {
				m_isOpen = false;
				m_isDecide = true;
				m_isContinue = false;
				m_shopDialog.transform.parent.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Returns whether a choice has been made and writes the choice into isContinue.
		/// </summary>
		public bool GetResult(ref bool isContinue) {
			isContinue = m_isContinue;
			return m_isDecide;
		}
		public bool IsOpen() {
			return m_isOpen;
		}
		/// <summary>
		/// True only while the quit warning is showing.
		/// </summary>
		public bool IsOpenWarning() {
			return m_isOpen && m_type == 2;
		}
		
	}
	
}
