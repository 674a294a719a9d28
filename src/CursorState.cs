/// <summary>
/// Two values, Click and Hover, naming the cursor's state.
/// </summary>
public enum CursorState
{
	Click,
	Hover
}
