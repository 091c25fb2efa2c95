/// <summary>
/// Numbers of the master tables that the code names directly: the voice numbers that
/// AdxSoundManager.PlayVoice takes (sv_CCNNN; 5xx are the card screen's, 503 the awakening).
/// </summary>
public class MasterDataTable
{
	public enum VOICE_TYPE
	{
		SKILL_KEEP = 501,	// 強化: 通常の成功
		SKILL_UP = 502,		// 強化: 大成功以上
	}
}
