/*
 * Draws a bottom-of-screen options panel with Unity's immediate-mode GUI that slides between a
 * lowered and a raised position. Start computes every rectangle once from the screen size.
 * rollPanel flips rollingUp and starts the Roll coroutine, which toggles pause on EngineGUI and
 * PickerArea and animates currentOptionsArea.y toward the new position. OnGUI draws the panel
 * inside a group at currentOptionsArea and dispatches button clicks to other components. A click
 * inside the panel but off the buttons rolls it, and a click outside while it is raised calls
 * disappear, which lowers it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OptionsRollingPanel : MonoBehaviour {
	
	/// <summary>
	/// Set true by the first rollPanel call and never cleared here; OnGUI draws the action buttons
	/// only once it is true.
	/// </summary>
	public bool launchRolling = false;
	/// <summary>
	/// True means the panel is raised, or rising, toward optionsArea.y; false means it rests at 88%
	/// of the screen height.
	/// </summary>
	public bool rollingUp = false;
	public float rollDuration = 1f;
	
	public GUISkin customSkin;
	
	public string retryButtonTooltipText = "Recommencer le niveau";
	public string levelSelectionButtonTooltipText = "Selection du niveau";
	public string helpButtonTooltipText= "Aide";
	public string soundOnButtonTooltipText = "Desactiver le son";
	public string soundOffButtonTooltipText = "Activer le son";
	
	public Texture2D bottomBg;
	
	private Rect optionsArea;
	private Rect buttonsDim;
	private Rect currentOptionsArea;
	private Rect arrowRect;
	private Rect pauseButtonRect;
	private Rect retryButtonRect;
	private Rect levelSelectionButtonRect;
	private Rect soundButtonRect;
	private Rect helpButtonRect;
	private Rect toolTipRect;
		
	private bool displayOptionsPanel;
	
	/// <summary>
	/// Minimum number of seconds between two click-triggered rolls; lastClick holds the Time.time
	/// of the last accepted click.
	/// </summary>
	private float timeOffset = 0.300f;
	
	private float lastClick = 0f;
	
	private bool displayFullScreenButton = true;
	private Rect fullScreenButtonRect;
	
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	public void Start () {
		
		// The panel is 40% of the screen height tall and 2.38 times that wide, centred
		// horizontally, with its raised top at 70% of the height. On a 1000x600 screen it is 571.2
		// by 240 at x 214.4, y 420.
		optionsArea = new Rect(Screen.width / 2 - Screen.height*0.4f*2.38f/2, Screen.height * 0.7f, Screen.height*0.4f*2.38f, Screen.height*0.4f);
		currentOptionsArea.x = optionsArea.x;
		currentOptionsArea.width = optionsArea.width;
		// Starts lowered: on a 600-pixel screen y is 528, so only its top 72 pixels show.
		currentOptionsArea.y = Screen.height * 0.88f;
		currentOptionsArea.height = optionsArea.height;
		buttonsDim = new Rect(0, 0, Screen.height*0.14f, Screen.height*0.14f);
		
		// Coordinates are relative to the group, so the pause icon is centred within the panel's
		// width.
		pauseButtonRect = new Rect((optionsArea.width - Screen.height*0.07f)/2, Screen.height*0.009f, Screen.height*0.07f, Screen.height*0.07f);

		int count = 0;
		int x = 0;
		
		float height = optionsArea.height/2 - buttonsDim.height/2;
		// Splits the panel width, less 5% of the screen width, into five cells. Each button is
		// centred in its cell and then shifted right by 2.1% of the screen width. With the
		// 1000x600 example, cellWidth is 104.24 and the retry x is (int)(52.12 - 42 + 21) = 31.
		float cellWidth = (optionsArea.width - Screen.width*0.05f)/5;
		
		x = (int)(cellWidth*count + cellWidth * 0.5f - buttonsDim.width/2 + Screen.width*0.021f);
		// Height and width are passed in swapped order, which makes no difference because
		// buttonsDim is square.
		retryButtonRect = new Rect(x, height, buttonsDim.height, buttonsDim.width);
		count++;
		
		x = (int)(cellWidth*count + cellWidth * 0.5f - buttonsDim.width/2 + Screen.width*0.021f);
		levelSelectionButtonRect = new Rect(x, height, buttonsDim.height, buttonsDim.width);
		count++;
		
		x = (int)(cellWidth*count + cellWidth * 0.5f - buttonsDim.width/2 + Screen.width*0.021f);
		fullScreenButtonRect = new Rect(x, height, buttonsDim.height, buttonsDim.width);
		count++;
		
		x = (int)(cellWidth*count + cellWidth * 0.5f - buttonsDim.width/2 + Screen.width*0.021f);
		soundButtonRect = new Rect(x, height, buttonsDim.height, buttonsDim.width);
		count++;
		
		x = (int)(cellWidth*count + cellWidth * 0.5f - buttonsDim.width/2 + Screen.width*0.021f);
		helpButtonRect = new Rect(x, height, buttonsDim.height, buttonsDim.width);
		count++;
		
		toolTipRect = new Rect(Screen.width*0.08f, optionsArea.height/2 + Screen.height*0.06f, optionsArea.width, optionsArea.height/2 - Screen.height*0.03f);
		
		arrowRect = new Rect(Screen.width*0.06f, Screen.height*0.045f, Screen.width*0.01875f, Screen.height*0.052083332f);
		
	}
	
	public void  displayPanel ( bool  b  ){ 
		displayOptionsPanel = b;
	}
	
	public void  rollPanel (  ){ 
		launchRolling = true;
		// Flipped before Roll starts so that Roll reads the new direction.
		rollingUp = !rollingUp; //true => Roll UP!
		StartCoroutine(Roll());	
	}
	
	public IEnumerator  Roll (  ){ 
		(GetComponent("EngineGUI") as EngineGUI).togglePause();
		(GameObject.Find("Main Camera").GetComponent(typeof(PickerArea)) as PickerArea).togglePause();
		float startRollTime = Time.time;
		// Each frame until rollDuration has elapsed, y is set by sqrtInterpolate. Raising moves it
		// from 88% of the height to optionsArea.y; lowering does the reverse.
		while((Time.time < startRollTime + rollDuration)) {
			currentOptionsArea.y = Interpolation.sqrtInterpolate((!rollingUp ? optionsArea.y:Screen.height * 0.88f), (!rollingUp ? Screen.height*0.88f:optionsArea.y), rollDuration, startRollTime);
			yield return null;			
		}		
	}
	
	public void  OnGUI (  ){ 
		
		// While hidden, nothing is drawn and clicks are not handled.
		if(!displayOptionsPanel)
			return;
				
		GUI.DrawTexture(new Rect(0, Screen.height - Screen.width/14.545f, Screen.width, Screen.width/14.545f), bottomBg);
		
		GUI.skin = customSkin;
		GUI.depth = 0;
		
		
		
		GUI.BeginGroup(currentOptionsArea);
			GUI.Box(new Rect(0, 0, currentOptionsArea.width, currentOptionsArea.height), string.Empty, "OptionsButton");
		
			// The style follows rollingUp, so the icon shows resume while the panel is raised.
			string btnName = !rollingUp ? "pauseButton":"resumeButton";
			GUI.Box(pauseButtonRect, string.Empty, btnName);
			
			if (launchRolling)
			{
				// Because of the else-if chain, a click on one button skips drawing the later
				// buttons in that GUI pass.
				if (GUI.Button(retryButtonRect, new GUIContent(string.Empty, retryButtonTooltipText), "retryButton"))
				{
					disappear();
					(GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController)) as CalcomaniaController).resetCurrentLevel();
					(GetComponent("EngineGUI") as EngineGUI).resetEngine();
				}
				else if (GUI.Button(levelSelectionButtonRect, new GUIContent(string.Empty, levelSelectionButtonTooltipText), "levelSelectionButton"))
				{
					disappear();
					(GetComponent("EngineGUI") as EngineGUI).displayGameEngine(false);
					(GetComponent(typeof(WorldLevelPicker)) as WorldLevelPicker).useBackgroundFade(true);
					(GetComponent(typeof(WorldLevelPicker)) as WorldLevelPicker).displayWorldLevelPicker(true);
							
					(GameObject.Find("Main Camera").GetComponent(typeof(PickerArea)) as PickerArea).togglePause();
					
				}
				else if (GUI.Button(helpButtonRect, new GUIContent(string.Empty, helpButtonTooltipText), "helpButton"))
				{
					(GetComponent("EngineGUI") as EngineGUI).displayHelp(true);	
				}
				else
				{
					// The style reflects the current full-screen state.
					if (displayFullScreenButton && GUI.Button(fullScreenButtonRect, string.Empty, !Screen.fullScreen ? "fullScreenOn":"fullScreenOff"))
					{
						Screen.fullScreen = !Screen.fullScreen;
					}
					else
					{
						// The sound button's style and tooltip are read from EngineGUI on every
						// GUI pass.
						bool soundOn = (GetComponent("EngineGUI") as EngineGUI).getSoundOn();
						string btnSoundName = !soundOn ? "soundOffButton":"soundOnButton";
						string tipName = !soundOn ? soundOffButtonTooltipText:soundOnButtonTooltipText;
						if (GUI.Button(soundButtonRect, new GUIContent(string.Empty, tipName), btnSoundName))
						{
							(GetComponent("EngineGUI") as EngineGUI).toggleSoundOn();	
						}
					}
				}
				
			}
			
			// This is read inside the group, so the mouse position is relative to
			// currentOptionsArea. A click over any of its buttons therefore does not roll
			// the panel.
			bool onButton = soundButtonRect.Contains(Event.current.mousePosition) || 
										helpButtonRect.Contains(Event.current.mousePosition) || fullScreenButtonRect.Contains(Event.current.mousePosition) ||
										retryButtonRect.Contains(Event.current.mousePosition) || levelSelectionButtonRect.Contains(Event.current.mousePosition);
			
		GUI.EndGroup();
		
		if (!onButton)
		{
			// OnGUI can run several times in the frame of a release, so the timeOffset check keeps
			// one click from rolling the panel twice.
			if (Input.GetMouseButtonUp(0))
			{
				
				// This is outside the group, so the mouse position is in screen GUI coordinates,
				// matching currentOptionsArea.
				if(currentOptionsArea.Contains(Event.current.mousePosition))
				{
					if(Time.time - lastClick > timeOffset)
					{
						lastClick = Time.time;
						rollPanel();
					}
				}
				else if(!currentOptionsArea.Contains(Event.current.mousePosition) && rollingUp)
				{
					disappear();
				}
				
			}
		}
			
	}
		
	/// <summary>
	/// Forces rollingUp to false before Roll, so the panel always lowers, whatever its direction
	/// was; launchRolling stays set.
	/// </summary>
	public void  disappear () { 
		(GetComponent("EngineGUI") as EngineGUI).displayHelp(false);
		rollingUp = false;
		StartCoroutine(Roll());
	}
}
