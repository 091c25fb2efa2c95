/*
 * Plays theater sound effects, voices and background music through the AdxSoundManager singleton,
 * and holds back repeats of the same sound. Sound effects and voices share one log of recently
 * played names and a frame counter that Update advances. Because of this, a repeat check made for
 * one kind of sound also sees plays of the other kind. Sound effects are picked by SE_LABEL, whose
 * integer value indexes seNameList, and BGM is picked by BGM_LABEL, which indexes bgmNameList.
 * Each enum must therefore keep the same order as its list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シアター内サウンド再生
/// </summary>
public class TheaterSound : MonoSingleton<TheaterSound>
{
	public enum BGM_LABEL
	{
		HOME,
		BACKSTAGE,
		NONE,
	}

	public enum SE_LABEL
	{
		CMN_TAP,					// タップ
		CMN_CANCEL,					// キャンセル
		CMN_DECIDE,					// 決定
		CMN_ERROR,					// エラー
		CMN_GAGEUP,					// ゲージ増加
		CMN_HEAL,					// 回復
		BEAR_FRUIT,					// 果実発見
		BEAR_FRUIT_RARE,			// レア果実発見
		TAP_VISITOR_GIRL_00,		// 来場者タップ(女の子0)
		TAP_VISITOR_GIRL_01,		// 来場者タップ(女の子1)
		TAP_VISITOR_BOY_00,			// 来場者タップ(男の子)
		GET_FRUIT,					// 果物入手
		EFC_FRUIT_JUMP,				// 果実ジャンプ
		EFC_FRUIT_FLY,				// 果実飛ばす
		EFC_FRUIT_FLY_RARE,			// レア果実飛ばす
		EFC_FRUIT_TOUCHDOWN,		// 果物着弾
		EFC_PRESENT_TOUCHDOWN,		// プレゼント着弾
		EFC_PRESENT_OPEN,			// プレゼント開封
		TAP_MENU,					// タップメニュー
		ANIM_VISITOR,				// 客リアクション
		SET_AVATOR,					// アバター着せ替え（通常）
		SET_AVATOR_INTERIOR,		// アバター着せ替え（和服）
		BUY_AVATOR,					// アバター売買
		TAP_DOOR,					// 扉タップ
		CLOSE_DOOR,					// HOMEに戻った時扉がしまる
		EFC_CHEER,					// キャラ全体のリアクション
		CMN_WINDOW_SLIDE,			// ウインドウスクライド
		CMN_BANNER_SLIDE,			// バナースクライド
		GET_PRESENT,				// 贈り物入手音
	}

	/// <summary>
	/// Frames since the last logged play. Each Update adds one, and every PlaySE and PlayVoice
	/// overload except PlayVoiceWait resets it to 0.
	/// </summary>
	private ulong playCount = 0;
	/// <summary>
	/// Update frames left during which PlayVoiceWait will not play. It is set from wait_ and
	/// counted down to 0.
	/// </summary>
	private int playWait = 0;

	/// <summary>
	/// Indexed by (int)SE_LABEL, so entry i must be the cue for label i; for example, GET_FRUIT
	/// (value 11) maps to the twelfth entry.
	/// </summary>
	private string[] seNameList = new string[]{
		// 共通
		"yt_01",	// タップ
		"yt_02",	// キャンセル
		"yt_03",	// 決定
		"yt_04",	// エラー
		"yt_05",	// ゲージ増加
		"yt_06",	// HP回復
	
		// 客
		"yt_11",	// 果実発見
		"yt_12",	// レア果実発見
		"yt_13",	// タップ(女の子0)
		"yt_14",	// タップ(女の子1)
		"yt_15",	// タップ(男の子)

		// エフェクト
		"yt_16",		// 果実入手
		"yt_17",		// 果実ジャンプ
		"yt_18",		// 果実飛ばす
		"yt_19",		// レア果実飛ばす
		"yt_20",		// 果物着弾
		"yt_21",		// プレゼント着弾
		"yt_36",		// プレゼント開封
		"yt_22",		// メニュー開閉SE
		"yt_23",		// 客リアクション
		"yt_24",		// アバター着せ替え（通常）
		"yt_25",		// アバター着せ替え（和服）
		"yt_26",		// アバター売買
		"yt_27",		// 扉タップ
		"yt_28",		// 帰る時の扉SE
		"yt_29",		// キャラ間エフェクト
		"yt_08",		// ウインドウスクライドSE
		"yt_09",		// バナースクライドSE
		"yt_37",		// 贈り物入手音
	};

	private string[] bgmNameList = new string[]{
		"bgm_home01",		// ホーム
		"bgm_dressroom01",	// 楽屋
	};

	/// <summary>
	/// Last label passed to PlayBGM or PlayBGMStrong. It starts as NONE, so the first PlayBGM call
	/// with HOME or BACKSTAGE always plays.
	/// </summary>
	private BGM_LABEL playNow = BGM_LABEL.NONE;

	// 持続チェック用カウント
	private ulong samePlayCheckTime = 4;
	
	// 再生ログ
	private List<string> playLog = new List<string>();

	/// <summary>
	/// Returns null without playing when the manager is not ready; otherwise plays the named cue
	/// from the common SE cue sheet.
	/// </summary>
	private CriAtomExPlayback? PlaySECore(string name_, bool isLoop_ = false)
	{
		if(!AdxSoundManager.GetInstance(true).IsReady)
		{
			return null;
		}

		CriAtomExPlayback? play;
		play = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, name_, isLoop_);

		return play;
	}

	/// <summary>
	/// Uses the same readiness gate as PlaySECore but plays from the VOICE cue sheet.
	/// </summary>
	private CriAtomExPlayback? PlayVoiceCore(string name_, bool isLoop_ = false)
	{
		if(!AdxSoundManager.GetInstance(true).IsReady)
		{
			return null;
		}

		CriAtomExPlayback? play;
		play = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.VOICE, name_, isLoop_);

		return play;
	}

	//--------------------------------
	// SE再生
	public CriAtomExPlayback? PlaySE(SE_LABEL label_, bool isLogCheck_ = false, bool isLoop_ = false)
	{
		string seName;
		seName = seNameList[(int)label_];

		// 同じSEが存在していたら、ログに残った場合再生させない
		if(isLogCheck_)
		{
			// With isLogCheck_ set, a name equal to the newest log entry is dropped if fewer than
			// samePlayCheckTime (4) Update frames have passed since the last logged play; for
			// example, two CMN_TAP calls two frames apart play only once.
			if(playLog.Count > 0)
			{
				if(playLog[playLog.Count-1] == seName)
				{
					if(playCount < samePlayCheckTime)
					{
						return null;
					}
				}
			}
		}

		CriAtomExPlayback? play;
		play = PlaySECore(seName, isLoop_);

		// The counter reset and the log append happen even when PlaySECore returned null because
		// the manager was not ready.
		playCount = 0;
	
		playLog.Add(seName);
		// Keeps the log at no more than 100 entries by dropping the oldest one.
		if(playLog.Count > 100)
		{
			playLog.RemoveAt(0);
		}

		return play;
	}

	/// <summary>
	/// Counts how many of the newest log entries in a row equal this name, and skips playing once
	/// that run reaches sameCount_; a value of 0 turns the check off. For example, with a log
	/// ending A, B, B, sameCount_ 2 skips B, while sameCount_ 3 counts 2, reaches A, breaks out and
	/// plays.
	/// </summary>
	public CriAtomExPlayback? PlaySE(SE_LABEL label_, int sameCount_, bool isLoop_ = false)
	{
		string seName;
		seName = seNameList[(int)label_];

		// 同じSEが存在していたら、ログに残った場合再生させない
		if((sameCount_ != 0) && (playLog.Count > 0))
		{
			if(playLog[playLog.Count-1] == seName)
			{
				int sameCount = 0;
				for(int idx = playLog.Count-1; idx >= 0; idx--)
				{
					if(seName == playLog[idx])
					{
						sameCount++;
					}
					else
					{
						break;
					}

					if(sameCount >= sameCount_)
					{
						return null;
					}
				}
			}
		}

		CriAtomExPlayback? play;
		play = PlaySECore(seName, isLoop_);

		playCount = 0;
	
		playLog.Add(seName);
		if(playLog.Count > 100)
		{
			playLog.RemoveAt(0);
		}

		return play;
	}

	//--------------------------------
	// BGM再生
	public void PlayBGM(BGM_LABEL label_)
	{
		// A repeated call for the track already playing returns early, so the track is not
		// restarted.
		if(playNow == label_)
		{
			return;
		}

		string bgmName;
		bgmName = bgmNameList[(int)label_];

		AdxSoundManager.GetInstance(true).PlayBgm(bgmName, true);

		playNow = label_;
	}

	/// <summary>
	/// Unlike PlayBGM, this calls PlayBgm even when the label is already playing.
	/// </summary>
	public void PlayBGMStrong(BGM_LABEL label_)
	{
		string bgmName;
		bgmName = bgmNameList[(int)label_];

		AdxSoundManager.GetInstance(true).PlayBgm(bgmName, true);

		playNow = label_;
	}
	
	//--------------------------------
	// ボイス再生
	public CriAtomExPlayback? PlayVoice(string name_, bool isLogCheck_ = false, bool isLoop_ = false)
	{
		string seName;
		seName = name_;

		// 同じSEが存在していたら、ログに残った場合再生させない
		if(isLogCheck_)
		{
			// Voice names go into the same playLog as SE names, so this time check compares
			// against whichever sound was logged last.
			if(playLog.Count > 0)
			{
				if(playLog[playLog.Count-1] == seName)
				{
					if(playCount < samePlayCheckTime)
					{
						return null;
					}
				}
			}
		}

		CriAtomExPlayback? play;
		play = PlayVoiceCore(seName, isLoop_);

		playCount = 0;
	
		playLog.Add(seName);
		if(playLog.Count > 100)
		{
			playLog.RemoveAt(0);
		}

		return play;
	}

	/// <summary>
	/// Applies the same trailing-run check as the counted PlaySE overload, here to raw voice cue
	/// names.
	/// </summary>
	public CriAtomExPlayback? PlayVoice(string name_, int sameCount_, bool isLoop_ = false)
	{
		string seName;
		seName = name_;

		// 同じSEが存在していたら、ログに残った場合再生させない
		if((sameCount_ != 0) && (playLog.Count > 0))
		{
			if(playLog[playLog.Count-1] == seName)
			{
				int sameCount = 0;
				for(int idx = playLog.Count-1; idx >= 0; idx--)
				{
					if(seName == playLog[idx])
					{
						sameCount++;
					}
					else
					{
						break;
					}

					if(sameCount >= sameCount_)
					{
						return null;
					}
				}
			}
		}

		CriAtomExPlayback? play;
		play = PlayVoiceCore(seName, isLoop_);

		playCount = 0;
	
		playLog.Add(seName);
		if(playLog.Count > 100)
		{
			playLog.RemoveAt(0);
		}

		return play;
	}

	/// <summary>
	/// After a play that passes the gate, further calls are blocked for wait_ Update frames. This
	/// does not use playLog or playCount; for example, wait_ 30 makes calls over the next 30 frames
	/// return null.
	/// </summary>
	public CriAtomExPlayback? PlayVoiceWait(string name_, int wait_, bool isLoop_ = false)
	{
		string seName;
		seName = name_;

		// 待機中は再生させない
		if(playWait > 0)
		{
			return null;
		}

		CriAtomExPlayback? play;
		play = PlayVoiceCore(seName, isLoop_);

		playWait = wait_;

		return play;
	}

	/// <summary>
	/// Advances the frame counters that both kinds of throttling rely on.
	/// </summary>
	void Update()
	{
		playCount++;

		if(playWait > 0)
		{
			playWait--;
		}
	}
}
