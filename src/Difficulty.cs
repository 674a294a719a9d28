/// <summary>
/// One step a line of six levels in the level picker; the steps open one after the other across
/// all worlds.
/// </summary>
public enum Difficulty
{
	Easy,
	Medium,
	Hard
}
