/*
 * Shows scripted character dialogue in the tutorial's message window, one page at a time.
 * RequestMeaage picks a fixed run of pages by pattern number and opens the first one. On each
 * mouse press, Update first completes a page that is still being typed, then opens the next queued
 * page, and finally closes. It also switches three of the emphasis sprites on or off depending on
 * which page is about to be shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	public class SelRhythmTutorialContoroller : MonoBehaviour
	{
		/// <summary>
		/// Pages carry bracketed inline tags and are queued by index in RequestMeaage. Reordering
		/// this array changes which pages each pattern shows and which sprite Update highlights.
		/// </summary>
		private static readonly string[] testMessage = new string[18]
		{
			"[chara:4][face:1][black]ジャ～ン！ここで今遊べる[red]演目[black]と[red]難易度[black]が選択できるよ。[wait:30][br][black]試しに難易度を変更してみよっか！ボタンをタップして☆[wait:30][br]",
			"[chara:2][face:1][black]………！？おい、陽向…[wait:30][br][black]難易度と一緒に説明役も切り替わってるんだが…[wait:30][br]",
			"[chara:2][face:1][black]…まぁいい、続きは俺が引き継ごう。[wait:30][br][black]演目は[red]「EASY」「NORMAL」「HARD」[black]の3段階ある。[wait:30][br]",
			"[chara:2][face:1][red]難易度ボタン[black]をタップすると難易度を変更できるが…[wait:30][br][black]お前は新入りだ。まずはEASYから始めるのがいいだろう。[wait:30][br]",
			"[chara:2][face:1][black]演目は1曲を3つに分けた[red]「PartA」「PartB」「PartC」[black]と、[wait:30][br][black]1曲通して遊べる[red]「Full」[black]の4部構成になっている。[wait:30][br]",
			"[chara:2][face:1][black]PartAをクリアするとBが、BをクリアするとCが開く。[wait:30][br][red]A、B、Cと順番にプレイ[black]して集大成の[red]Full[black]に臨め。[wait:30][br]",
			"[chara:2][face:1][black]ふむ…折角だ、実際にミュージカルを上演してみるか。[wait:30][br][black]まずはPartAで肩慣らしだな。選択してみろ。[wait:30][br]",
			"[chara:6][face:1][black]いらっしゃい。[wait:30][br][black]ここからは俺がキミをエスコートするよ。[wait:30][br]",
			"[chara:6][face:1][black]まずはミュージカルをサポートしてくれるゲストを選ぼう！[wait:30][br][black]ゲストを呼ぶと[red]チームの能力がアップ[black]するよ。[wait:30][br]",
			"[chara:6][face:1][black]次にミュージカルを演じるチームを選ぼう。[wait:30][br][black]今回はさっき作ったチームを用意しておいたよ。[wait:30][br]",
			"[chara:6][face:1][black]演目には[red]属性[black]があって、演目と[red]同じ属性のキャスト[black]を[wait:30][br][red]チームに沢山入れる[black]と、パフォーマンスがUPするよ！[wait:30][br]",
			"[chara:6][face:1][black]それじゃあ、[red]開演[black]を押してミュージカルを始めようか。[wait:30][br]",
			"[chara:6][face:1][black]遊ぶには[red]APが必要[black]なんだけど…[wait:30][br]",
			"[chara:6][face:2][black]今回はキミの可愛さに免じて、タダにしておくね。ふふっ！[wait:30][br]",
			"[chara:1][face:1][black]これは[red]テンションボーナス[black]といって、[wait:30][br][red]SCOREが高く[black]なる等、ミュージカルで大活躍する機能だよ！[wait:30][br]",
			"[chara:1][face:1][black]テンションボーナスは、[red]楽屋で差し入れ[black]を渡すと貰える[wait:30][br][green]テンションptを貯める[black]と、使えるようになるんだ。[wait:30][br]",
			"[chara:1][face:2][black]使うごとに[red]♪を1つ消費[black]するんだけど、今回はサービス！[wait:30][br][black]それじゃあ、スイッチを右に入れてみて！[wait:30][br]",
			"[chara:1][face:2][black]こんな風に、使う時は[red]スイッチを入れて[black]から[red]開演[black]してね。[wait:30][br][black]これで準備OK！それじゃあ、レッツプレイ♪[wait:30][br]"
		};

		private CharaMsgWndCtrl m_charaMsgWndCtrl;

		private bool m_isOpen;

		/// <summary>
		/// Pages still to show; the page on screen has already been removed.
		/// </summary>
		private List<string> m_dispMsgList = new List<string>();

		public GameObject[] m_emphasisSprite;

		public MaskLayerCtrl m_maskLayerCtrl;

		private int m_pattern;

		private void Awake()
		{
			Transform transform = GameObject.Find("TutorialGui").transform;
			m_charaMsgWndCtrl = transform.FindChild("CharacterMessageWindow").GetComponent<CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
			// Nine highlight objects, SpriteEmphasis0 to SpriteEmphasis8, found under the
			// TutorialGui object, which must exist when Awake runs.
			m_emphasisSprite = new GameObject[9];
			for (int i = 0; i < m_emphasisSprite.Length; i++)
			{
				m_emphasisSprite[i] = transform.FindChild("SpriteEmphasis" + i).gameObject;
			}
		}

		private void Start()
		{
		}

		public bool isMsgWindowActive
		{
			get
			{
				return m_isOpen;
			}
		}

		private void Update()
		{
			// Every press while open plays the tap sound, whichever branch follows.
			if (m_isOpen && Input.GetMouseButtonDown(0))
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
				if (!m_charaMsgWndCtrl.IsDispFinished())
				{
					m_charaMsgWndCtrl.SetDispAllMes();
				}
				else if (m_dispMsgList.Count > 0)
				{
					// Pages are matched by string equality, so a highlight turns on only when the
					// next page is exactly that array entry. The first page of a pattern is opened
					// in RequestMeaage and never changes these sprites.
					m_emphasisSprite[4].SetActive(m_dispMsgList[0] == testMessage[10]);
					m_emphasisSprite[5].SetActive(m_dispMsgList[0] == testMessage[5]);
					m_emphasisSprite[8].SetActive(m_dispMsgList[0] == testMessage[2]);
					m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
					m_dispMsgList.Remove(m_dispMsgList[0]);
				}
				else
				{
					m_isOpen = false;
					// After pattern 6 the window is not told to close, though m_isOpen still
					// becomes false.
					if (m_pattern != 6)
					{
						m_charaMsgWndCtrl.Close();
					}
				}
			}
			// The window object stays active while dialogue is open or while its isAct flag is
			// set.
			m_charaMsgWndCtrl.gameObject.SetActive(m_isOpen || m_charaMsgWndCtrl.isAct);
		}

		private void OnDispFinishedText()
		{
		}

		/// <summary>
		/// Replaces any queued pages with the run for the pattern. An unknown pattern queues
		/// nothing, opens no window and leaves m_isOpen unchanged.
		/// </summary>
		public void RequestMeaage(int pattern)
		{
			m_pattern = pattern;
			m_dispMsgList.Clear();
			switch (pattern)
			{
			case 0:
			{
				MasterData.PerformMusicalGroup performMusicalGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(1001);
				m_dispMsgList.Add(testMessage[4]);
				m_dispMsgList.Add(testMessage[5]);
				// String.Replace substitutes every [musical_name] token in page 6 with the name of
				// group 1001, or with "no title" when the lookup returns null.
				string item2 = testMessage[6].Replace("[musical_name]", (performMusicalGroup == null) ? "no title" : performMusicalGroup.name);
				m_dispMsgList.Add(item2);
				break;
			}
			case 1:
				m_dispMsgList.Add(testMessage[7]);
				m_dispMsgList.Add(testMessage[8]);
				break;
			// Pattern 2, for example, opens page 9 and leaves pages 10 to 13 queued. Once typing
			// has finished, four more presses show them and a fifth closes the window.
			case 2:
				m_dispMsgList.Add(testMessage[9]);
				m_dispMsgList.Add(testMessage[10]);
				m_dispMsgList.Add(testMessage[11]);
				m_dispMsgList.Add(testMessage[12]);
				m_dispMsgList.Add(testMessage[13]);
				break;
			case 3:
				m_dispMsgList.Add(testMessage[14]);
				m_dispMsgList.Add(testMessage[15]);
				m_dispMsgList.Add(testMessage[16]);
				break;
			case 4:
				m_dispMsgList.Add(testMessage[17]);
				break;
			case 5:
				m_dispMsgList.Add(testMessage[0]);
				break;
			case 6:
				m_dispMsgList.Add(testMessage[1]);
				m_dispMsgList.Add(testMessage[2]);
				m_dispMsgList.Add(testMessage[3]);
				break;
			}
			if (m_dispMsgList.Count > 0)
			{
				m_isOpen = true;
				m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
				m_dispMsgList.Remove(m_dispMsgList[0]);
			}
		}
	}
}
