/*
 * Tracks which world and level the player is in, builds a live copy of that level from the worlds
 * asset, and decides where play goes after a level ends. gatherData reads the current world and
 * level from PlayerData and replaces any earlier level instance. moveToNextLevel either advances
 * within the world and calls gatherData again, or hands control to the world and level picker.
 */
using UnityEngine;

public class CalcomaniaController : MonoBehaviour
{	
	private bool hasNewLevel = true;
	public GameObject mainCamera;
	private bool draggingThumb,draggingPiece;
	private int currentLevelIndex = -1;
	private int currentWorldIndex;
	private WorldContent currentWorld;
	private LevelContent currentLevel;	
	private PlayerData playerData;
	public WorldsCalcomania worldsPrefab;
	private int worldCount;
	
	public void Start ()
	{		
		playerData = PlayerData.GetInstance();
		worldCount = playerData.getWorldNumber();
	}
	
	public void Update ()
	{
			
	}
	
	/// <summary>
	/// Returns true only when the index actually changes; passing 3 twice in a row gives true, then
	/// false.
	/// </summary>
	public bool setLevel(int index){
		if(currentLevelIndex != index){
			currentLevelIndex = index;
			return true;
		}
		return false;
	}

	public void gatherData(){
		
		if(playerData){
			currentWorldIndex = playerData.getCurrentWorld();
			setLevel (playerData.getCurrentLevel());
		}else{
			currentWorldIndex = 0;
			currentLevelIndex = 0;
		}
		
		// The previous level instance is destroyed before a new one is built, so only one level
		// object exists at a time.
		if(currentLevel)
			DestroyImmediate(currentLevel.gameObject);
		
		currentWorld = worldsPrefab.worldsAssets[currentWorldIndex];

		currentLevel = (LevelContent) Instantiate(currentWorld.levels[currentLevelIndex], Vector3.zero, Quaternion.identity);
	}
	
	public LevelContent getLevelContent(){
		return currentLevel;
	}
	
	public bool isDraggingThumb(){
		return draggingThumb;
	}
	
	public bool isDraggingPiece(){
		return draggingPiece;
	}
	
	public void setDraggingThumb(bool b){
		draggingThumb = b;
	}
	
	public void setDraggingPiece(bool b){
		draggingPiece = b;
	}
	
	public void resetCurrentLevel(){
		currentLevel.reset();
	}
	
	public void moveToNextLevel(){
				
		if(currentLevelIndex+1 < currentWorld.levels.Length && playerData.hasAccessToDifficultLevel(currentWorld.index, (currentLevelIndex+1))){
			playerData.setCurrentLevel(currentLevelIndex+1);
			gatherData();
		}else if(!playerData.hasFinishedDifficultyStep((int)currentWorld.levels[currentLevelIndex].difficulty)){
			// Advances to the next world but stops at the last one: with 3 worlds, index 1 becomes
			// 2 and index 2 stays 2.
			playerData.setCurrentWorld((currentWorldIndex>=worldCount-1? currentWorldIndex : currentWorldIndex+1));
			((EngineGUI)mainCamera.GetComponent("EngineGUI")).displayGameEngine(false);
			((WorldLevelPicker)mainCamera.GetComponent(typeof(WorldLevelPicker))).displayWorldLevelPicker(true);			
		}else{
			((EngineGUI)mainCamera.GetComponent("EngineGUI")).displayGameEngine(false);
			((WorldLevelPicker)mainCamera.GetComponent(typeof(WorldLevelPicker))).displayWorldLevelPicker(true);
		}
	}
	 
	public AudioClip getCurrentClipMusic(){
		return currentWorld.audioClip;
	}
	
	public void OnGUI ()
	{
		
	}
}
