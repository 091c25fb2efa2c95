/*
 * Shows one tip from the loaded tips data through a step machine driven by Update. It waits for
 * HelpJsonData, picks a tip, fades in, waits for a click or tap, fades out, and then reports
 * finished through IsFinish. OnEnable restarts the sequence from step 0.
 */
using System.Collections;
using UnityEngine;

public class TipsController : MonoBehaviour
{
	public bool						m_IsDebugMode;				// 指定するなら
	public int						m_DebugIndex;				// 指定する数字

	/// <summary>
	/// Picks which of the four tips lists the tip is drawn from.
	/// </summary>
	public int						m_useArrayIndex;

	SDCharaCtrl						m_charaBase;				//! アイドルバストアップ
	UILabel							m_msgLabel;					//! テキスト
	TweenAlpha						m_tweenAlphaFade;			//! フェード

	int								m_step;

	void Awake()
	{
		m_msgLabel = transform.SafeFind("SpriteMsgBase/Label").GetSafeComponent<UILabel>();
		m_charaBase = transform.SafeFind("CharaBase").GetSafeComponent<SDCharaCtrl>();
		// Random.Range with ints excludes the upper bound, so the model number is 1 to 6.
		m_charaBase.ChangeIdolModel(UnityEngine.Random.Range(1,7),false);
		m_tweenAlphaFade = transform.SafeFind("PanelFade").GetSafeComponent<TweenAlpha>();
	}

	void OnEnable()
	{
		Singleton<HelpJsonData>.GetInstance().LoadJsonData(this);
		m_step = 0;
	}

	public bool IsFinish()
	{
		return (m_step == 5);
	}

	void Update()
	{
		switch(m_step) {
		case 0:
			if(Singleton<HelpJsonData>.GetInstance().IsLoadCompleted) {
				Hashtable hash = null;
				if(m_IsDebugMode) {
					hash = Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex][m_DebugIndex];
				} else {
					// The index falls in 0 to Count - 1; an empty list throws here.
					hash = Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex][UnityEngine.Random.Range(0, Singleton<HelpJsonData>.GetInstance().m_tipsHashList[m_useArrayIndex].Count)];
				}
				m_msgLabel.text = hash["msg"].ToString();
				m_step = 1;
			}
			break;
		case 1:
			m_tweenAlphaFade.PlayForward();
			m_step = 2;
			break;
		case 2:
			// The tween disables itself when it finishes, and both wait steps poll for that.
			if(!m_tweenAlphaFade.enabled) {
				m_step = 3;
			}
			break;
		case 3:
			if(Input.GetMouseButtonDown(0)) {
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_01",false);
				m_tweenAlphaFade.PlayReverse();
				m_step = 4;
			}
			break;
		case 4:
			if(!m_tweenAlphaFade.enabled) {
				m_step = 5;
			}
			break;
		case 5:
			break;
		}
	}

}
