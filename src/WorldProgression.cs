/// <summary>
/// One LevelProgression per level, all at zero, plus an access flag that starts closed and can only
/// be opened.
/// </summary>
[System.Serializable]
public class WorldProgression
{
	public LevelProgression[] levelScores;
	private bool access;
	
	public WorldProgression(int levelCount){
		levelScores=new LevelProgression[levelCount];
		for(int i=0; i<levelCount; i++)
			levelScores[i]=new LevelProgression();
	}
	
	public bool hasAccess(){
		return access;
	}
	
	public void openAccess(){
		access=true;
	}
}
