/*
 * Runs the in-game screen of a piece-rotation puzzle with Unity's immediate-mode GUI: it draws the
 * board, the rotate and joker controls, tutorial arrows and the score screen, and it turns mouse
 * input into piece selection, dragging, removal and rotation. Update handles clicks and checks for
 * victory, and OnGUI draws each frame from shared fields that resetEngine fills from the level and
 * scoring controllers. Animations are driven by start-time fields that hold -1 when idle; each is
 * set to Time.time to start and put back to -1 once its duration has passed. When a level is
 * cleared, the board fades out, the score is computed, and displayScreenScore shrinks the final
 * picture and shows the stars one after another. displayGameEngine(true) must run before anything
 * is drawn, because it calls resetEngine, which sets the controllers, the layout rectangles and
 * the level content.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class EngineGUI : MonoBehaviour {
	//ressources graphques
	/*******RESSOURCES********/
	public GUISkin titleCustomSkin;
	public GUISkin levelCustomSkin;
	public GUISkin hintsCustomSkin;
	public GUISkin playCustomSkin;
	public GUISkin achievementsCustomSkin;
	public GUISkin optionsCustomSkin;
	public GUISkin controlsCustomSkin;
	public GUISkin scoreScreenCustomSkin;
	
	public Texture2D interfaceTexture;
	public Texture2D backgroundTexture;
	public Texture2D scoreScreenTexture;
	public Texture2D pauseOverlayTexture;
	
	public Texture2D starTexture;
	public Texture2D starTextureEmpty;
	public Texture2D logoTexture;
	public Texture2D bgTexture;
	public Texture2D leftTreeTexture;
	public Texture2D cacheTexture;
	
	public Texture2D calcoLogo;
	
	public GameObject playerDataPrefab;
	
	/*******PARAMÈTRES JEU*******/
	public int selectionBorderWidth=2;
	public Color defaultBackgroundColor=Color.black;
	public Color selectionBackgroundColor=new Color(0.2F,0.2F,0.2F);
	public Color selectionBorderColor=Color.white;
	public bool selectionOnFront=false;
	
	public float initialFadeDuration=0.6F;
	public float displayBigTitleDuration=2.0F;
	public float pieceFadeDuration=0.3F;
	public float pieceRotationDuration=1;
	public float buttonRotationDuration=1;
	public float finalFadeDuration=3;
	public float finalTextureFreezeDuration=1;
	public float translationDuration=1;
	public float revealDuration=1.5F;
	
	private CalcomaniaController levelController;
	private PlayerData playerData;
	private ScoringController scoringController;
	private LevelContent currentlevelContent;
	private PieceInformation currentSelectedPiece;
	private PieceInformation[] removedPieces=null;
	
	
	public float dragDelay=1;
	public float dragDistance=30;
	public string scoreText=string.Empty;
	public string bonusJokerText=string.Empty;
	public string bonusManipText=string.Empty;
	public string bonusRot=string.Empty;
	public string bonusTimeText=string.Empty;
	public string baseScoreText=string.Empty;
	public string newJokersText=string.Empty;
	
	public string jokersButtonTooltipText=string.Empty;
	public string rotateButtonTooltipText="Faire pivoter la piece";
	public string mainScreenButtonTooltipText="Retour au menu principal";
	public string worldChooseButtonTooltipText="Selection du niveau";
	public string retryButtonTooltipText="Recommencer le niveau";
	public string nextLevelButtonTooltipText="Niveau suivant";
	
	public float clickedPieceAlphaThreshold=0.8F;
	
	private bool helpOn=false;
	public Texture2D helpTexture;
	
	private bool displayGame=false;
	private bool displayScore=false;
	private bool displayFinalPicture=false;
	
	
	//operations sur les écrans
	private float initialFadeStartTime=-1;
	/// <summary>
	/// Like initialFadeStartTime above, each of these start times holds -1 while its animation is
	/// idle and a Time.time stamp while it runs.
	/// </summary>
	private float displayBigTitleStartTime=-1;
	private float pieceFadeStartTime=-1;
	private float buttonRotationStart=-1;
	private float pieceRotationStartTime=-1;
	private float finalFadeStartTime=-1;
	private float finalTextureFreezeStartTime=-1;
	private float translationFinalTextureStartTime=-1;
	private float revealStartTime=-1;
	
	//dimensions
	private Rect playArea;
	/// <summary>
	/// Same size as playArea but at the origin, because it is drawn inside GUI groups that begin on
	/// playArea, where coordinates are relative to the group.
	/// </summary>
	private Rect playAreaDim;
	private Rect rotateButtonRect;
	private Rect scoreScreenArea;
	private Rect scoreFinalTextureInitialArea;
	private Rect scoreFinalTextureMiniArea;
	private Rect scoreFinalTextureRect;
	
	
	//curseur et glissés
	private Vector2 userClick=Vector2.zero;
	/// <summary>
	/// Last press position that Update has already handled; Update works on a click only when
	/// userClick differs from this value.
	/// </summary>
	private Vector2 currentUserClick=Vector2.zero;
	
	/// <summary>
	/// Reset each GUI pass while no drag is possible, so the dragDelay wait in drawPlayArea counts
	/// from when the press began.
	/// </summary>
	private float pieceDragStartTime=0;
	private Vector2 pieceDragStartCoordinates=Vector2.zero;
	
	
	
	/// <summary>
	/// Side of the square thumbnail shown while a piece is dragged, 15% of screen width (288 px on
	/// a 1920-wide screen).
	/// </summary>
	private float thumbDim;
	
	/// <summary>
	/// Displayed angle of the rotate button; it eases toward newButtonRotation, which gains 90 on
	/// each press, so the button turns along with the piece.
	/// </summary>
	private float currentButtonRotation=0;
	private float newButtonRotation;
	
	/// <summary>
	/// Set only when a piece drag starts; other components read it through getDraggingBackRect and
	/// getDraggingBackTexture.
	/// </summary>
	private Rect draggingBackRect;
	private Texture2D draggingBackTexture;
	/// <summary>
	/// Hover image of the jokers style as first seen; drawControlsArea needs it to restore the
	/// hover after swapping it out.
	/// </summary>
	private Texture2D jokerHoverBackground;
	
	/// <summary>
	/// Time.time when the pause began, or -1 when not paused; totalPauseTime sums the closed pauses
	/// and is taken off the time given to scoring.
	/// </summary>
	private float pauseStartTime=-1;
	private float totalPauseTime=0;
	
	private bool soundOn=true;
	public AudioSource audioSource;
	/// <summary>
	/// Filled in Start from the object named AudioSfxSource; every sound effect goes through it,
	/// while audioSource carries the level music.
	/// </summary>
	private AudioSource audioSfxSource;
	
	public void Awake() {
			
		// Taken from this object in Awake so it is set before Start or any other method can use
		// it.
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
	}
	
	private LocalizationManager localizationManager;
	
	/// <summary>
	/// Both lookups are by object name, so scenes must hold objects named AudioSfxSource and
	/// LocalizationManager, each with the matching component.
	/// </summary>
	public void Start() {
		audioSfxSource = GameObject.Find("AudioSfxSource").GetComponent(typeof(AudioSource)) as AudioSource;
		localizationManager = (LocalizationManager)GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager));
	}
	public AudioClip hoverClip;
	public AudioClip clicClip;
	
	public AudioClip jokerUsed;
	public AudioClip piecePlaced;
	public AudioClip pieceRotated;
	public AudioClip levelFinished;
	
	public void mouseUp() {
		// While lockClicks runs, releases are ignored, so the click right after a double click
		// cannot begin a new one.
		if (disableClicks) { return; }
		
		// A release counts as the first of a pair when no pair is open or the last one began 0.4 s
		// or more ago. For example, releases at 10.0 and 10.3 make a double click, but releases at
		// 10.0 and 10.5 start two separate pairs.
		if (doubleClickStart <= 0 || Time.time - doubleClickStart >= 0.4F) 
		{
			doubleClickStart=Time.time;
		}
		else
		{
			OnDoubleClick();
			doubleClickStart=-1;
			StartCoroutine(lockClicks());
		}
	}
	
	/// <summary>
	/// Time of the first release of a possible double click, or -1 once a double click has been
	/// handled.
	/// </summary>
	public float doubleClickStart=-1;
	public bool disableClicks = false;
	
	/// <summary>
	/// Blocks mouseUp for 0.4 s, the same window used to detect a double click.
	/// </summary>
	public IEnumerator lockClicks() {
		disableClicks=true;
		yield return new WaitForSeconds(0.4F);
		disableClicks=false;
	}
	
	/// <summary>
	/// A double click on a piece removes it from the board. checkCursor with Click selects the
	/// piece under the last press, so removeSelectedPiece acts on that piece; nothing happens if
	/// the press missed every piece or the pointer is outside the play area.
	/// </summary>
	public void OnDoubleClick()
	{
		if (checkCursor(currentUserClick, CursorState.Click) && playArea.Contains(Input.mousePosition)) {
			currentlevelContent.removeSelectedPiece();
		}
			
	}
	
	/// <summary>
	/// Runs once per frame. It handles a new click, tests for victory, forwards mouse releases
	/// during play, and records that the tutorial arrow toward the picker is no longer needed.
	/// </summary>
	public void Update() {
		
		
		bool test=false;
		// userClick is written in OnGUI on a press inside the board; comparing it with the handled
		// value means each new press position is processed once.
		if (userClick!=currentUserClick) {
			currentUserClick=userClick;
			test=checkCursor(currentUserClick,CursorState.Click);
			// A press that hits no piece while a piece is being dragged drops the selection.
			if (!test && currentlevelContent != null && currentlevelContent.getCurrentIndexDragged()>=0) { deselect(); }
			
		}
		//test victoire
		
		if (currentlevelContent!=null) {
			// Victory is tested only when every piece has been placed, counting pieces taken away
			// by the remove joker as placed. For example, with 8 pieces and 1 removed, the test
			// starts once 7 are on the board.
			if (currentlevelContent.getCurrentPlayedPieces().Length==(currentlevelContent.getPieces().Length-(removedPieces == null ? 0 : removedPieces.Length))) {
				// Waits for the last rotation animation to end, so the level is not cleared while
				// a piece is still turning on screen.
				if (pieceRotationStartTime==-1 || Time.time-pieceRotationStartTime>=pieceRotationDuration) {
					PieceInformation[] pieces=currentlevelContent.getPieces();
					PieceInformation[] playedPieces=currentlevelContent.getCurrentPlayedPieces();
					int nbWrong=0;
					for (int i=0;i<playedPieces.Length;i++) {
						float newRotation=playedPieces[i].newRotation;
						float correctRotation=playedPieces[i].correctRotation;
						
						// A piece counts as right when its target angle modulo its correct angle
						// is zero or less. For example, with a correct angle of 90, angles of 180
						// and 360 pass; with a correct angle of 180, an angle of 270 leaves 90 and
						// fails.
						if (!((newRotation%correctRotation) <= 0)) {	
							nbWrong++;
						}	
					}	
					// With every played piece right, the level is marked cleared, which
					// drawPlayArea uses to start the final fade and the score screen.
					if (nbWrong==0) {
						currentlevelContent.setLevelCleared();
						deselect();
					}
				}
			}
		}
		
		if (Input.GetMouseButtonUp(0) && displayGame) {
			mouseUp();
		}
		
		// During the first level, placing any piece hides the arrow that points at the picker.
		if (firstLevelPlayed && currentlevelContent.getCurrentPlayedPieces().Length > 0) {
			clickedOnPicker=true;
		}
	}
	
	/// <summary>
	/// Draws the game in layers: the background, then the board, then masks and a frame around the
	/// board, then the title, tree and controls, the pause overlay and the tutorial arrows. Once
	/// the level has switched to the score screen, it draws only that screen.
	/// </summary>
	public void OnGUI(){
		if(displayGame) {
			//Draw the background
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), bgTexture, ScaleMode.StretchToFill , true);
			
			if (displayScore==false) {
				
				//initial fade
				if (initialFadeStartTime!=-1 && Time.time < initialFadeStartTime+initialFadeDuration) {
					// The opening fade raises the GUI alpha from 0 to 1 over initialFadeDuration.
					// Everything drawn later in this pass uses that alpha.
					float newAlpha=Interpolation.linearInterpolate(0,1,initialFadeDuration,initialFadeStartTime);
					Color aColor=GUI.color;
					aColor.a=newAlpha;
					GUI.color=aColor;
				} else {
					if (initialFadeStartTime!=-1) { initialFadeStartTime=-1; }
				}
			
				// Read again each pass because the selection can change in checkCursor, the jokers
				// or the level content.
				if (currentlevelContent!=null)	{ currentSelectedPiece=currentlevelContent.getSelectedPiece(); }	
				if (currentlevelContent!=null) {
					drawPlayArea();
				}
				
				// Until the final picture starts to shrink, background strips cover the left, top
				// and right of the screen outside a frame 1.2 times the board size. This hides any
				// part of a rotated piece that sticks out of the board.
				if (translationFinalTextureStartTime==-1) {
					GUI.DrawTexture(new Rect(0,0,Screen.width/2-playAreaDim.width*1.2F/2,Screen.height), bgTexture);
					GUI.DrawTexture(new Rect(Screen.width/2-playAreaDim.width*1.2F/2,0,playAreaDim.width*1.2F,Screen.height/2-playAreaDim.height*1.2F/2), bgTexture);
					GUI.DrawTexture(new Rect(Screen.width/2+playAreaDim.width*1.2F/2,0,Screen.width/2-playAreaDim.width*1.2F/2,Screen.height), bgTexture);
				}
				// The frame texture is 20% larger than the board and shares its centre. For
				// example, an 810 px board gets a 972 px frame starting 81 px to the left of and
				// above the board.
				GUI.DrawTexture(new Rect(Screen.width/2-playAreaDim.width*1.2F/2,Screen.height/2-playAreaDim.height*1.2F/2,playAreaDim.width*1.2F,playAreaDim.height*1.2F), cacheTexture);
				
				if (finalFadeStartTime!=-1) {
					// After the level is cleared, the alpha of everything drawn below drops from 1
					// to 0 over finalFadeDuration.
					float fadeAlpha=Interpolation.linearInterpolate(1,0,finalFadeDuration,finalFadeStartTime);
					Color fadeColor=GUI.color;
					fadeColor.a=fadeAlpha;
					GUI.color=fadeColor;
				}
				
				if (!currentlevelContent.isLevelCleared()) {
					drawLevelTitle();
				}
				// Width is 0.723 times screen height, so the tree keeps the same shape at any
				// resolution.
				if (finalFadeStartTime==-1) { GUI.DrawTexture(new Rect(0,0,Screen.height*0.723F,Screen.height), leftTreeTexture); }
				if (!currentlevelContent.isLevelCleared()) {
					drawControlsArea();
				} 
				
				
				
				// Records the press in GUI coordinates; Update picks it up next frame to run the
				// hit test.
				if (Input.GetMouseButtonDown(0) && playArea.Contains(Event.current.mousePosition)) {
					userClick=Event.current.mousePosition;
					
				}
				
				if (pauseStartTime!=-1){
					
					// Logo width is 40% of screen width and height is that width divided by 3.949,
					// so it keeps its shape while centred on the screen.
					GUI.DrawTexture(new Rect(Screen.width*0.3F,Screen.height/2-Screen.width*0.4F/3.949F/2, Screen.width*0.4F,(Screen.width*0.4F)/3.949F), logoTexture);
					
					GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),pauseOverlayTexture);
					
				}
				
				
				if (firstLevelPlayed==true) 
				{
					float arrowPosX = 0;
					
					
					if (clickedOnPicker == false)
					{
						// Mathf.PingPong with length 0.5 moves between 0 and 0.5, so the arrow
						// moves over half of the lerp range. With a 1 s duration, it goes out in
						// 0.5 s and back in 0.5 s, starting just right of the board.
						arrowPosX = Mathf.Lerp(playArea.x + playArea.width*1.2F, playArea.x+playArea.width+playArea.width*0.1F, Mathf.PingPong((Time.time-arrowPingPongStarted)/arrowPingPongDuration,0.5F));
						GUI.DrawTexture(new Rect(arrowPosX,Screen.height* 0.085F ,Screen.height*0.1F,Screen.height*0.1F),arrowForPicker);

					}
					
					
					// The second arrow bobs above the rotate button until the player presses it
					// once, and shows only while a piece is selected, since that is when the
					// button is drawn.
					if(clickedOnRotateButton == false && currentSelectedPiece != null)
					{
						float arrowPosY = Mathf.Lerp(rotateButtonRect.y- rotateButtonRect.height/2, rotateButtonRect.y, Mathf.PingPong((Time.time-arrowPingPong2Started)/arrowPingPong2Duration,0.5F));
						GUI.DrawTexture(new Rect(rotateButtonRect.x + rotateButtonRect.width/2 - Screen.height*0.1F/2,arrowPosY ,Screen.height*0.1F,Screen.height*0.1F),arrowForButton);
					}
				}
				
			} else {
				displayScreenScore();
			}
		}
	}
	
	/// <summary>
	/// Hit test against the pieces on the board. Every piece texture covers the whole play area, so
	/// the cursor is mapped into texture space, turned by the piece's current rotation around the
	/// texture centre, and the pixel alpha there decides the hit. The loop runs from the last piece,
	/// the one drawn on top, and stops at the first hit.
	/// </summary>
	public bool checkCursor(Vector2 pos, CursorState stateToCheck) {
		// Piece textures cover the whole board, so the rectangle used for mapping is the play area
		// itself, not a rectangle for each piece.
		PieceInformation[] playedPieces=currentlevelContent.getCurrentPlayedPieces();
		bool isInside=false;
		// The loop runs from the top of the drawing order downward, and the test stops it at the
		// first hit, so overlapping pieces go to the one shown on top.
		for (int i=playedPieces.Length-1; i >=0 && !isInside;i--) {
			if (playedPieces[i] == null)
					continue;
			
			float posX=pos.x;
			float posY=pos.y;
			
			float pieceX=playArea.x;
			float pieceY=playArea.y;
			float pieceWidth=playArea.width;
			float pieceHeight=playArea.height;
			
			int textWidth=playedPieces[i].texture.width;
			int textHeight=playedPieces[i].texture.height;
			
			
			
			
			//prise en compte coordonnees
			float tmpx=(posX-pieceX)*textWidth/pieceWidth;
			// Texture rows count from the bottom while GUI coordinates count from the top, so y is
			// flipped. For example, a 400 px board and a 512 px texture map a press 100 px below
			// the board's top edge to row 512 - 128 = 384.
			float tmpy=textHeight-((posY-pieceY)*textHeight/pieceHeight);
			
			//prise en compte de la rotation de la clip box
			float tmpxprime=tmpx-textWidth/2;
			float tmpyprime=tmpy-textHeight/2;
			float alpha=Mathf.Atan2(tmpyprime,tmpxprime);
			float r=Mathf.Sqrt(tmpxprime*tmpxprime+tmpyprime*tmpyprime);
			// The point is turned by the piece's current angle about the texture centre, in polar
			// form, to match the rotation drawPlayArea applies when it draws the piece.
			alpha+=playedPieces[i].currentRotation*Mathf.Deg2Rad;
			
			tmpx=Mathf.Cos(alpha)*r+textWidth/2;
			tmpy=Mathf.Sin(alpha)*r+textHeight/2;
			//clipbox
			if (playedPieces[i].texture.GetPixel((int)tmpx,(int)tmpy).a >= clickedPieceAlphaThreshold) {
				
				
				if (stateToCheck == CursorState.Click) {
					// A Click hit also selects the piece and reports the click to scoring with
					// what setSelectedPiece returns. A Hover hit only reports true, and any other
					// state reports false.
					scoringController.updateNbClics(playedPieces[i].index,currentlevelContent.setSelectedPiece(playedPieces[i],i)); 
					isInside=true;
				} else if (stateToCheck == CursorState.Hover) {
					isInside=true;
				}
				else {
					isInside = false;
				}
				
			}
			
		}
		return isInside;
	}
	
	
	
	/// <summary>
	/// Index -1 together with a null piece clears the selection in the level content.
	/// </summary>
	public void deselect() {
		currentlevelContent.setSelectedPiece(null,-1);
	}
	public void getLevelContent() {
		// The level content is fetched again from the controller, and scoring is told only when it
		// is a different object, so repeated calls keep the same scoring level.
		if (currentlevelContent == null || currentlevelContent != ((CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).getLevelContent()) {
			currentlevelContent=((CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).getLevelContent();
			scoringController.setCurrentLevel(currentlevelContent);
		}
	
	}
	public void computeScore() {
		// Time spent paused is taken off Time.time before it is given to scoring.
		scoringController.updateTime(Time.time-totalPauseTime);
		scoringController.computeScore();
	}
	
	/// <summary>
	/// Gets a level ready to play from scratch; called on entry, on retry and after moving to the
	/// next level. The controllers and player data must be set before the rest, because the level
	/// content lookup and the score reset use them.
	/// </summary>
	public void resetEngine() {
		levelController = (CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController));
		scoringController = GetComponent(typeof(ScoringController)) as ScoringController;		
		
		// Player data comes from the existing instance, or from the prefab when there is none yet.
		if (PlayerData.GetInstance()) {
			playerData = PlayerData.GetInstance();
		} else {
			GameObject dataPlayer=(GameObject)Instantiate(playerDataPrefab,Vector3.zero,Quaternion.AngleAxis(0,Vector3.zero));
			playerData=(PlayerData)dataPlayer.GetComponent(typeof(PlayerData));
		}
		if (playerData) {
			// The tutorial arrows run only when the player has no achieved levels yet; both arrow
			// clocks start now.
			firstLevelPlayed = (playerData.getAchievedLevels() != null && playerData.getAchievedLevels().length == 0);
	
			if(firstLevelPlayed == true) 
			{
				clickedOnPicker=false;
				clickedOnRotateButton=false;
				
				arrowPingPongStarted = Time.time;
	
				arrowPingPong2Started = Time.time;
				 
			}
		}
		
		thumbDim=Screen.width*0.15F;
		// The board is a square with a side of 75% of screen height, centred on the screen. On
		// 1920x1080 that is 810 px, placed at x 555 and y 135.
		playArea=new Rect(Screen.width/2-(Screen.height*0.75F)/2,Screen.height/2-(Screen.height*0.75F)/2,Screen.height*0.75F,Screen.height*0.75F);
		playAreaDim=new Rect(0,0,playArea.width,playArea.height);
		// Square rotate button of 26% of screen height, its centre at 60% of the height. On
		// 1920x1080 it is 280.8 px at x 61.44 and y 507.6.
		rotateButtonRect=new Rect(Screen.width*0.032F, (Screen.height*0.6F)-(Screen.height*0.26F)/2, Screen.height*0.26F,Screen.height*0.26F);
		scoreScreenArea=new Rect(0,0,Screen.width,Screen.height);
		scoreFinalTextureInitialArea=new Rect(playArea);
		// Target of the score-screen shrink: 35% of the board, centred at 49% of screen width,
		// with its top at 53% of the height. For an 810 px board, that is 283.5 px at x 799.05 and
		// y 572.4.
		scoreFinalTextureMiniArea=new Rect(Screen.width*0.49F-((scoreFinalTextureInitialArea.width*0.35F)/2),Screen.height*0.53F,(scoreFinalTextureInitialArea.width*0.35F),scoreFinalTextureInitialArea.height*0.35F);
		scoreFinalTextureRect=new Rect(playArea);
		
		//retrieve level content
		levelController.gatherData();
		getLevelContent();
		displayScore=false;
		// Forgetting the removed pieces is needed for the victory count, which subtracts them from
		// the level's piece count.
		removedPieces=null;
		currentSelectedPiece=null;
		pieceRotationStartTime=-1;
		levelController.resetCurrentLevel();
		
		resetScore();
		
		pauseStartTime=-1;
		totalPauseTime=0;
		
		//affichage différé du roulleau d'options et du picker
		((OptionsRollingPanel)GetComponent(typeof(OptionsRollingPanel))).displayPanel(true);
		((PickerArea)GetComponent(typeof(PickerArea))).displayPicker(true);
		
		// Restarts the large title that fades out over the board at the start of each level.
		displayBigTitleStartTime=Time.time;
		
		currentStar=0;
		scoreFadeAndScale=-1;
		scoreIsDisplayed=false;
		
		// Music changes only when the level uses a different clip, so a retry or a level with the
		// same track does not restart it.
		if (soundOn && audioSource.clip!=levelController.getCurrentClipMusic()) {
			
			audioSource.clip=levelController.getCurrentClipMusic();	
			
			audioSource.Play();
		}
		
		
	}
	
	public void resetScore() {
		// Looks up the scoring component here too, because this method can run before resetEngine
		// has set it.
		if (!scoringController) {
			scoringController=GetComponent(typeof(ScoringController)) as ScoringController;		
		}
		
		scoringController.resetScore();
	}
	
	/// <summary>
	/// Draws the small title above the board. At the start of a level it also draws a large title
	/// over the board, fading from 1 to 0 with a cubic curve over displayBigTitleDuration.
	/// </summary>
	public void drawLevelTitle() {
		GUI.skin=levelCustomSkin;
		Rect levelTitleArea=new Rect(playArea.x, Screen.height*0.06F,playArea.width,Screen.height*0.05F);
		GUI.BeginGroup(levelTitleArea);
			GUI.Label(new Rect(0,0,playArea.width,Screen.height*0.05F),currentlevelContent.information.title,"LevelTitle");
		GUI.EndGroup();

		if (displayBigTitleStartTime!=-1 && Time.time < displayBigTitleStartTime+displayBigTitleDuration) {
			float initialAlpha=GUI.color.a;
			float newAlpha=Interpolation.cubicInterpolate(1,0,displayBigTitleDuration,displayBigTitleStartTime);
			Color aColor=GUI.color;
			aColor.a=newAlpha;
			GUI.color=aColor;
			
			GUI.Label(playArea,currentlevelContent.information.title,"bigLevelTitle");
			
			aColor=GUI.color;
			aColor.a=initialAlpha;
			// The alpha from before the big title is restored so the rest of the pass is not drawn
			// with the title's fading alpha.
			GUI.color=aColor;
			
		} else {
			if (displayBigTitleStartTime!=-1) { displayBigTitleStartTime=-1; }
		}
	
	}
	
	/// <summary>
	/// Draws the board and its pieces, starts the end-of-level sequence, and handles dragging a
	/// selected piece off the board and the reveal joker's picture.
	/// </summary>
	public void drawPlayArea() {
		
		// Lower depth values draw on top, so the board goes in front of other GUI while a piece is
		// dragged.
		if (levelController.isDraggingPiece() ==  true) { GUI.depth = 1; } else { GUI.depth = 5; }
		
		//affichage fond plateau
		GUI.skin=playCustomSkin;
		GUI.BeginGroup(playArea);
		GUI.DrawTexture(playAreaDim, backgroundTexture);
		PieceInformation[] pieces=currentlevelContent.getCurrentPlayedPieces();
		if(pieces != null)
		{
			for (int i=0;i < pieces.Length;i++) {
				//skip selected clip
				if (currentSelectedPiece!=null && currentSelectedPiece.Equals(pieces[i]) && selectionOnFront) {
					continue;
				}
				if( pieces[i] != null)
				{
					//debut animation rotation pour clip courant
					if (pieces[i].startRotation!=-1 && Time.time<pieces[i].startRotation+pieceRotationDuration) {
						// The angle eases toward newRotation with SmoothDampAngle over a 0.1 s
						// smooth time; the velocity is seeded from the square root of the elapsed
						// fraction. Once pieceRotationDuration has passed, the angle is set to the
						// target exactly.
						float rotSpeed=Mathf.Sqrt((Time.time-pieces[i].startRotation)/pieceRotationDuration);
						pieces[i].currentRotation=Mathf.SmoothDampAngle(pieces[i].currentRotation,pieces[i].newRotation,ref rotSpeed,0.1F);
					} else {
						pieces[i].startRotation=-1;
						pieces[i].currentRotation=pieces[i].newRotation;
					}
					//Affichage piece
					Matrix4x4 savedMatrix=GUI.matrix;
					// The board is square, so using half the height for both pivot coordinates
					// turns the piece about the board centre.
					GUIUtility.RotateAroundPivot(pieces[i].currentRotation,new Vector2(playAreaDim.height/2,playAreaDim.height/2));
					
					//affichage border select si currentSelected
					if (currentSelectedPiece!=null && currentSelectedPiece.Equals(pieces[i]) && selectionBorderWidth>0) {	
						GUI.color=selectionBorderColor;
						GUI.DrawTexture(new Rect(playAreaDim.x-selectionBorderWidth,playAreaDim.y,playAreaDim.width,playAreaDim.height), pieces[i].texture);
						GUI.DrawTexture(new Rect(playAreaDim.x+selectionBorderWidth,playAreaDim.y,playAreaDim.width,playAreaDim.height), pieces[i].texture);
						GUI.DrawTexture(new Rect(playAreaDim.x,playAreaDim.y-selectionBorderWidth,playAreaDim.width,playAreaDim.height), pieces[i].texture);
						GUI.DrawTexture(new Rect(playAreaDim.x,playAreaDim.y+selectionBorderWidth,playAreaDim.width,playAreaDim.height), pieces[i].texture);
					}
					
					if (currentSelectedPiece!=null && currentSelectedPiece.Equals(pieces[i]) && selectionOnFront) {
						//ne rien faire
					} else {
						//detection erreur clip courant
						if (pieces[i].isFaultSignaled()) {
							// A piece marked by the signal joker is tinted dark red, and the mark
							// is cleared as soon as its target angle is an exact multiple of the
							// correct angle.
							if ((pieces[i].newRotation%pieces[i].correctRotation) == 0) { pieces[i].toggleSignalFault(false); }
							GUI.color=new Color(0.345F,0.027F,0.027F);
						}else {
							GUI.color=(currentSelectedPiece==null||currentSelectedPiece.Equals(pieces[i])==false)? defaultBackgroundColor :selectionBackgroundColor;
						}
						GUI.DrawTexture(playAreaDim, pieces[i].texture);
					}
					
					// The matrix and colour are restored after each piece so its rotation and tint
					// do not carry over to the next.
					GUI.matrix=savedMatrix;
					GUI.color=Color.white;
				}
			}
			
			// The selected piece is not drawn here while it is dragged, since it then shows only
			// as a thumbnail by the cursor.
			if (currentSelectedPiece!=null && selectionOnFront && !currentSelectedPiece.isDraggedBack()) {
				//debut animation rotation pour clip courant
				if (currentSelectedPiece.startRotation!=-1 && Time.time<currentSelectedPiece.startRotation+pieceRotationDuration) {
					float rotSpeed=Mathf.Sqrt((Time.time-currentSelectedPiece.startRotation)/pieceRotationDuration);
					currentSelectedPiece.currentRotation=Mathf.SmoothDampAngle(currentSelectedPiece.currentRotation,currentSelectedPiece.newRotation,ref rotSpeed,0.1F);
				} else {
					currentSelectedPiece.startRotation=-1;
					currentSelectedPiece.currentRotation=currentSelectedPiece.newRotation;
				}
				
				float animAlpha=-1;
				// The fade-in applies only to the most recently placed piece, and fadePiece starts
				// it when a piece is placed.
				if (currentSelectedPiece.index == currentlevelContent.lastPlayedPiece) {
					//fade in effect for release
					if (pieceFadeStartTime!=-1 && Time.time<pieceFadeStartTime+pieceFadeDuration) {
						animAlpha=Interpolation.linearInterpolate(0,1,pieceFadeDuration,pieceFadeStartTime);    
						
					} else if (pieceFadeStartTime!=-1) {
						pieceFadeStartTime=-1;
					}
				}
				
				//Affichage piece
				Matrix4x4 savedMatrix2=GUI.matrix;
				GUIUtility.RotateAroundPivot(currentSelectedPiece.currentRotation,new Vector2(playAreaDim.height/2,playAreaDim.height/2));
				
				//affichage border select si currentSelected
				if (currentSelectedPiece!=null && selectionBorderWidth>0) {	
					GUI.color=selectionBorderColor;
					//fade
					if (animAlpha!=-1) {
						Color aColor=GUI.color;
						aColor.a=animAlpha;
						GUI.color=aColor;
					}
					GUI.DrawTexture(new Rect(playAreaDim.x-selectionBorderWidth,playAreaDim.y,playAreaDim.width,playAreaDim.height), currentSelectedPiece.texture);
					GUI.DrawTexture(new Rect(playAreaDim.x+selectionBorderWidth,playAreaDim.y,playAreaDim.width,playAreaDim.height), currentSelectedPiece.texture);
					GUI.DrawTexture(new Rect(playAreaDim.x,playAreaDim.y-selectionBorderWidth,playAreaDim.width,playAreaDim.height), currentSelectedPiece.texture);
					GUI.DrawTexture(new Rect(playAreaDim.x,playAreaDim.y+selectionBorderWidth,playAreaDim.width,playAreaDim.height), currentSelectedPiece.texture);
				}
				
				
				//detection erreur clip courant
				if (currentSelectedPiece.isFaultSignaled()) {
					if ((currentSelectedPiece.newRotation%currentSelectedPiece.correctRotation) == 0) { currentSelectedPiece.toggleSignalFault(false); }
					GUI.color=new Color(0.345F,0.027F,0.027F);
				}else {
					GUI.color=selectionBackgroundColor;
				}
				//fade
				if (animAlpha!=-1) {
					Color aColor=GUI.color;
					aColor.a=animAlpha;
					GUI.color=aColor;
				}
				GUI.DrawTexture(playAreaDim, currentSelectedPiece.texture);
				GUI.matrix=savedMatrix2;
				GUI.color = Color.white;
			}	
			
		}
		
		//test si victoire pour passage en ecran score
		if (currentlevelContent.isLevelCleared()) {
			// The first pass after clearing hides the side panels, computes the score and starts
			// the final fade; finalFadeStartTime keeps this from running again.
			if (finalFadeStartTime==-1) {
				//unprint options
				((OptionsRollingPanel)GetComponent(typeof(OptionsRollingPanel))).displayPanel(false);
				((PickerArea)GetComponent(typeof(PickerArea))).displayPicker(false);
				computeScore();
				//freeze a little the final texture
				finalFadeStartTime=Time.time;
				if (soundOn) audioSfxSource.PlayOneShot(levelFinished);
			}
			// After finalFadeDuration, drawing switches to the score screen and the hold on the
			// final picture begins.
			if (finalFadeStartTime!=-1 && Time.time-finalFadeStartTime>finalFadeDuration) {
				displayScore=true;
				finalTextureFreezeStartTime=Time.time;				
			}
			
			// The level's final picture is faded in over the board with the same duration as the
			// board fade-out.
			Fade.use.StartCoroutine(Fade.use.GUIFade(playArea,currentlevelContent.information.finalTexture,0,1,finalFadeDuration,EaseType.In));
		}
		
		GUI.EndGroup();
		
		//draggage def piece selectionnee
		if (currentSelectedPiece != null && currentlevelContent.getCurrentIndexDragged()>=0 && Input.GetMouseButton(0) && !levelController.isDraggingThumb() && (playArea.Contains(Event.current.mousePosition)||levelController.isDraggingPiece())) {	
			// A drag starts only after the button has been held for dragDelay seconds and the
			// pointer has moved more than dragDistance pixels from where the press began.
			if (Time.time-pieceDragStartTime >= dragDelay) {
				// Distance in pixels between the pointer and where the press began. For example, a
				// move of 24 right and 18 down gives 30, which does not pass the default
				// dragDistance of 30.
				float distance=Mathf.Sqrt(Mathf.Pow(pieceDragStartCoordinates.x-Event.current.mousePosition.x,2)+Mathf.Pow(pieceDragStartCoordinates.y-Event.current.mousePosition.y,2));
				if (distance > dragDistance) {
					levelController.setDraggingPiece(true);
					// Marking the piece as dragged hides it on the board, and the thumbnail
					// rectangle is centred on the pointer.
					currentSelectedPiece.setDraggedBack(true);
					draggingBackRect=new Rect(Event.current.mousePosition.x-thumbDim/2,Event.current.mousePosition.y-thumbDim/2,thumbDim,thumbDim);
					draggingBackTexture=currentSelectedPiece.thumbnailContent;
				}
			}
		} else if (currentSelectedPiece != null && !Input.GetMouseButton(0) && levelController.isDraggingPiece()) {
		// fin du draggage
		//test si pose en dehors du cadre, suppression piece si oui
			currentSelectedPiece.setDraggedBack(false);
			// Releasing the drag outside the board takes the piece off it.
			if (!playArea.Contains(Input.mousePosition)) {
				currentlevelContent.removeSelectedPiece();
			}
			levelController.setDraggingPiece(false);
		
			pieceDragStartTime=Time.time;
		} else {
			// This branch runs whenever no drag is possible, so the press time and position keep
			// following the pointer until a drag can begin.
			pieceDragStartTime=Time.time;
			pieceDragStartCoordinates=Event.current.mousePosition;
		}
		
		//revelation zone jeu
		if (displayFinalPicture) {
			// The reveal joker fades the final picture in during the first half of revealDuration
			// and out during the second half, then stops the fade. With the default 1.5 s, each
			// half takes 0.75 s.
			if (Time.time-revealStartTime < revealDuration/2) {
				Fade.use.StartCoroutine(Fade.use.GUIFade(playArea,currentlevelContent.information.finalTexture,0,1,revealDuration/2,EaseType.In));
			}
			else if (Time.time<revealStartTime+revealDuration) {
				Fade.use.StartCoroutine(Fade.use.GUIFade(playArea,currentlevelContent.information.finalTexture,1,0,revealDuration/2,EaseType.Out));
			}
			else {
				displayFinalPicture=false;
				Fade.use.stopFade();
			}
		}
		
		
		
	}
	
	/// <summary>
	/// Opening help also asks the main menu on the Main Camera object to show its help.
	/// </summary>
	public void displayHelp(bool b) {
		if (b==true) {
			((MainMenu)GameObject.Find("Main Camera").GetComponent(typeof(MainMenu))).displayHelpExtern();
		}
		
		helpOn=b;
	}
	
	private bool hoverMainMenu=false;
	private bool hoverLevelSelection=false;
	private bool hoverRetry=false;
	private bool hoverNextLevel=false;
	
	/// <summary>
	/// Runs each pass of the score screen in stages. First the final picture is held with the panel
	/// hidden. Next it shrinks to the small area while the panel fades in. Then three stars appear
	/// one after another. The four navigation buttons stay active the whole time.
	/// </summary>
	public void displayScreenScore() {
		
		Fade.use.stopFade();
		
		float cacheAlpha=1;
		// During the hold the panel alpha is 0, so the whole final picture shows. When the hold
		// ends, the shrink starts and the final fade is reset.
		if (finalTextureFreezeStartTime!=-1 && Time.time < finalTextureFreezeStartTime+finalTextureFreezeDuration) {
			cacheAlpha=0.0F;
		} else if (finalTextureFreezeStartTime!=-1) {
			finalTextureFreezeStartTime=-1;
			translationFinalTextureStartTime=Time.time;
			finalFadeStartTime=-1;
		}
		
		if (translationFinalTextureStartTime!=-1 && Time.time-translationFinalTextureStartTime<translationDuration) {
			cacheAlpha=Interpolation.linearInterpolate(0,1,translationDuration,translationFinalTextureStartTime);			
			// The picture rectangle moves from the board rectangle to the small area with a cubic
			// curve, and when the move ends it is set to the target exactly and the star sequence
			// begins.
			scoreFinalTextureRect=Interpolation.cubicRectangleInterpolate(scoreFinalTextureInitialArea,scoreFinalTextureMiniArea,translationDuration,translationFinalTextureStartTime);
		} else if (translationFinalTextureStartTime!=-1) {
			translationFinalTextureStartTime=-1;
			scoreFinalTextureRect=scoreFinalTextureMiniArea;
			scoreFadeAndScale=Time.time;
		}
		
		float starAlpha=1;
		// Each star fades in over scoreFadeDuration, and then currentStar advances with a click
		// sound, three times in all. The sequence is 0 to 1, 1 to 2, 2 to 3, and then the timer
		// goes back to -1.
		if (scoreFadeAndScale!=-1 && Time.time-scoreFadeAndScale<scoreFadeDuration) {
			starAlpha=Interpolation.linearInterpolate(0,1,scoreFadeDuration,scoreFadeAndScale);
		} else if (scoreFadeAndScale!=-1 && Time.time-scoreFadeAndScale>=scoreFadeDuration && currentStar<3) {
			audioSfxSource.PlayOneShot(clicClip);
			currentStar++;
			scoreFadeAndScale=Time.time;
			scoreIsDisplayed=true;
		} else {
			scoreFadeAndScale=-1;
		}
		
		GUI.skin=scoreScreenCustomSkin;
		
		if (translationFinalTextureStartTime==-1){
			GUI.DrawTexture(new Rect(Screen.width/2-((playAreaDim.width*1.2F)/2), Screen.height/2-((playAreaDim.height*1.2F)/2),playAreaDim.width*1.2F,playAreaDim.height*1.2F),cacheTexture);			
		}
		
		GUI.BeginGroup(scoreScreenArea);
			Color aColor=GUI.color;
			aColor.a=cacheAlpha;
			GUI.color=aColor;
			GUI.DrawTexture(new Rect(0,0,scoreScreenArea.width,scoreScreenArea.height),scoreScreenTexture);
			GUI.DrawTexture(new Rect(Screen.width/2-Screen.width*0.25F/2,Screen.height*0.05F,Screen.width*0.25F,Screen.width*0.25F/3.84F),calcoLogo);
			// Each label holds an X that is replaced by the matching value from the player's
			// current level score.
			String text=localizationManager.GetText("SCORE_LABEL").Replace("X",""+playerData.getCurrentLevelScore().achievedLevelScore);
			String firstDetailedText=baseScoreText.Replace("X",""+playerData.getCurrentLevelScore().baseScore);
			String jokerDetailedText=bonusJokerText.Replace("X",""+playerData.getCurrentLevelScore().achievedJokerPoints);
			String manipDetailedText=bonusManipText.Replace("X",""+playerData.getCurrentLevelScore().achievedManipPoints);
			String rotDetailedText=bonusRot.Replace("X",""+playerData.getCurrentLevelScore().achievedRotPoints);
			String timeDetailedText=bonusTimeText.Replace("X",""+playerData.getCurrentLevelScore().achievedTimePoints);
			String newJokers=newJokersText.Replace("X",""+playerData.getLastWonJokers());
			
			GUI.Label(new Rect(Screen.width*0.49F-((Screen.width*0.3F)/2),scoreFinalTextureMiniArea.y-Screen.height*0.06F,Screen.width*0.3F,Screen.height*0.04F),currentlevelContent.information.title, "levelTitle");
		
			float initialAlpha=GUI.color.a;	
			if (scoreIsDisplayed || scoreFadeAndScale!=-1) {
				float size=Screen.height*0.06F;
				float stars_textureWidth=Screen.width*0.15F;
				// The three stars are spaced evenly in a strip 15% of the screen wide. On
				// 1920x1080 the strip is 288 px, the stars are 64.8 px, and the four gaps are (288
				// - 194.4) / 4 = 23.4 px each.
				float stars_offsetWidth=(stars_textureWidth-size*3)/4;
				Rect stars_rect=new Rect(Screen.width*0.5F-(stars_textureWidth/2),scoreFinalTextureMiniArea.y+scoreFinalTextureMiniArea.height+Screen.height*0.03F,stars_textureWidth,size);
				GUI.BeginGroup(stars_rect);
				for (int i=0;i<3;i++) {
					// Stars up to currentStar are drawn, and only the one at currentStar fades.
					// While currentStar is 3 after the sequence ends, all three show at full
					// alpha.
					if (currentStar>=i) {
						Rect starRect=new Rect(stars_offsetWidth*i+size*i,0,size,size);
						
						if (scoreFadeAndScale!=-1 && currentStar==i) {
							//fade si la zonne est devoilee
							Color aStarColor=GUI.color;
							aStarColor.a=starAlpha;
							GUI.color=aStarColor;
						}				
						
						
						
						// Star i is filled when i is below the level's achievement count. For
						// example, with 2, the first two are filled and the third is empty.
						GUI.DrawTexture(starRect,(i>=playerData.getCurrentLevelAchievements())? starTextureEmpty:starTexture);
					}
				}
				GUI.EndGroup();
				
				
			}
			
			// The alpha is put back to its value before the stars so the one star's fade does not
			// spread to the rest of the screen.
			Color aColorR=GUI.color;
			aColorR.a=initialAlpha;
			GUI.color=aColorR;
			
			
		GUI.EndGroup();
		
		//calcul des rectangles des boutons
		float buttonWidth=Screen.width*0.12109375F;
		float buttonHeight=Screen.height*0.23125F;
		Rect rectMenu=new Rect(Screen.width*0.08F,Screen.height*0.42F,buttonWidth,buttonHeight);
		Rect rectWorld=new Rect(Screen.width*0.17F,Screen.height*0.42F,buttonWidth,buttonHeight);
		Rect rectRetry=new Rect(Screen.width*0.69F,Screen.height*0.42F,buttonWidth,buttonHeight);
		Rect rectNextLevel=new Rect(Screen.width*0.78F,Screen.height*0.42F,buttonWidth,buttonHeight);
		
		//gestion de l'audio
		if (rectMenu.Contains(Event.current.mousePosition) && !hoverMainMenu)
		{
			audioSfxSource.PlayOneShot(hoverClip);
			hoverMainMenu = true;
		}
		else if (!rectMenu.Contains(Event.current.mousePosition))
		{
			hoverMainMenu = false;		
		}
		
		if(GUI.Button(rectMenu,string.Empty,"mainScreenButton"))
		{
		    audioSfxSource.PlayOneShot(clicClip);
			displayGameEngine(false);	
			((MainMenu)GetComponent(typeof(MainMenu))).useBackgroundFade(true);
			((MainMenu)GetComponent(typeof(MainMenu))).displayMainMenu(true, false);
		}
		
		//audio
		if (rectWorld.Contains(Event.current.mousePosition) && !hoverLevelSelection)
		{
			audioSfxSource.PlayOneShot(hoverClip);
			hoverLevelSelection = true;
		}
		else if (!rectWorld.Contains(Event.current.mousePosition))
		{
			hoverLevelSelection = false;	
		}
		
		
		if (GUI.Button(rectWorld,string.Empty,"worldChooseButton")) {
			audioSfxSource.PlayOneShot(clicClip);
			displayGameEngine(false);
			((WorldLevelPicker)GetComponent(typeof(WorldLevelPicker))).useBackgroundFade(true);
			((WorldLevelPicker)GetComponent(typeof(WorldLevelPicker))).displayWorldLevelPicker(true);
			
		}
		
		//audio
		if (rectRetry.Contains(Event.current.mousePosition) && !hoverRetry)
		{
			audioSfxSource.PlayOneShot(hoverClip);
			hoverRetry = true;
		}
		else if (!rectRetry.Contains(Event.current.mousePosition))
		{
			hoverRetry = false;		
		}
		// Retry resets the engine at once, which puts displayScore back to false and reloads the
		// current level.
		if (GUI.Button(rectRetry,string.Empty,"retryButton")) {
			audioSfxSource.PlayOneShot(clicClip);
			resetEngine();
		}
		
		//audio
		if (rectNextLevel.Contains(Event.current.mousePosition) && !hoverNextLevel)
		{
			audioSfxSource.PlayOneShot(hoverClip);
			hoverNextLevel = true;
		}
		else if (!rectNextLevel.Contains(Event.current.mousePosition))
		{
			hoverNextLevel = false;		
		}
		if (GUI.Button(rectNextLevel,string.Empty,"nextLevelButton")) {
			audioSfxSource.PlayOneShot(clicClip);
			levelController.moveToNextLevel();
			// The engine is reset only when the game screen is still shown after the level change.
			if (displayGame!=false) {
				resetEngine();
			}
			
		}
		
		Color aColor2=GUI.color;
		aColor2.a=1;
		GUI.color=aColor2;
		
		// The final picture is drawn last at full alpha, so it sits above the panel and the
		// buttons during and after its shrink.
		GUI.DrawTexture(scoreFinalTextureRect,currentlevelContent.information.finalTexture);
	}
	
	/// <summary>
	/// Draws the rotate button and the jokers button with their counter. A press on rotate adds 90
	/// degrees to the selected piece's target angle, and a press on the jokers button takes one
	/// joker from the player data and runs it.
	/// </summary>
	public void drawControlsArea(){
		
		GUI.depth = 0;
		GUI.skin=controlsCustomSkin;
		
		GUI.BeginGroup(rotateButtonRect,string.Empty);
		
		// The rotate button is shown only while a piece is selected, the level is not cleared, and
		// the options panel is not rolling up.
		if ((currentSelectedPiece!=null) &&  (currentlevelContent.isLevelCleared() == false) && !((OptionsRollingPanel)GetComponent(typeof(OptionsRollingPanel))).rollingUp) {
			if (buttonRotationStart!=-1 && Time.time-buttonRotationStart<buttonRotationDuration) {
				float buttonSpeed=Mathf.Sqrt((Time.time-buttonRotationStart)/buttonRotationDuration);
				currentButtonRotation=Mathf.SmoothDampAngle(currentButtonRotation,newButtonRotation,ref buttonSpeed,0.1F);		
			} else {
				currentButtonRotation=newButtonRotation;
				buttonRotationStart=-1;
			}
			Matrix4x4 savedMatrix=GUI.matrix;
			
			GUIUtility.RotateAroundPivot(currentButtonRotation,new Vector2(rotateButtonRect.height/2,rotateButtonRect.height/2));
			// The button's width and height are swapped in this rectangle, which has no effect
			// because rotateButtonRect is square.
			if (GUI.Button(new Rect(0,0,rotateButtonRect.height, rotateButtonRect.width), new GUIContent(string.Empty, rotateButtonTooltipText), controlsCustomSkin.GetStyle("RotateButton")))	{
				
				if (firstLevelPlayed==true && clickedOnRotateButton==false)
				{
					clickedOnRotateButton = true;
				}
				
				//rotation initialisée seulement si rotation dans une direction donnee et qu'on n'est pas en rotation
				currentSelectedPiece.newRotation=(currentSelectedPiece.newRotation+90);
				currentSelectedPiece.startRotation=Time.time;
				
				// Setting the board-wide rotation time makes the victory test in Update wait until
				// this turn has finished animating.
				pieceRotationStartTime=Time.time;
				buttonRotationStart=Time.time;
				newButtonRotation+=90;
				
				scoringController.updateNbRotations();
				if (soundOn) audioSfxSource.PlayOneShot(pieceRotated);
				
			}
			GUI.matrix=savedMatrix;
		}
		GUI.EndGroup();
		
		GUIStyle jokerstyle = controlsCustomSkin.GetStyle("jokersButton");
		// With no jokers left, the hover image is set to match the normal image so the button
		// gives no hover feedback. The change is written into the shared style, so the first hover
		// image is kept and put back when jokers come back.
		if (jokerHoverBackground==null) jokerHoverBackground=jokerstyle.hover.background;
		if (playerData.getJokers()==0) 
			jokerstyle.hover.background = jokerstyle.normal.background;
		else
			jokerstyle.hover.background = jokerHoverBackground;
		
		if (GUI.Button(new Rect(0,0,Screen.height*0.25F*0.706F,Screen.height*0.25F),new GUIContent(string.Empty, jokersButtonTooltipText), controlsCustomSkin.GetStyle("jokersButton"))) {
			
			Joker joker=playerData.takeJoker();
			// Scoring is told only when a joker was really taken, and NoJoker matches no case
			// below, so nothing else happens. The joker sound still plays on every press.
			if (joker!=Joker.NoJoker)	{ scoringController.updateJoker(true);}
			switch(joker) {
				case Joker.ResolvePiece: jokerResolvePiece(); break;
				case Joker.RevealArea: jokerRevealArea(); break;
				case Joker.RemovePiece: jokerRemovePiece(); break;
				case Joker.SignalPiece: jokerSignalPiece(); break;
			}
		
			if (soundOn) audioSfxSource.PlayOneShot(jokerUsed);
		}
		
		GUI.Label(new Rect(Screen.width*0.05F,Screen.height*0.16F,Screen.width*0.15F,Screen.height*0.15F),"X "+playerData.getJokers(),"jokersText");
		
	}
	
	/// <summary>
	/// Starts an automatic drag from the picker to the centre of the board, at the current time.
	/// </summary>
	public void jokerResolvePiece() {
		((PickerArea)GameObject.Find("Main Camera").GetComponent(typeof(PickerArea))).startAutoDrag(Time.time,new Vector2(playArea.x+playArea.width/2,playArea.y+playArea.height/2),-1);
	}
	
	public void jokerRevealArea() {
		displayFinalPicture = true;
		revealStartTime=Time.time;
	}
	
	public void jokerRemovePiece() {
		// The removed piece is kept in removedPieces because the victory test counts it as placed.
		PieceInformation [] pieces=((PickerArea)GameObject.Find("Main Camera").GetComponent(typeof(PickerArea))).getPiecesInPicker();
		if (pieces.Length > 0) {
			// Random.value can reach 1.0, so idx lies from 0 to Length-1, each piece as likely.
			int idx=(int)((pieces.Length-0.01F)*UnityEngine.Random.value);
			PieceInformation info=pieces[idx]; 
			((PickerArea)GameObject.Find("Main Camera").GetComponent(typeof(PickerArea))).removePieceFromPicker(idx);
			
			if (removedPieces==null) {
				removedPieces=new PieceInformation[1];
				removedPieces[0]=info;
			} else {
				// The array grows by one on each removal, with the old entries copied across.
				PieceInformation[] newArray=new PieceInformation[removedPieces.Length+1];
				for(int i=0;i<removedPieces.Length;i++) {
					newArray[i]=removedPieces[i];
				}
				newArray[removedPieces.Length]=info;
				removedPieces=newArray;
			
			}
			
			
		}
	}
	
	/// <summary>
	/// Marks the first piece on the board whose angle is wrong and not yet marked, and selects it
	/// so the player sees which piece to fix.
	/// </summary>
	public void jokerSignalPiece() {
		//recupere la liste des clips
		PieceInformation[] played=currentlevelContent.getCurrentPlayedPieces();
			
		int idx=-1;
		PieceInformation info=null;
		//find a piece wrong that has not been signaled	
		for (int i=0;i<played.Length&&idx==-1;i++) {
			info=played[i];
			if (!((info.newRotation%info.correctRotation) <= 0) && info.isFaultSignaled()==false) idx=i;
		}
		if (idx==-1) {
			//it seems that all pieces are good, so we're going to random choose a joker to play
			int rndNumber=((int)Mathf.Floor(UnityEngine.Random.value*2.9F));
			switch(rndNumber) {
				case 0: jokerRevealArea(); break;
				case 1: jokerRemovePiece(); break;
				case 2: jokerResolvePiece(); break;
			}
		} else {
			//we play the joker signal
			played[idx].toggleSignalFault(true);
			currentlevelContent.setSelectedPiece(played[idx],played[idx].index);
		}
	}
	
	/// <summary>
	/// Hiding the game stops both music and effects. Showing it resets the engine and then starts
	/// the opening fade; in both cases the options panel and picker follow the same flag.
	/// </summary>
	public void displayGameEngine(bool b) { 
		if (b!=true) {
			audioSfxSource.Stop();
			audioSource.Stop();
		}
		displayGame=b;
		if (b==true) { 
			resetEngine();
			initialFadeStartTime=Time.time;
		}
		((OptionsRollingPanel)GetComponent(typeof(OptionsRollingPanel))).displayPanel(b);
		((PickerArea)GetComponent(typeof(PickerArea))).displayPicker(b);
	}
	public bool gameEngineDisplayed() {
		return displayGame;
	}
	
	/// <summary>
	/// Called when a piece is placed; drawPlayArea uses the time to fade in the most recently
	/// placed piece.
	/// </summary>
	public void fadePiece() {
		pieceFadeStartTime=Time.time;
		if (soundOn) audioSfxSource.PlayOneShot(piecePlaced);
	}
	
	/// <summary>
	/// Time.time keeps running during a pause, so the paused length is added up here and taken off
	/// in computeScore. For example, a pause from 30 s to 45 s adds 15 s.
	/// </summary>
	public void togglePause() {
		if (pauseStartTime==-1) {
			pauseStartTime=Time.time;
		} else {
			totalPauseTime+=Time.time-pauseStartTime;
			pauseStartTime=-1;
		}
	}
	
	public bool getSoundOn() {
		return soundOn;
	}
	/// <summary>
	/// Turning sound off pauses the music so it can resume where it stopped, and stops the effects.
	/// Both sources are muted or unmuted to match.
	/// </summary>
	public void toggleSoundOn() {
		soundOn=!soundOn;
		if (!soundOn) {
			audioSource.Pause();
			audioSfxSource.Stop();
		} else {
			audioSource.Play();
		}
		
		audioSfxSource.mute = !soundOn;
		audioSource.mute = !soundOn;
		
	}
	/// <summary>
	/// Sets only the flag, so no source is played, paused or muted here.
	/// </summary>
	public void initSound(bool b) {
		soundOn=b;
	}
	
	public Rect getDraggingBackRect() {
		return draggingBackRect;
	}
	public Texture2D getDraggingBackTexture() {
		return draggingBackTexture;
	}
	
	
	
	
	
	//operations
	private float arrowPingPongStarted=-1;
	/// <summary>
	/// Time for a full round trip of each tutorial arrow; PingPong over 0.5 gives half of this for
	/// each direction.
	/// </summary>
	private float arrowPingPongDuration=1;
	private float arrowPingPong2Started=-1;
	private float arrowPingPong2Duration=1;
	
	/// <summary>
	/// True while the player has no achieved levels; it turns on the two tutorial arrows, which are
	/// hidden once the player uses the picker or the rotate button.
	/// </summary>
	private bool firstLevelPlayed=false;
	private bool clickedOnPicker=false;
	private bool clickedOnRotateButton=false;
	
	public Texture2D arrowForPicker;
	public Texture2D arrowForButton;
	
	
	/// <summary>
	/// Start time of the current star's fade on the score screen, or -1 when no star is fading.
	/// </summary>
	private float scoreFadeAndScale=-1;
	private float scoreFadeDuration=1.5F;
	/// <summary>
	/// Set once the first star has finished fading, so the stars stay drawn after the sequence
	/// ends.
	/// </summary>
	private bool scoreIsDisplayed=false;
	private int currentStar=0;
}
