namespace live2d.framework
{
	/// <summary>
	/// Internal, so only this assembly can use it; STATE_FIRST is 0.
	/// </summary>
	internal enum EYE_STATE {
		STATE_FIRST, // 初期状態
		STATE_INTERVAL, // まばたきしていない状態
		STATE_CLOSING , // まぶたを閉じていく途中の状態
		STATE_CLOSED,  // まぶたを閉じている状態
		STATE_OPENING  // まぶたを開いていく途中の状態
	}

}
