public partial class MasterData
{
	/// <summary>
	/// Performance rewards. COMBO_REWARD_TYPE.MAX is the number of combo reward kinds a musical
	/// shows (SelRhythmRewardController's SpriteComboReward0..4).
	/// </summary>
	public class PerformReward
	{
		public enum COMBO_REWARD_TYPE
		{
			MAX = 5,
		}
	}
}
