/// <summary>
/// Picks Fade.GUIFade's curve: In eases cubically, Out by square root.
/// </summary>
public enum EaseType
{
	In,
	Out
}
