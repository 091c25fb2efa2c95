/*!
@brief 喜怒哀楽パラメータ
*/

public class EmotionStampParam {
	//!  喜怒哀楽ID
	public enum EMOTION_ID {
		A,
		B,
		C,
	}

	public int userId;				//! ユーザID
	public int emotionId;			//! 喜怒哀楽ID
	public float pos_x;				//! 位置
	public float pos_y;				//! 位置
}
