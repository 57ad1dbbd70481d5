namespace AnimationOrTween
{
	/// <summary>
	/// What method to use when playing the animation.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// OnHover and OnPress fire on both edges; the True and False variants fire on one edge
		/// only.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
	}

	/// <summary>
	/// What to do if the target object is disabled when the tween is activated.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// What to do with the triggers when the tweening ends.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: -1 for reverse and 1 for forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Tween direction: forward (1), reverse (-1) or toggle (0).
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
