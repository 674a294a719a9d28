using UnityEngine;

/// <summary>
/// The player's progress: scores and stars of every level, open worlds, jokers and the tutorial
/// flag, saved with EncryptedPlayerPrefs under the keys that MainMenu.eraseSave clears.
/// </summary>
public class PlayerData : MonoBehaviour
{
	private static PlayerData instance;
	public int initialJokers=3;
	public bool wantsToPlay;
	private WorldContent[] worlds;
	private WorldProgression[] worldsProgression;
	private int currentWorld;
	private int currentLevel;
	private int jokers;
	private bool tutorialDone;
	private LevelScore currentLevelScore=new LevelScore();
	private int lastWonJokers;
	
	public void Awake(){
		instance=this;
		worlds=((CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).worldsPrefab.worldsAssets;
		load();
	}
	
	public static PlayerData GetInstance(){
		return instance;
	}
	
	public void load(){
		jokers=EncryptedPlayerPrefs.HasKey("JokerCount")? EncryptedPlayerPrefs.GetInt("JokerCount") : initialJokers;
		tutorialDone=EncryptedPlayerPrefs.GetInt("TutorialDone")==1;
		worldsProgression=new WorldProgression[worlds.Length];
		for(int i=0; i<worlds.Length; i++){
			worldsProgression[i]=new WorldProgression(worlds[i].levels.Length);
			// The first world is always open.
			if(i==0 || EncryptedPlayerPrefs.GetInt(("World-"+i)+"hasAccess")==1)
				worldsProgression[i].openAccess();
			for(int j=0; j<worlds[i].levels.Length; j++){
				worldsProgression[i].levelScores[j].score.achievedLevelScore=EncryptedPlayerPrefs.GetInt(("World-"+i)+"level"+j+"score");
				worldsProgression[i].levelScores[j].score.achievements=EncryptedPlayerPrefs.GetInt(("World-"+i)+"level"+j+"achievements");
			}
		}
	}
	
	public void save(){
		EncryptedPlayerPrefs.SetInt("JokerCount", jokers);
		EncryptedPlayerPrefs.SetInt("TutorialDone", tutorialDone? 1 : 0);
		for(int i=0; i<worldsProgression.Length; i++){
			EncryptedPlayerPrefs.SetInt(("World-"+i)+"hasAccess", worldsProgression[i].hasAccess()? 1 : 0);
			for(int j=0; j<worldsProgression[i].levelScores.Length; j++){
				EncryptedPlayerPrefs.SetInt(("World-"+i)+"level"+j+"score", worldsProgression[i].levelScores[j].score.achievedLevelScore);
				EncryptedPlayerPrefs.SetInt(("World-"+i)+"level"+j+"achievements", worldsProgression[i].levelScores[j].score.achievements);
			}
		}
	}
	
	public int getCurrentWorld(){
		return currentWorld;
	}
	
	public void setCurrentWorld(int world){
		currentWorld=world;
	}
	
	public int getCurrentLevel(){
		return currentLevel;
	}
	
	public void setCurrentLevel(int level){
		currentLevel=level;
	}
	
	public int getWorldNumber(){
		return worlds.Length;
	}
	
	public WorldProgression getWorldProgression(int world){
		return worldsProgression[world];
	}
	
	public int getScoreLevel(int world, int level){
		return worldsProgression[world].levelScores[level].score.achievedLevelScore;
	}
	
	/// <summary>
	/// True once every level of that difficulty, in every world, has a score.
	/// </summary>
	public bool hasFinishedDifficultyStep(int difficulty){
		for(int i=0; i<worlds.Length; i++)
			if(!hasFinishedDifficultyStep(i, difficulty))
				return false;
		return true;
	}
	
	private bool hasFinishedDifficultyStep(int world, int difficulty){
		for(int j=0; j<worlds[world].levels.Length; j++)
			if((int)worlds[world].levels[j].difficulty==difficulty && getScoreLevel(world, j)<=0)
				return false;
		return true;
	}
	
	public bool hasAccessToDifficulty(int difficulty){
		return difficulty==0 || hasFinishedDifficultyStep(difficulty-1);
	}
	
	public bool hasAccessToDifficultLevel(int world, int level){
		return hasAccessToDifficulty((int)worlds[world].levels[level].difficulty);
	}
	
	/// <summary>
	/// The levels that have a score, world by world.
	/// </summary>
	public UnityScript.Lang.Array getAchievedLevels(){
		UnityScript.Lang.Array achievedLevels=new UnityScript.Lang.Array();
		for(int i=0; i<worlds.Length; i++)
			for(int j=0; j<worlds[i].levels.Length; j++)
				if(getScoreLevel(i, j)>0)
					achievedLevels.Push(worlds[i].levels[j]);
		return achievedLevels;
	}
	
	public LevelScore getCurrentLevelScore(){
		return currentLevelScore;
	}
	
	public int getCurrentLevelAchievements(){
		return currentLevelScore.achievements;
	}
	
	public int getLastWonJokers(){
		return lastWonJokers;
	}
	
	/// <summary>
	/// Takes the score of the level just finished: the level keeps its best score, the stars gained
	/// above its previous best become jokers, and the next world opens once every level of the
	/// first difficulty of this one has a score.
	/// </summary>
	public void setLevelScore(LevelScore score){
		currentLevelScore=score;
		LevelProgression progression=worldsProgression[currentWorld].levelScores[currentLevel];
		lastWonJokers=(score.achievements>progression.score.achievements)? score.achievements-progression.score.achievements : 0;
		jokers+=lastWonJokers;
		if(score.achievedLevelScore>progression.score.achievedLevelScore)
			progression.score=score;
		if(currentWorld+1<worlds.Length && hasFinishedDifficultyStep(currentWorld, (int)Difficulty.Easy))
			worldsProgression[currentWorld+1].openAccess();
		save();
	}
	
	public int getJokers(){
		return jokers;
	}
	
	/// <summary>
	/// Uses one joker and gives one of the four at random, or NoJoker when none is left.
	/// </summary>
	public Joker takeJoker(){
		if(jokers<=0)
			return Joker.NoJoker;
		jokers--;
		save();
		return (Joker)(1+(int)Mathf.Floor(UnityEngine.Random.value*3.99F));
	}
	
	public bool isTutorialDone(){
		return tutorialDone;
	}
	
	public void setTutorialDone(bool b){
		tutorialDone=b;
		save();
	}
	
	/// <summary>
	/// The identifier of the world holding the level of that title.
	/// </summary>
	public string getWorldName(string levelTitle){
		for(int i=0; i<worlds.Length; i++)
			for(int j=0; j<worlds[i].levels.Length; j++)
				if(worlds[i].levels[j].information.title==levelTitle)
					return worlds[i].identifier;
		return string.Empty;
	}
}
