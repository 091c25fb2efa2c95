/*
 * Runs a scale-tweened text input dialog for one profile field, where INPUT_MODE selects the title
 * and the length limit. Setting fills the dialog with the current value and opens it, and typing
 * updates a length counter. OnClickDecide cleans, truncates and checks the text against the NG
 * word list before closing. Closing plays the tween backwards, and when the scale reaches zero,
 * OnFinishedScale hides the dialog and runs the callback, which can read inputResult. An NG word
 * opens an error dialog instead, and closing that dialog restores the opening value.
 */
using UnityEngine;

/// <summary>
/// プロフィール入力ダイアログ
/// </summary>
public class ProfileInputCtrl : MonoBehaviour
{
	//=========================================================================
	// メンバ、参照
	//=========================================================================
	private TweenScale m_dialogTween;
	private UILabel m_titleLabel;
	private UILabel m_fontNumLabel;
	private UILabel m_inputLabel;
	private UIInput m_inputText;
	private ProfilePlaneBaseMain.INPUT_MODE m_inputMode;
	private EventDelegate m_callback;

	public string inputResult;			//ユーザーが入力した文字列
	private string m_default;			//初期値

	/// <summary>
	/// Both tables are indexed by (int)INPUT_MODE, so their order must match the enum. For example,
	/// index 2 gives the 60-character limit.
	/// </summary>
	private string[] _titleName
		= new string[]{"ユーザー名編集", "主人公名編集", "メッセージ編集",	"おでかけメッセージ編集", "ありがとうメッセージ編集"};
	private int[] _fontRimit
		= new int[]{8, 8, 60, 20, 20};

	private CommonDialogCtrl m_errorDlg;

	//=========================================================================
	// 表示
	//=========================================================================
	public void Setting(ProfilePlaneBaseMain.INPUT_MODE inputMode_, string defaultString_, EventDelegate.Callback cb_)
	{
		m_inputMode = inputMode_;
		// References, the error dialog and the callback are resolved only on the first call, so
		// later calls reuse the first callback.
		if (m_dialogTween == null)
		{
			m_dialogTween       = this.transform.SafeFind("InputDialog").GetSafeComponent<TweenScale>();
			m_titleLabel        = m_dialogTween.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			m_fontNumLabel      = m_dialogTween.transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
			m_inputText         = m_dialogTween.transform.SafeFind("InputLabel").GetSafeComponent<UIInput>();
			m_inputLabel        = m_inputText.transform.SafeFind("Label").GetSafeComponent<UILabel>();
			m_callback = new EventDelegate();
			m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);

			m_errorDlg = this.transform.SafeFind("ErrorDialog").GetSafeComponent<CommonDialogCtrl>();
		}

		inputResult = defaultString_;
		m_titleLabel.text = _titleName[(int)inputMode_];
		m_inputLabel.text = defaultString_;
		m_inputText.value = defaultString_;
		m_fontNumLabel.text = m_inputLabel.text.Length + "/" + _fontRimit[(int)inputMode_];
		// A characterLimit of 0 leaves the NGUI input unlimited, so OnSubmitInput and
		// OnClickDecide apply the per-mode limit instead.
		m_inputText.characterLimit = 0;
		m_inputText.onReturnKey = UIInput.OnReturnKey.Submit;
		m_default = defaultString_;
		m_inputText.defaultText = m_default;
		this.gameObject.SetActive(true);
		m_dialogTween.ResetToBeginning();
		m_dialogTween.PlayForward();
		// Re-enables the decide and cancel buttons for this opening.
		isBtnClick = false;
	}

	/// <summary>
	/// ユーザーが完了ボタンを押した時
	/// </summary>
	public void OnSubmitInput()
	{
		//テキストを取得
		if (m_inputText.value.Length > _fontRimit[(int)m_inputMode]) 
		{
			// Cuts the text to the mode's limit. For example, 65 characters in a 60-limit field
			// keep the first 60.
			m_inputText.value = (m_inputText.value).Substring(0, _fontRimit[(int)m_inputMode]);
			m_fontNumLabel.text = m_inputLabel.text.Length + "/" + _fontRimit[(int)m_inputMode];
		}
	}
	
	/// <summary>
	/// ユーザーが文字を入力した時
	/// </summary>
	public void OnChangeInput()
	{ 
		m_fontNumLabel.text        = m_inputText.value.Length + "/" + _fontRimit[(int)m_inputMode];
	}

	/// <summary>
	/// フェードが終わった時
	/// </summary>
	public void OnFinishedScale()
	{
		// A scale of zero means the closing tween finished. The end of the opening tween is
		// ignored.
		if (m_dialogTween.value == Vector3.zero)
		{
			//非表示
			this.gameObject.SetActive(false);
			m_callback.Execute();
		}
	}
	
	//=========================================================================
	// 決定ビューを閉じる
	//=========================================================================
	bool isBtnClick = false;
	public void OnClickDecide()
	{
		// isBtnClick blocks repeated presses until the dialog is reopened or the error dialog
		// closes.
		if (isBtnClick) return;

		//空だった場合はデフォルトに戻す
		string inputStr = m_inputText.value;
		// Half-width and full-width spaces are removed only in this copy, for the emptiness check.
		// The input value keeps them.
		inputStr = inputStr.Replace(" ", string.Empty);
		inputStr = inputStr.Replace("　", string.Empty);

		if (inputStr.Length == 0)
		{
			m_inputText.defaultText = m_default;
			m_inputText.value = m_default;
			m_inputText.label.text = m_default;
			m_inputLabel.text = m_default;
		}

		///////////////////////////////////////////
		// ↓「未登録文字チェック」
		///////////////////////////////////////////
		m_inputText.value = UnregisteredFontChecker.cutStringUnregisteredFont( 
				m_inputText.value,
				m_inputText.label.bitmapFont,
				true,
				false);
		// The label copies are updated so that inputResult, which is read from m_inputLabel,
		// reflects the filtered text.
		m_inputText.label.text = m_inputText.value;
		m_inputLabel.text = m_inputText.value;

		///////////////////////////////////////////
		// ↑「未登録文字チェック」
		///////////////////////////////////////////

		//テキストを取得
		if (m_inputText.value.Length > _fontRimit[(int)m_inputMode]) 
		{
			m_inputText.value = (m_inputText.value).Substring(0, _fontRimit[(int)m_inputMode]);
			m_fontNumLabel.text = m_inputLabel.text.Length + "/" + _fontRimit[(int)m_inputMode];
		}
		inputResult = m_inputLabel.text;

		// NGワードチェック
		inputStr = inputResult;
		inputStr = inputStr.Replace(" ", string.Empty);
		inputStr = inputStr.Replace("　", string.Empty);

		string errorCode;
		// Both name modes are checked with the NAME word type, and the other fields use NONE.
		MasterData.NgWord.TYPE ngWordType =
			(m_inputMode == ProfilePlaneBaseMain.INPUT_MODE.CHARA_NAME || m_inputMode == ProfilePlaneBaseMain.INPUT_MODE.NAME)
			? (MasterData.NgWord.TYPE.NAME)
			: (MasterData.NgWord.TYPE.NONE);

		// CheckNgWord receives the result with all spaces removed, and returns an error code to
		// show when it finds a match.
		bool isNgWord = Singleton<MasterStatus>.GetInstance().CheckNgWord(ngWordType, inputStr, out errorCode );
		if (isNgWord)
		{
			// NGワードのエラーがあれば、エラー表示(エラーコード設定)
			UILabel label = m_errorDlg.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
			// The error code is wrapped in NGUI colour markup before display.
			label.text                = "[535353]" + errorCode + "[-]";
			m_errorDlg.Open(this.OnClosedErrorDialogCallback);
		}
		else
		{
			// Without an NG word the dialog closes, and OnFinishedScale then runs the callback.
			m_dialogTween.PlayReverse();
		}

		// Set on both paths. After an error, OnClosedErrorDialogCallback clears it again.
		isBtnClick = true;
	}
	/// <summary>
	/// Restores every copy of the text, and inputResult, to the opening value, so the rejected text
	/// is discarded.
	/// </summary>
	private void OnClosedErrorDialogCallback()
	{
		m_inputText.defaultText = m_default;
		m_inputText.value = m_default;
		m_inputText.label.text = m_default;
		m_inputLabel.text = m_default;
		inputResult = m_default;
		isBtnClick = false;
	}
	
	public void OnClickCancel()
	{
		if (isBtnClick) return;

		// Cancel leaves inputResult at the opening value, because a successful decide blocks
		// cancel and a rejected one was undone by the error dialog.
		m_dialogTween.PlayReverse();

		isBtnClick = true;
	}
}
