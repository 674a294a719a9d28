[System.Serializable]
public class LevelProgression
{
	// The level's best score.
	public LevelScore score=new LevelScore();
}
