/*
 * Draws the world and level selection screen with Unity's immediate-mode GUI, then hands off to
 * the game engine or the main menu. OnGUI runs the fades and draws the background, sound toggle
 * and frame around one of two screens: drawWorlds, a sliding row of world icons, or drawLevels, a
 * grid of level buttons with stars. Screens change through shared timing fields, where a start
 * time of -1 means idle and the content is swapped at the middle of a main fade. Once the final
 * fade that loadLevel starts is over, the picker hides and EngineGUI is shown.
 */
using UnityEngine;

public class WorldLevelPicker : MonoBehaviour
{
	public GUISkin customSkin;
	public Texture2D backgroundTexture;
	public Texture2D frameTexture, emptyStarTexture, fullStarTexture, forbiddenTexture,
	umbrella,umbrellaHover,lockedUmbrella,lockedUmbrellaHover;
	
	private Texture2D backgroundTextureToDraw, worldBackgroundTexture;
	private PlayerData playerData;
	private LevelContent[] levelList;
	private WorldContent[] worlds;
	private Rect pickerArea, pickerStaticArea;
	private Rect levelsArea, levelsStaticArea;
	private Rect prevRect, nextRect, infoRect, parchmentRect;

	private int currentWorld;
	private float oldPosition, newPosition;
	private bool showWorlds, showLevels, restoreWorlds;
	
	public float translationDuration = 1f;
	private float translationStartTime = -1;
	public float mainFadeDuration = 1f;
	private float mainFadeStartTime = -1;
	public float finalFadeDuration = 1f;
	private float finalFadeStartTime = -1;

	private int maxRows = 6;
	private int maxLines = 3;
	private Rect levelRectDim = new Rect(0,0,0,0);
	
	private float oldAlpha, newAlpha = 1f;
	private bool backToMenu, backgroundFade, levelPickerEnabled;
	
	private bool checkPickerDrag;
	private Vector2 pickerDragPos;
	private int swipeOffset;
	private bool isDragging;
	private int oldSwipeOffset;
	
	public WorldsCalcomania worldsPrefab;
	
	private AudioSource audioSource;
	private AudioSource audioSourceSfx;
	
	public AudioClip musicClip;
	public AudioClip swipeSound;
	public AudioClip clicSound;
	public AudioClip backSound;
	public AudioClip hoverClip;
	
	public Texture2D blockedLevelTexture;
	
	private LocalizationManager localizationManager;
	
	private bool hoverPrevRect, hoverNextRect;
	private Rect currentHoverLevelRect = new Rect(0,0,0,0);
	
	public void Start ()
	{
		localizationManager = (LocalizationManager) GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager));
		
		int worldsLength = worldsPrefab.worldsAssets.Length;
		
		audioSource = GetComponent<EngineGUI>().audioSource;
		
		audioSourceSfx = GameObject.Find("AudioSfxSource").GetComponent(typeof(AudioSource)) as AudioSource;
		
		if(!audioSource.isPlaying){
			audioSource.clip = musicClip;
			audioSource.Play();
		}
		
		worlds = new WorldContent[worldsLength];
		
		for(int i=0; i < worldsLength; i++)
			worlds[i] = worldsPrefab.worldsAssets[i];
		
		playerData = PlayerData.GetInstance();
		// The icon square is height*0.45 and centered horizontally: at 1920x1080 it is 486 wide,
		// at x = 960-243 = 717. Icons sit Screen.width/2 apart, so the group width grows with the
		// world count.
		pickerStaticArea = new Rect(Screen.width/2-(Screen.height*0.45f)/2,(Screen.height-Screen.height*0.30f)/4, Screen.width*(worlds.Length/2.0f), Screen.height*0.45f);
		pickerArea = new Rect(pickerStaticArea);
		newPosition = pickerStaticArea.x;
		
		levelsArea = new Rect(Screen.width*0.1f,Screen.height*0.15f,Screen.width*0.8f,Screen.height*0.7f);
		
		levelsStaticArea = levelsArea;
		
		levelRectDim = new Rect(0,0,Screen.height*0.18f,Screen.height*0.18f);
		
		infoRect = new Rect(Screen.width/2-Screen.width*(0.7f)/2,pickerArea.y+pickerArea.height+Screen.height*0.1f,Screen.width*0.7f,Screen.height*0.30f);
		
		// The parchment is centered on infoRect, 10% of screen height taller and starting that
		// much higher, and 2.898 times as wide as it is tall.
		parchmentRect = new Rect(infoRect.x+infoRect.width/2-(infoRect.height+Screen.height*0.1f)*2.898f/2,infoRect.y-Screen.height*0.10f,(infoRect.height+Screen.height*0.1f)*2.898f,infoRect.height+Screen.height*0.1f);
		
		prevRect = new Rect(parchmentRect.x + parchmentRect.width*0.097f-Screen.height*(0.13f),
		                      			pickerArea.y+pickerArea.height+Screen.height*0.13f,
				                        Screen.height*0.20f,
				                        Screen.height*0.20f);
		nextRect = new Rect(parchmentRect.x + parchmentRect.width*0.894f-Screen.height*0.05f,
		                    				 prevRect.y,
				                             Screen.height*0.20f,
				                             Screen.height*0.20f);	
		backgroundTextureToDraw = backgroundTexture;
	}
	
	/// <summary>
	/// Always resets to the world row. Only when enabling does it reload the current world from
	/// PlayerData and start a fade in from transparent.
	/// </summary>
	public void displayWorldLevelPicker(bool b)
	{
		levelPickerEnabled = b;
		showLevels = false;
		showWorlds = true;
		pickerArea = pickerStaticArea;
		translationStartTime = -1;
		if(b){
			currentWorld = playerData.getCurrentWorld();
			mainFadeStartTime = Time.time;
			backgroundTextureToDraw = backgroundTexture;
			oldAlpha = 0;
			newAlpha = 1f;
		}
		
		newPosition = pickerStaticArea.x;
		
		// Each earlier world shifts the row left by half a screen width (integer division), so the
		// current world lands at the static x; world 2 at width 1920 gives x - 1920.
		for(int i=0;i<currentWorld;i++)
			newPosition -= Screen.width/2;
		
		backToMenu = false;
		
		if(!audioSource.isPlaying){
			audioSource.clip = musicClip;
			audioSource.Play();
		}
		
	}
	
	public void Update(){
		
		isDragging = swipeOffset!=0 && checkPickerDrag;
		
	}
	
	public void OnGUI ()
	{
		if(levelPickerEnabled){
			GUI.skin = customSkin;
			
			// While a level loads, the whole GUI fades linearly to transparent. After that time
			// the picker turns off and EngineGUI is shown.
			if(finalFadeStartTime != -1 && Time.time < finalFadeStartTime+finalFadeDuration){
				float alpha = Interpolation.linearInterpolate(1.0f, 0.0f,finalFadeDuration, finalFadeStartTime);
				Color c = GUI.color;
				c.a = alpha;
				GUI.color = c;
			}else if(finalFadeStartTime != -1){
				finalFadeStartTime = -1;
				displayWorldLevelPicker(false);
				(GetComponent("EngineGUI") as EngineGUI).displayGameEngine(true);
			}
			
			// First half of a main fade: alpha eases from oldAlpha to newAlpha over half the
			// duration.
			if(mainFadeStartTime != -1 && Time.time < mainFadeStartTime+mainFadeDuration/2){
				float alpha = Interpolation.cubicInterpolate(oldAlpha, newAlpha, mainFadeDuration/2, mainFadeStartTime);
				Color c = GUI.color;
				c.a = alpha;
				GUI.color = c;
			}else if(mainFadeStartTime != -1 && Time.time < mainFadeStartTime+mainFadeDuration && (showLevels || restoreWorlds || backToMenu)){
				if(backToMenu){
					// displayWorldLevelPicker(false) clears levelPickerEnabled and backToMenu, so
					// this hand-off to MainMenu happens in a single OnGUI call.
					displayWorldLevelPicker(false);
					((MainMenu)GetComponent(typeof(MainMenu))).useBackgroundFade(false);
					((MainMenu)GetComponent(typeof(MainMenu))).displayMainMenu(true, false);
				}					
				if(showLevels){
				// With restoreWorlds set, the world row returns with the default background;
				// otherwise the chosen world's background is used.
				showWorlds = restoreWorlds;
				if(!showWorlds)
					backgroundTextureToDraw = worldBackgroundTexture;
				else
					backgroundTextureToDraw = backgroundTexture;
				}
				float alpha = Interpolation.linearInterpolate(newAlpha, oldAlpha, mainFadeDuration/2, mainFadeStartTime+mainFadeDuration/2);
				Color c = GUI.color;
				c.a = alpha;
				GUI.color = c;
			}else if(mainFadeStartTime != -1){
				mainFadeStartTime = -1;
				backgroundFade = false;
			}
				
			// Without a background fade, the background is drawn fully opaque and the alpha is
			// restored afterwards, so only the content fades over it. The frame below follows the
			// same rule.
			if(!backgroundFade && finalFadeStartTime == -1){
				float alphaValue = GUI.color.a;
		
				Color c = GUI.color;
				c.a = 1f;
				GUI.color = c;
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), backgroundTextureToDraw);
				c = GUI.color;
				c.a = alphaValue;
				GUI.color = c;
			}else	
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), backgroundTextureToDraw);
			
			// The style follows the music source's mute state, and the button flips music and
			// effects together.
			string soundStyle = audioSource.mute?"soundOnToggle":"soundOffToggle";
			
			if(GUI.Button(new Rect(Screen.width-Screen.height*0.2f,Screen.height*0.04f,Screen.height*0.15f,Screen.height*0.15f), "", soundStyle)){
				audioSource.mute = !audioSource.mute;
				audioSourceSfx.mute = !audioSourceSfx.mute;
			}
			
			if(showWorlds)
				drawWorlds();
			else if(showLevels)
				drawLevels();
			
			if(!backgroundFade && finalFadeStartTime == -1){
				float alphaValue = GUI.color.a;
		
				Color c = GUI.color;
				c.a = 1f;
				GUI.color = c;
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), frameTexture);
			
				c = GUI.color;
				c.a = alphaValue;
				GUI.color = c;
			}else
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), frameTexture);
		}
		
	}
	
	public void drawWorlds(){
		
			// A slide runs only while the world row shows. When it ends and no drag is active, the
			// row snaps to newPosition and the timer goes idle.
			if(!showLevels && translationStartTime != -1 && Time.time < translationStartTime+translationDuration){
				pickerArea.x = Interpolation.sqrtInterpolate(oldPosition, newPosition, translationDuration, translationStartTime);
			}else if(!showLevels && !isDragging){
				pickerArea.x = newPosition;
				translationStartTime = -1;
			}
			
			// Finishes a return from the level list once its fade is over, recentring the row on
			// the current world.
			if(showLevels && restoreWorlds && mainFadeStartTime == -1){
				showLevels = false;
				restoreWorlds = false;
				newPosition = pickerStaticArea.x;
				pickerArea.y = pickerStaticArea.y;
				
				for(int i=0;i<currentWorld;i++)
					newPosition -= Screen.width/2;
			}
			
			if(GUI.Button(new Rect(Screen.width*0.025f,Screen.height*0.05f,Screen.height*0.1f,Screen.height*0.1f), "","backButton")){
				audioSourceSfx.PlayOneShot(backSound);
				mainFadeStartTime = Time.time;
				oldAlpha = 1f;
				newAlpha = 0;
				backToMenu = true;
			}
			
			GUI.BeginGroup(pickerArea);
			
			Rect r = new Rect();
			
			for(int i=0;i<worlds.Length;i++)
			{
				r = new Rect(i*(Screen.width/2),0,pickerArea.height,pickerArea.height);
				GUI.DrawTexture(r, worlds[i].icon);
				
				if(GUI.Button(r, "", "voidSkin"))
				{
					// A click on a world to the right moves one step toward it, and a click on one
					// to the left moves one step back. Only the current world opens its level
					// list, through a fade, and only if it is unlocked, has levels and the list is
					// not already open.
					if(currentWorld < worlds[i].index)
						move(-1);
					else if(currentWorld != worlds[i].index)	
						move(1);			
					else if(currentWorld == worlds[i].index && playerData.getWorldProgression(worlds[i].index).hasAccess()
					        				 && !showLevels && worldsPrefab.worldsAssets[i].levels.Length > 0)
					{
						playerData.setCurrentWorld(worlds[i].index);
						showLevels = true;
						levelList = worlds[i].levels;
						mainFadeStartTime = Time.time;
						useBackgroundFade(true);
						worldBackgroundTexture = worlds[i].background;
						oldAlpha = 1f;
						newAlpha = 0;
					}
				}

				// The lock overlay is half the icon size and centered: height/2 - height/4 =
				// height/4 in from each edge.
				if(!playerData.getWorldProgression(worlds[i].index).hasAccess())
				GUI.DrawTexture(
				new Rect(i*(Screen.width/2)+pickerArea.height/2-(pickerArea.height/2)/2,
					pickerArea.height/2-(pickerArea.height/2)/2,
					pickerArea.height/2,
					pickerArea.height/2), forbiddenTexture);			
			}			
			GUI.EndGroup();
			
			// The hover sound plays once on entering the arrow and rearms when the mouse leaves.
			// The arrows are hidden at the first and last world.
			if(currentWorld > 0){
				if(prevRect.Contains(Event.current.mousePosition) && !audioSourceSfx.mute && !hoverPrevRect)
				{
					audioSourceSfx.PlayOneShot(hoverClip);
					hoverPrevRect = true;
				}else if(!prevRect.Contains(Event.current.mousePosition))
					hoverPrevRect = false;
				
				// Clicks are ignored while a slide is running; move(1) lowers currentWorld by one.
				if(GUI.Button(prevRect, "", "worldPrev") && translationStartTime == -1){
					move(1);
				}
			}

			if(currentWorld < worlds.Length-1){
				if(nextRect.Contains(Event.current.mousePosition) && !audioSourceSfx.mute && !hoverNextRect)
				{
					audioSourceSfx.PlayOneShot(hoverClip);
					hoverNextRect = true;
				}else if(!nextRect.Contains(Event.current.mousePosition))
					hoverNextRect = false;
				
				if(GUI.Button(nextRect, "", "worldNext") && translationStartTime == -1){
					move(-1);
				}
			}

			GUI.Box(parchmentRect, "", "infoRectStyle");

			GUI.BeginGroup(infoRect);
			
			if(worlds[currentWorld].levels.Length > 0)
				GUI.Label(new Rect(0,0,infoRect.width,Screen.height*0.08f), worlds[currentWorld].getWorldName(), "worldName");
			GUI.Label(new Rect(0,Screen.height*0.1f,infoRect.width,Screen.height*0.02f), worlds[currentWorld].getWorldSubTitle(), "subName");
			
			// A level counts as done when its achieved score is above zero; the total shown is the
			// number of stored level scores.
			int achievedLevels = 0;
			for(int i=0;i<playerData.getWorldProgression(currentWorld).levelScores.Length;i++)
			{
				if(playerData.getWorldProgression(currentWorld).levelScores[i].score.achievedLevelScore > 0)
					achievedLevels++;
			}
			
			if(worlds[currentWorld].levels.Length > 0)
				GUI.Label(new Rect(0,Screen.height*0.21f,infoRect.width, Screen.height*0.02f),"Levels : " + achievedLevels + " / " + playerData.getWorldProgression(currentWorld).levelScores.Length, "score");
			
			GUI.EndGroup();
			
				// Alpha goes back to 1 so the frame that OnGUI draws next is opaque.
				Color c = GUI.color;
				c.a = 1f;
				GUI.color = c;
	
}
	
	public void drawLevels(){
		
		// Sets restoreWorlds and starts a fade. OnGUI brings back the world row at the midpoint,
		// and drawWorlds completes the reset after the fade ends.
		if(GUI.Button(new Rect(Screen.width*0.025f,Screen.height*0.05f,Screen.height*0.1f,Screen.height*0.1f), "","backButton")){
			audioSourceSfx.PlayOneShot(backSound);
			restoreWorlds = true;
			oldPosition = -Screen.height*0.5f;
			newPosition = (Screen.height-Screen.height*0.45f)/4;
			mainFadeStartTime = Time.time;
			useBackgroundFade(true);
			oldAlpha = 1;
			newAlpha = 0;
		}
		
		GUI.BeginGroup(levelsArea);
		
		int count = 0;
		// With at least maxRows levels the grid starts near the top. Fewer levels sit centered
		// vertically on a single line.
		float y = (levelList.Length >= maxRows)?Screen.height*0.08f:levelsArea.height/2-levelRectDim.height/2;
		
		bool firstLineRow = levelList.Length <= maxRows;
		
		// At most maxLines lines of maxRows buttons are drawn, so only the first 18 levels appear.
		for(int j=0;j<maxLines && count < levelList.Length;j++){
			
			y += (j!=0)?levelRectDim.height*1.1f:0;
			
			int currentLevelNumber = levelList.Length - count;
			
			for(int i=0;i<maxRows && count < levelList.Length;i++,count++){
				
				// Single line: the width is split into one slot per level and each button is
				// centered in its slot; with 4 levels, width 1536 and button 194.4, the slot is
				// 384 and the first x is 94.8.
				float x1 = levelsArea.width/(currentLevelNumber)*i
					+ (levelsArea.width/(currentLevelNumber) - levelRectDim.width)/2;
				// Several lines: a fixed grid of maxRows columns with equal gaps; with width 1536
				// and button 194.4, gap = (1536-1166.4)/7 = 52.8, so x = 52.8, then 300.
				float x2 = i*levelRectDim.width+(i+1)*(levelsArea.width - maxRows*levelRectDim.width)/(maxRows+1);
				float x = (!firstLineRow)?x2:x1;
				
				// The first level is always open. Any other level needs a positive score on the
				// one before it and access to its own difficulty.
				bool displayLevel = (count == 0)?true:(playerData.getScoreLevel(currentWorld, count-1)>0)?playerData.hasAccessToDifficultLevel(currentWorld, count):false;

				if(!displayLevel){
					// This skin style is shared by every button, so each button sets both textures
					// before it is drawn.
					customSkin.GetStyle("levelStyle").normal.background = lockedUmbrella;
					customSkin.GetStyle("levelStyle").hover.background = lockedUmbrellaHover;
				}else{
					customSkin.GetStyle("levelStyle").normal.background = umbrella;
					customSkin.GetStyle("levelStyle").hover.background = umbrellaHover;
				}
				
				Rect r = new Rect(x, y, levelRectDim.width,levelRectDim.height);
				
				// currentHoverLevelRect holds the hovered button, so the hover sound plays once on
				// entry and rearms on leaving.
				if(displayLevel && r.Contains(Event.current.mousePosition) && !audioSourceSfx.mute && currentHoverLevelRect != r)
				{
					audioSourceSfx.PlayOneShot(hoverClip);
					currentHoverLevelRect = r;
				}else if(displayLevel && !r.Contains(Event.current.mousePosition) && r == currentHoverLevelRect)
					currentHoverLevelRect = new Rect(0,0,0,0);
								
				GUIStyle style = null;

				if(displayLevel)
				{
					if(GUI.Button(r, new GUIContent("" + levelList[count].information.number, levelList[count].information.title), "levelStyle")){
						audioSourceSfx.PlayOneShot(clicSound);
						loadLevel(levelList[count].information.index);
					}
				}else{
					
					style = customSkin.GetStyle("levelStyle");
					
					// A locked level copies normal into hover so it shows no hover change; the
					// next open level sets hover again.
					style.hover.background = style.normal.background;
					style.hover.textColor = style.normal.textColor;
					
					GUI.Box(r, new GUIContent("" + levelList[count].information.number, levelList[count].information.title), style);
				}

				LevelProgression lp = playerData.getWorldProgression(currentWorld).levelScores[count];
				
				// Stars are skipped during the final fade. Each star is centered in an equal slot
				// of the group width, achieved stars first and the rest greyed.
				if(finalFadeStartTime == -1){
					Rect achievementsRect = new Rect(x+levelRectDim.width/2-levelRectDim.width*0.07f - ((lp.score.getAchievementsMax()*Screen.height*0.04f)/2),
						       					y+levelRectDim.height*0.8f, levelRectDim.width*0.8f, Screen.height*0.045f);					
					GUI.BeginGroup(achievementsRect);								
					
					for(int k=0; k<lp.score.achievements; k++)
						GUI.DrawTexture(new Rect(k*achievementsRect.width/lp.score.getAchievementsMax()+(achievementsRect.width/lp.score.getAchievementsMax()-Screen.height*0.04f)/2,
						                    	 0, Screen.height*0.04f, Screen.height*0.04f), fullStarTexture);
					
					Color guiColor = GUI.color;
					
					GUI.color = new Color(0.6f,0.6f,0.6f);
					
					for(int k=lp.score.achievements; k<lp.score.getAchievementsMax(); k++)
						GUI.DrawTexture(new Rect(k*achievementsRect.width/lp.score.getAchievementsMax()+(achievementsRect.width/lp.score.getAchievementsMax()-Screen.height*0.04f)/2,
						                    	 0, Screen.height*0.04f, Screen.height*0.04f), emptyStarTexture);
					
					GUI.color = guiColor; //restore GUI color
					
					GUI.EndGroup();
				}
			}

			// From the second line on, line j is covered by a banner when difficulty j is locked,
			// with its text looked up under LEVEL_ACCESS_ plus j.
			if(j > 0)
				if(!playerData.hasAccessToDifficulty(j)){
					GUI.DrawTexture(new Rect(0,y+levelRectDim.height/4,levelsArea.width, levelRectDim.height/2), blockedLevelTexture);
					GUI.Label(new Rect(0,y+levelRectDim.height/4,levelsArea.width, levelRectDim.height/2), localizationManager.GetText("LEVEL_ACCESS_" + j), "levelAccessStyle");
				}
		}
		
		
		GUI.EndGroup();
		
				Color c = GUI.color;
				c.a = 1f;
				GUI.color = c;
	}
	
	/// <summary>
	/// Only stores the level and starts the final fade; OnGUI switches to the engine when that fade
	/// is over.
	/// </summary>
	public void loadLevel(int index){
		playerData.setCurrentLevel(index);
		finalFadeStartTime = Time.time;
	}
	
	public void useBackgroundFade(bool b){
		backgroundFade = b;
	}
	
	/// <summary>
	/// Factor -1 moves to the next world and slides the row left by half a screen width; world 0 at
	/// width 1920 becomes world 1 with newPosition 960 lower. The shift is added to the previous
	/// target, not to the current position, and the call is ignored while the level list is open.
	/// </summary>
	public void move(int factor){
		if(!showLevels){
			audioSourceSfx.PlayOneShot(swipeSound);
			currentWorld += -factor;
			oldPosition = pickerArea.x;
			newPosition += factor*Screen.width/2;
			translationStartTime = Time.time;
		}
	}
}
