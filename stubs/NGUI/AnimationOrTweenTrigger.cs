// Stand-in for NGUI: AnimationOrTween.Trigger, the event that starts a UIButtonTween (the rest of the namespace is in src/AnimationOrTween).
namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnPressTrue,
		OnPressFalse,
	}
}
