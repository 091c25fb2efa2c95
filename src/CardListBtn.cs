/*
 * Controls the look of one decide or cancel button in a card list. SetMode switches between OFF
 * (animation hidden, black sprite, grey text) and ON (animation restarted, blue sprite for OK or
 * red for NG, white text). Start puts the button in OFF unless a mode was set earlier.
 */
using UnityEngine;

//============================================================
//カードリスト決定ボタン用クラス
//============================================================
public class CardListBtn : MonoBehaviour
{
	//=================================================
	//列挙型
	//=================================================
	public enum TYPE
	{
		OK =0,	//ボタンのタイプ→決定
		NG,	//ボタンのタイプ→キャンセル
	}
	public enum MODE
	{
		NONE = 0,	//無効
		OFF,		//OFF状態
		ON,		//ON状態
	}

	//=================================================
	//コンポ－ネント
	//=================================================
	public UISprite BtnImg;			//画像
	public GameObject DecideAnim;	//アニメーション
	public UILabel BtnLabel;		//テキスト

	//=================================================
	//変数
	//=================================================
	public TYPE Type;		//ボタンタイプ
	/// <summary>
	/// Starting at NONE means the first SetMode(OFF) is not skipped by the no-change check.
	/// </summary>
	MODE kMode = MODE.NONE;	//ボタンの状態
	
	//=================================================
	//起動
	//=================================================
	void Awake()
	{
	}

	//=================================================
	//初期化
	//=================================================
	void Start()
	{
		// An earlier SetMode(ON) is kept, because this runs only when no mode has been set.
		if(kMode == MODE.NONE)
		{
			this.SetMode(MODE.OFF);
		}
	}

	//=================================================
	//更新
	//=================================================
	void Update()
	{
	}

	//=================================================
	//状態のセット
	//=================================================
	public void SetMode(MODE _mode)
	{
		if(this.kMode == _mode)
		{
			return;	//変化しなければ何もしない
		}

		switch(_mode)
		{
		case MODE.OFF:
		// NONE also lands here: it shows OFF visuals while kMode records NONE.
		default:
			{
				//アニメOFF
				DecideAnim.SetActive(false);

				//画像変更
				ChangeSprite(BtnImg, "layout_button_black");		

				//テキスト変更
				BtnLabel.color = new Color32(197,197,197,255);
			}
			break;
		case MODE.ON:
			{
				//アニメON
				DecideAnim.SetActive(true);

				//画像変更
				ChangeSprite(BtnImg, (Type == TYPE.OK) ? "cmn_win_button_blue" : "cmn_win_button_red");		

				//テキスト変更
				BtnLabel.color = Color.white;

				//アニメーションを最初から
				var tweenColor = DecideAnim.GetSafeComponent<TweenColor>();
				var tweenScale = DecideAnim.GetSafeComponent<TweenScale>();
				tweenColor.ResetToBeginning();	tweenColor.PlayForward();
				tweenScale.ResetToBeginning();	tweenScale.PlayForward();
			}
			break;
		}
		this.kMode = _mode;
	}

	//=================================================
	//画像変更
	//=================================================
	void ChangeSprite(UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
	}
}
