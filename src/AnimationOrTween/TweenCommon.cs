namespace AnimationOrTween
{
	/// <summary>
	/// How the tween should behave once it reaches the end of its path.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so a direction can act as a sign: Toggle flips, the others fix the way
		/// of play.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Whether the game objects will be disabled or destroyed when the tween animation finishes playing.
	/// Note: Negative values refer to disabling, while the positive ones refer to destroying.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The sign picks which play direction ends with the object disabled; zero leaves it
		/// enabled.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do when the tween is enabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// When to play the tween.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants fire only on that edge of the state; the plain ones fire on
		/// both.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
	}
}
