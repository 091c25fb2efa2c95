using UnityEngine;

namespace Rhythm
{
	public enum RewardGetType
	{
		/// <summary>
		/// RT_NOT is 0, so an unset value reads as not obtained.
		/// </summary>
		RT_NOT,			//獲得していない
		RT_NEW,			//新規獲得
		RT_ALREADY	//既に獲得済み
	};
}
