/*
 * Cycles an idol's speech bubble through talk lines. Setting takes the character id from the
 * IdolCtrl. With a menu controller it loads the player's talk list for that character; otherwise
 * it builds a single line from the stored friend's comment. Update advances the line whenever
 * changeTime is reached while not paused, and a tap advances it at once with voice. Each change
 * replays the bubble tween, updates the text and sets the idol's face.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdolCommentCtrl : MonoBehaviourCtrl
{
	public float changeTime;

	private IdolCtrl m_sdIdol;

	private int m_charaId;

	private TweenScale m_commentAnimTween;

	private UILabel m_commentLabel;

	private List<CharacterData.TheatreTalkInfo> m_mesList;

	private int m_mesIdx;

	private float m_count;

	private bool m_isInit;

	/// <summary>
	/// Both voice tables are indexed by character id minus one and have seven entries.
	/// </summary>
	private string[] m_friendTheaterVoiceList = new string[7] { "sv_01101", "sv_02101", "sv_03101", "sv_04101", "sv_05101", "sv_06101", "sv_07101" };

	private string[] m_mainQuestVoiceList = new string[7] { "sv_01006", "sv_02007", "sv_03004", "sv_04004", "sv_05008", "sv_06409", "sv_07005" };

	public void Setting(IdolCtrl ctrl_)
	{
		// Only the first call initializes; later calls are ignored.
		if (!(m_sdIdol == null))
		{
			return;
		}
		m_sdIdol = ctrl_;
		m_charaId = m_sdIdol.GetSdCharaId();
		Transform transform = base.transform.SafeFind("Comment");
		m_commentAnimTween = transform.GetSafeComponent<TweenScale>();
		m_commentAnimTween.isNoControllStartTween = true;
		m_commentLabel = transform.SafeFind("Board/Message").GetSafeComponent<UILabel>();
		m_mesList = new List<CharacterData.TheatreTalkInfo>();
		if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
		{
			if (Singleton<UserStatus>.GetInstance().characterList != null)
			{
				// characterList is indexed by character id minus one.
				m_mesList = Singleton<UserStatus>.GetInstance().characterList[m_charaId - 1].theatreTalk;
			}
		}
		else
		{
			m_mesList = new List<CharacterData.TheatreTalkInfo>();
			CharacterData.TheatreTalkInfo theatreTalkInfo = new CharacterData.TheatreTalkInfo();
			theatreTalkInfo.talkText = "[393939]" + MenuController.GetFriendTheaterData().friendData.thxComment;
			theatreTalkInfo.voice = m_friendTheaterVoiceList[m_charaId - 1];
			theatreTalkInfo.faceType = 1;
			m_mesList.Add(theatreTalkInfo);
		}
		m_mesIdx = 0;
		if (m_mesList.Count > 0)
		{
			if (m_mesList[m_mesIdx].talkText != null)
			{
				// Escaped "\n" sequences in the data become real line breaks.
				m_commentLabel.text = m_mesList[m_mesIdx].talkText.Replace("\\n", "\n");
			}
			else
			{
				m_commentLabel.text = "[" + m_mesIdx + "]: nullなんですけど！";
			}
		}
		m_isInit = true;
	}

	private void ChangeComment(bool isVoice_ = false)
	{
		if (!m_isInit)
		{
			return;
		}
		m_commentAnimTween.ResetToBeginning();
		m_commentAnimTween.PlayForward();
		// The index wraps to 0 past the end, so a single-line list repeats the same line.
		m_mesIdx++;
		if (m_mesIdx >= m_mesList.Count)
		{
			m_mesIdx = 0;
		}
		if (m_mesList.Count > 0)
		{
			if (m_mesList[m_mesIdx].talkText != null)
			{
				m_commentLabel.text = m_mesList[m_mesIdx].talkText.Replace("\\n", "\n");
				if (isVoice_)
				{
					// A voice of "0" falls back to the character's entry in m_mainQuestVoiceList.
					if (m_mesList[m_mesIdx].voice == "0")
					{
						MonoSingleton<TheaterSound>.GetInstance().PlayVoiceWait(m_mainQuestVoiceList[m_charaId - 1], 30, false);
					}
					else
					{
						MonoSingleton<TheaterSound>.GetInstance().PlayVoiceWait(m_mesList[m_mesIdx].voice, 30, false);
					}
				}
			}
			else
			{
				m_commentLabel.text = "[" + m_mesIdx + "]: nullなんですけど！";
			}
			// faceType is cast straight to IdolCtrl.FACE_TYPE; ChangeFace logs values beyond its
			// sprite table.
			m_sdIdol.ChangeFace((IdolCtrl.FACE_TYPE)m_mesList[m_mesIdx].faceType);
		}
		// Reset here so auto-advance waits a full changeTime after a tap.
		m_count = 0f;
	}

	public void OnClickComment()
	{
		ChangeComment(true);
	}

	private void Update()
	{
		if (!MonoBehaviourCtrl.IsPause())
		{
			// The counter grows by DorviTra's count value each frame, so changeTime is measured in
			// those units.
			m_count += Singleton<DorviTra>.GetInstance().GetCountValue();
			if (m_count >= changeTime)
			{
				m_count = 0f;
				ChangeComment();
			}
		}
	}
}
