namespace AnimationOrTween
{
	/// <summary>
	/// Which way to play the tween.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is 0, which is also the default for an unset field.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with the collider when the tween finishes playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs line up with Direction: -1 after reverse, 1 after forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do when the tweener is enabled, and is playing in reverse.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
