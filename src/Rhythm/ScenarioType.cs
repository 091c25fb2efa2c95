using UnityEngine;
namespace Rhythm
{
	// 遷移状態
	enum ScenarioType
	{
		/// <summary>
		/// Values follow declaration order from INIT at 0; with no modifier the enum is internal to
		/// its assembly.
		/// </summary>
		INIT,				// 初期化
		
		WAIT,				// 指定時間待機

		TEXT,				// 文章表示

		TEXT_CLOSE,			// 文章非表示

		PLAY_BGM,			// BGM再生

		PLAY_RHYTHM,		// リズムゲーム再生

		PLAY_RHYTHM_AUTO,      // オートプレイ

		STOP_RHYTHM,		// リズムゲーム終了

		PAUSE_RHYTHM,		// リズムゲーム一時停止

		RESTART_RHYTHM,		// リズムゲーム再開

		FINGER_ACTION,		// 指アイコンアクション

		PLAYING_JUDGE_PROCESS,	// プレイ中のプロセス判定

		PLAYING_JUDGE_RESULT,	// 結果のリザルト判定

		FOCUS_SCORE,	// スコアをクローズアップする

		FOCUS_TAP_FRAME,	// タップフレームをクローズアップする

		FOCUS_TAP_RESULT,	// タップ判定をクローズアップする

		FOCUS_LIFE,			// ライフをクローズアップする

		FOCUS_HIDE,			// クローズアップしているオブジェクトを解除する

		CUSTOM_RHYTHM,		// カスタムリズムを実行する

		JUDGE_BY_MODE_SUB,	// プレイモードサブが指定値以上か

		JUDGE_BY_MISS_COUNT,	// ミスカウントが指定値以上か

		PLAY_EFFECT,	// エフェクトを再生する

		OPEN_RETRY_DIALOGUE,// リタイア施設可能か相談ダイアログ表示
		
		DEMO_PLAY_BOARD_ACTION,//デモボードの行動

		IMAGE_BOARD_SET,//画像ボードのセット

		IMAGE_BOARD_ACTION,//画像ボードの行動

		/// <summary>
		/// FINISH stays last; inserting entries earlier renumbers every value that follows.
		/// </summary>
		FINISH,				// リズムゲーム終了;
	}
}
