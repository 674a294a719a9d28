[System.Serializable]
public class LevelScore
{
	public int baseScore;
	public int achievedJokerPoints;
	public int achievedManipPoints;
	public int achievedRotPoints;
	public int achievedTimePoints;
	// The sum of the points above.
	public int achievedLevelScore;
	// Stars, from 0 to getAchievementsMax().
	public int achievements;
	
	public int getAchievementsMax(){
		return 3;
	}
}
