using UnityEngine;

namespace AnimationOrTween {
	/// <summary>
	/// Animation direction: forward, reverse, or toggle.
	/// </summary>

	public enum Direction {
		/// <summary>
		/// Values are signed so a direction can multiply a playback step.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Value that determines what happens when the animation finishes.
	/// </summary>

	public enum DisableCondition {
		/// <summary>
		/// Sign matches Direction, so a condition can be compared with the finished direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Value that determines what happens when you try to play a disabled animation.
	/// </summary>
	
	public enum EnableCondition {
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	
	/// <summary>
	/// How the animation will be triggered.
	/// </summary>
	
	public enum Trigger {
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
