/*
 * Runs the title screen through immediate-mode GUI. Start connects the localization manager, the
 * shared effects source and the music source taken from EngineGUI. OnGUI then redraws the splash
 * art, a four-button panel and the sound, fullscreen and language controls on every GUI event.
 * Navigation is a small state machine on displayPopUp plus three timestamps (startMenuFade,
 * displayGalleryTimer, displayLanguages) that use -1 for idle. A running timestamp drives an alpha
 * fade and, when it expires, hides the menu through displayMainMenu and hands off to
 * WorldLevelPicker or PicturesSlider.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
	// our GUISkin
	public GUISkin skin;
	public GUISkin alternateSkin;
	public Texture2D splashScreenTexture;
	public Texture2D panelTexture;
	public Texture2D additionnalTexture;
	public Texture2D frameTexture;
	public string helpText = "Aide";
	public string creditsText = "Credits";
	/// <summary>
	/// Selects which branch of the OnGUI switch runs: None draws the button panel, Help and Gallery
	/// start the fade into PicturesSlider, Credits and Options draw a scroll box, and
	/// ChooseLanguage opens the flag picker.
	/// </summary>
	private PopUp displayPopUp = PopUp.None;
	private bool displayMenu = true;
	private Vector2 scrollPos = Vector2.zero;
	//Menu Fade
	private float startMenuFade = -1; 
	private float menuFadeDuration = 1.0f;
	private Rect menuScreenRect;
	//BackgroundFade
	private float fadeStart;
	/// <summary>
	/// fadeStart stays 0 until displayMainMenu(true, false) sets it, so the first fade-in counts
	/// from the start of game time; setting backgroundFade to false through useBackgroundFade keeps
	/// the splash and frame opaque while the rest still fades in.
	/// </summary>
	private bool backgroundFade = true;
	public Texture2D helpTexture;
	//OtherGameAssets
	public Texture2D blackPixelTexture;
	public Texture2D blackPixelTextureTransparent;
	public Texture2D logo;
	//Loading worlds
	public WorldsCalcomania worldsPrefab;
	//Localization
	private LocalizationManager localizationManager;
	//Sound
	private AudioSource audioSource;
	private AudioSource audioSfxSource;
	public AudioClip clicSound;
	public AudioClip music;
	public AudioClip musicAmbiance;
	//Hover SFX
	public AudioClip hoverClip;
	//Gallery
	private float displayGalleryTimer = -1;
	/// <summary>
	/// displayGalleryTimer holds Time.time when a Help or Gallery pop-up began fading the splash
	/// out over this many seconds, or -1 when idle.
	/// </summary>
	private float displayGalleryFadeDuration = 1;
	//Flags
	private Rect flagsArea;
	public Texture2D solraroLogo;
	public GUISkin testSkin; //Mettre le skin ici
	/// <summary>
	/// Per-button flags make the hover clip play once on entering a button, and again only after
	/// the pointer has left it.
	/// </summary>
	private bool hoverPlayRect = false;
	private bool hoverGalleryRect = false;
	private bool hoverHelpRect = false;
	private bool hoverExitRect = false;
	public LanguageInformation singleLanguage;
	
	//Flags effect
	float oldValue;
	/// <summary>
	/// Start and end alpha of the language picker fade: 0 to 1 when it opens, 1 to 0 after a flag
	/// or the back button is pressed.
	/// </summary>
	float newValue = 1;
	/// <summary>
	/// Stays true from the opening of the picker until a closing fade has finished;
	/// displayLanguages holds that fade's start time, or -1.
	/// </summary>
	private bool displayLanguagesChooseScreen = false;
	private float displayLanguages = -1;
	private float displayLanguagesFadeDuration = 0.8f;
	
	//Internationalization : Construct languages array
	public LanguageInformation[] languages;
	
	// Use this for initialization
	public void Start () 
	{
		// The outer group spans the screen size read here; displayMainMenu later resets only its
		// y.
		menuScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		//Internationalization : Load current language
		localizationManager = (LocalizationManager)GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager));
		// Both lookups go by GameObject name, so objects named LocalizationManager and
		// AudioSfxSource must be in the scene when Start runs.
		audioSfxSource = (AudioSource) GameObject.Find("AudioSfxSource").GetComponent(typeof(AudioSource));
		// Music plays through the AudioSource held by the EngineGUI on the same GameObject, while
		// clicks and hovers use the separate effects source.
		audioSource = ((EngineGUI)this.GetComponent(typeof(EngineGUI))).audioSource;
		audioSource.clip = music;
		// A muted effects source at start mutes the music too, so the single sound toggle, which
		// flips both, keeps them in step.
		if(audioSfxSource.mute)
			audioSource.mute = true;
		else
			audioSource.Play();
		
		// Each flag is 0.09 of screen width with a 0.015 gap, so the area is n times 0.105 wide
		// but centred on the flags alone; with 4 languages on a 1280-wide screen it is 537.6 wide
		// from x = 640 - 230.4 = 409.6, and 0.3 of screen height tall, centred vertically.
		flagsArea = new Rect(Screen.width/2-(Screen.width*0.09f*languages.Length)/2, Screen.height/2-Screen.height*0.3f/2, Screen.width*0.09f*languages.Length+Screen.width*0.015f*languages.Length, Screen.height*0.3f);
	
	}
	
	public void OnGUI()
	{
		// On Android the back key arrives as Escape and quits at once, ahead of any menu drawing.
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			Application.Quit();
		else if (displayMenu)
		{
			GUI.skin = skin;
			float x = ((1280.0f - panelTexture.width)/1280.0f);
			float y = ((Screen.height - panelTexture.height)/Screen.height);
			float spacer = 0;
			
			float iconRectTest = 0.1f;
			float x1 = 0.1f;
			float x2 = 1-2*x1;
			float y1 = 3;
			float y2 = 1-2*iconRectTest;
			float boost = 0.03f;
			
			float alpha = 1.0f;
			float alpha2 = 1.0f;

			// The panel is 0.75 of screen height tall and 1.5613 times that wide, right-aligned,
			// and starts 0.6 of the height above the bottom; at 720 high it is 843.1 by 540 at y =
			// 288.
			Rect buttonPanelRect = new Rect(Screen.width-Screen.height*0.75f*1.5613f,Screen.height-Screen.height*0.6f,Screen.height*0.75f*1.5613f,Screen.height*0.75f);
			float panelSeparatorHeight = buttonPanelRect.height*0.17f;
			float panelSeparatorWidth = buttonPanelRect.width*0.05f;
			float imageSizeRatio = 6.11f;
			float buttonWidth = buttonPanelRect.width*0.52f;
			// Buttons are 0.52 of panel width with a fixed width-to-height ratio; on the
			// 843.1-wide panel each is 438.4 by 71.8.
			float buttonHeight = buttonWidth/imageSizeRatio;

			GUI.BeginGroup(menuScreenRect);
			//Menu Fade
			if(startMenuFade != -1 && (Time.time < startMenuFade+menuFadeDuration))
			{
				// While the Play fade runs, the splash stays opaque and only alpha2 (logo, side
				// art, buttons) fades from 1 toward 0 over menuFadeDuration.
				alpha = 1.0f;
				alpha2 = Interpolation.sqrtInterpolate(1.0f, 0, menuFadeDuration, startMenuFade);
			}
			else if (startMenuFade != -1)
			{
				// Once the Play fade has expired, the timestamp is cleared so this branch runs
				// once, the menu hides and the level picker is shown.
				startMenuFade = -1;
				displayMainMenu(false, false);
				alpha = 0;
				alpha2 = 0;
				((WorldLevelPicker)this.GetComponent(typeof(WorldLevelPicker))).displayWorldLevelPicker(true);
			}
			//BackgroundFade
			else
			{
				// In the idle case alpha (splash and frame) fades in over menuFadeDuration and
				// alpha2 over twice that, both from fadeStart, so the buttons finish appearing
				// after the background.
				if(backgroundFade)
					alpha = Interpolation.linearInterpolate(0, 1.0f, menuFadeDuration, fadeStart);
				else
					alpha = 1.0f;
				alpha2 = Interpolation.linearInterpolate(0, 1.0f, 2*menuFadeDuration, fadeStart);
			}
			
			//Gallery
			if(displayGalleryTimer != -1 && ((Time.time-displayGalleryTimer) < displayGalleryFadeDuration))
			{
				// Help and Gallery both run this fade, which overrides the alpha chosen above so
				// the splash goes from 1 to 0.
				alpha = Interpolation.linearInterpolate(1.0f, 0, displayGalleryFadeDuration, displayGalleryTimer);
			}
			else if(displayGalleryTimer != -1 && ((Time.time-displayGalleryTimer) >= displayGalleryFadeDuration))
			{
				// When it ends, the timestamp is cleared, the menu hides and PicturesSlider opens;
				// its second argument is true only for Gallery, so Help, including the one Play
				// forces before the tutorial is done, gets false.
				displayGalleryTimer = -1;
				displayMainMenu(false, false);
				((PicturesSlider)this.GetComponent(typeof(PicturesSlider))).display(true, displayPopUp == PopUp.Gallery);
			}
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashScreenTexture);
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha2);
			// The logo is skipped while the language picker is shown.
			if(!displayLanguagesChooseScreen)
				GUI.DrawTexture(new Rect(Screen.width/2-(Screen.width*0.6f)/2, Screen.height*0.25f, Screen.width*0.6f, Screen.width*0.6f/3.84f), logo);
			GUI.DrawTexture(new Rect(0, 0, Screen.height*0.70729f, Screen.height), additionnalTexture);
			if(solraroLogo != null)
				GUI.DrawTexture(new Rect(Screen.width*0.025f, Screen.height-Screen.width*0.15f/2.5f-Screen.height*0.02f, Screen.width*0.15f, Screen.width*0.15f/2.5f), solraroLogo);
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), frameTexture);
			
			// From here on GUI.color keeps alpha2, so the panel and the sound, fullscreen and
			// language buttons below all fade with the logo.
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha2);
			x = 1-buttonWidth;
			x -= 0.03f;
			y += 0.12f;
				switch (displayPopUp)
				{
					case PopUp.None :
						GUI.BeginGroup(buttonPanelRect, "");
						GUI.skin = testSkin; // Set the skin.
						GUI.skin = skin;
						GUI.DrawTexture(new Rect(0, 0, buttonPanelRect.width, buttonPanelRect.height), panelTexture);
						
						// Button rects are in panel coordinates, and all four share x (379.4 on
						// the 843.1 panel). They are stacked one buttonHeight apart (spacer is 0)
						// below a top margin of 0.17 of panel height: y = 91.8, 163.6, 235.4 and
						// 307.2 for the 540-high panel.
						Rect playButton = new Rect((buttonPanelRect.width-(buttonPanelRect.width*0.5f)-panelSeparatorWidth), panelSeparatorHeight, buttonWidth*0.9f, buttonHeight);
						// Event.current.mousePosition is relative to the panel group, matching the
						// rects; the hover clip fires on the first event with the pointer inside,
						// and the flag clears once it leaves.
						if(playButton.Contains(Event.current.mousePosition) && !audioSfxSource.mute && !hoverPlayRect)
						{
							audioSfxSource.PlayOneShot(hoverClip);
							hoverPlayRect = true;
						}
						else if (!playButton.Contains(Event.current.mousePosition))
							hoverPlayRect = false;
						
						string buttonStyle = "playIcon";
						bool hover = false;
						if(playButton.Contains(Event.current.mousePosition))
						{
							hover = true;
							buttonStyle = "playIconHover";
						}
						
						// A click comes either from GUI.Button or from a left mouse release while
						// over the button, so a release over it counts even if the press began
						// elsewhere.
						if (GUI.Button(playButton, localizationManager.GetText("MENU_PLAY"), "continueButton") || (hover && (Input.GetMouseButtonUp(0))))
						{
							// Play sets wantsToPlay and switches the music to the ambiance clip;
							// it then fades to the level picker if the tutorial is done, or opens
							// Help first if not.
							PlayerData playerData = PlayerData.GetInstance();
							bool tutorialDone = playerData.isTutorialDone();
							playerData.wantsToPlay = true;
							if(!audioSfxSource.mute)
								audioSfxSource.PlayOneShot(clicSound);
							audioSource.Stop();
							audioSource.clip = musicAmbiance;
							audioSource.Play();
								if(tutorialDone)
								{
									startMenuFade = Time.time;
								}
								else
								{
									displayPopUp = PopUp.Help;
								}
						}
						// The icon box is a square of buttonHeight placed at 90% of the button
						// width, and it switches to the hover style while the pointer is over the
						// button.
						GUI.Box(new Rect(playButton.x+playButton.width*0.9f, playButton.y, playButton.height, playButton.height), "", buttonStyle);
						
						Rect galleryButton = new Rect((buttonPanelRect.width-(buttonPanelRect.width*0.5f)-panelSeparatorWidth), panelSeparatorHeight+(spacer+buttonHeight), buttonWidth*0.9f, buttonHeight);
						
						if(galleryButton.Contains(Event.current.mousePosition) && !audioSfxSource.mute && !hoverGalleryRect)
						{
							audioSfxSource.PlayOneShot(hoverClip);
							hoverGalleryRect = true;
						}
						else if (!galleryButton.Contains(Event.current.mousePosition))
								hoverGalleryRect = false;
						
						buttonStyle = "galleryIcon";
						hover = false;
						if(galleryButton.Contains(Event.current.mousePosition))
						{
							hover = true;
							buttonStyle = "galleryIconHover";
						}
							
						if (GUI.Button(galleryButton, localizationManager.GetText("MENU_GALLERY"), "galleryButton") || (hover && (Input.GetMouseButtonUp(0))))
						{
							if (!audioSfxSource.mute)
								audioSfxSource.PlayOneShot(clicSound);
							// Selecting the pop-up is all the click does; the next GUI pass
							// reaches the Gallery case, which starts the fade timer.
							displayPopUp = PopUp.Gallery;
							audioSource.Stop();
							audioSource.clip = musicAmbiance;
							audioSource.Play();
						}
						GUI.Box(new Rect(galleryButton.x+galleryButton.width*0.9f, galleryButton.y, galleryButton.height, galleryButton.height), "", buttonStyle);
						
						Rect helpButton = new Rect((buttonPanelRect.width-(buttonPanelRect.width*0.5f)-panelSeparatorWidth), panelSeparatorHeight+(spacer+buttonHeight)*2, buttonWidth*0.9f, buttonHeight);
						
						if(helpButton.Contains(Event.current.mousePosition) && !audioSfxSource.mute && !hoverHelpRect)
						{
							audioSfxSource.PlayOneShot(hoverClip);
							hoverHelpRect = true;
						}
						else if (!helpButton.Contains(Event.current.mousePosition))
							hoverHelpRect = false;
						
						buttonStyle = "helpIcon";
						hover = false;
						if(helpButton.Contains(Event.current.mousePosition))
						{
							hover = true;
							buttonStyle = "helpIconHover";
						}
							
						if (GUI.Button(helpButton, localizationManager.GetText("MENU_HELP"), "helpButton") || (hover && (Input.GetMouseButtonUp(0))))
						{
							if (!audioSfxSource.mute)
								audioSfxSource.PlayOneShot(clicSound);
							displayPopUp = PopUp.Help;
							audioSource.Stop();
							audioSource.clip = musicAmbiance;
							audioSource.Play();
						}	
						GUI.Box(new Rect(helpButton.x+helpButton.width*0.9f, helpButton.y, helpButton.height, helpButton.height), "", buttonStyle);
						
						Rect exitButton = new Rect((buttonPanelRect.width-(buttonPanelRect.width*0.5f)-panelSeparatorWidth), panelSeparatorHeight+(spacer+buttonHeight)*3, buttonWidth*0.9f, buttonHeight);
						
						if(exitButton.Contains(Event.current.mousePosition) && !audioSfxSource.mute && !hoverExitRect)
						{
							audioSfxSource.PlayOneShot(hoverClip);
							hoverExitRect = true;
						}
						else if (!exitButton.Contains(Event.current.mousePosition))
							hoverExitRect = false;
						
						buttonStyle = "exitIcon";
						hover = false;
						if(exitButton.Contains(Event.current.mousePosition))
						{
							hover = true;
							buttonStyle = "exitIconHover";
						}
							
						// Exit quits straight away, with no click sound.
						if (GUI.Button(exitButton, localizationManager.GetText("MENU_EXIT"), "quitButton") || (hover &&(Input.GetMouseButtonUp(0))) )
							Application.Quit();
						GUI.Box(new Rect(exitButton.x+exitButton.width*0.9f, exitButton.y, exitButton.height, exitButton.height), "", buttonStyle);
								
						GUI.EndGroup();
						break;

					case PopUp.Help :
						// Only the first pass starts the timer; later passes leave it running
						// until the fade above clears it.
						if(displayMenu && displayGalleryTimer == -1)
							displayGalleryTimer = Time.time;
						break;

					case PopUp.Credits :
						// Credits and Options draw a scroll view 0.83 of screen width and height,
						// set 0.1 in from the top-left, over content 0.8 of the width and three
						// screens tall.
						scrollPos = GUI.BeginScrollView(new Rect(Screen.width * x1, Screen.height * x1, Screen.width * (x2+boost), Screen.height * (y2+boost)),
							scrollPos,
							new Rect(0, 0, Screen.width * x2, Screen.height * y1));
						GUI.Box(new Rect(0, 0, Screen.width * x2, Screen.height * y1), creditsText);
						GUI.EndScrollView();
						// The back button uses alternateSkin, and skin is restored afterwards for
						// the controls drawn later; going back also resets the scroll position.
						GUI.skin = alternateSkin;
						if (GUI.Button(new Rect(10, 10, Screen.height*0.1f, Screen.height*0.1f),"","backButton"))
						{
							displayPopUp = PopUp.None;
							scrollPos = Vector2.zero;
						}
						GUI.skin = skin;
						break;
						
					case PopUp.Options :
						scrollPos = GUI.BeginScrollView(new Rect(Screen.width * x1, Screen.height * x1, Screen.width * (x2+boost), Screen.height * (y2+boost)),
							scrollPos,
							new Rect(0, 0, Screen.width * x2, Screen.height * y1));
						GUI.Box(new Rect(0, 0, Screen.width * x2, Screen.height * y1), "Options");
						GUI.EndScrollView();
						GUI.skin = alternateSkin;
						if (GUI.Button(new Rect(10, 10, Screen.height*0.1f, Screen.height*0.1f),"","backButton"))
						{
							displayPopUp = PopUp.None;
							scrollPos = Vector2.zero;
						}
						GUI.skin = skin;
						break;
						
					case PopUp.Gallery :
						if(displayMenu && displayGalleryTimer == -1)
							displayGalleryTimer = Time.time;
						break;
						
					case PopUp.ChooseLanguage :
						// Opening the picker starts the 0-to-1 fade only once; after that,
						// displayLanguagesGUI draws the picker until a closing fade ends.
						if(displayLanguages == -1 && !displayLanguagesChooseScreen)
						{
							displayLanguages = Time.time;
							displayLanguagesChooseScreen = true;
						}
						break;
				}
			
			GUI.EndGroup();
		
			// The toggle style is picked from the music source's mute state, and one press flips
			// music and effects together.
			string soundButtonStyle = !audioSource.mute ? "soundOffToggle" : "soundOnToggle";
			
			if (GUI.Button(new Rect(Screen.width-Screen.height*0.2f, Screen.height*0.04f, Screen.height*0.15f, Screen.height*0.15f), "", soundButtonStyle))
			{
    			audioSource.mute = !audioSource.mute;
				audioSfxSource.mute = !audioSfxSource.mute;
			}
			// Sits left of the sound toggle, centred on it vertically, and flips
			// Screen.fullScreen.
			string fullscreenButtonStyle = Screen.fullScreen == false ? "fullScreenOff" : "fullScreenOn";
			if (GUI.Button(new Rect(Screen.width-Screen.height*0.2f*1.8f-Screen.height*0.1f, Screen.height*0.04f+Screen.height*0.15f/2-Screen.height*0.1f/2, Screen.height*0.1f, Screen.height*0.1f), "", fullscreenButtonStyle))
			{
				Screen.fullScreen = !Screen.fullScreen;
			}
			//Language
			if (singleLanguage.identifier == "")
			{
				// When singleLanguage.identifier is empty, the language button's style takes the
				// current language's flag textures on every pass, so it follows the latest choice.
				skin.GetStyle("chooseLanguageButton").normal.background = localizationManager.currentLanguage.flagTexture;
				skin.GetStyle("chooseLanguageButton").hover.background = localizationManager.currentLanguage.flagTextureSelected;
			}
			// Pressing it sets up a 0-to-1 fade and switches to the ChooseLanguage pop-up.
			if (singleLanguage.identifier == "" && GUI.Button(new Rect(Screen.width-Screen.height*0.2f-Screen.height*0.15f, Screen.height*0.04f+Screen.height*0.15f/4, Screen.height*0.15f, Screen.height*0.15f/2), "", "chooseLanguageButton"))
			{
				oldValue = 0;
				newValue = 1;
				displayPopUp = PopUp.ChooseLanguage;
			}
			// The picker is drawn last, so it covers everything else.
			if(displayLanguagesChooseScreen && singleLanguage.identifier == "")
				displayLanguagesGUI();
			
		}
	}
	
	/// <summary>
	/// Opens PicturesSlider directly, without the splash fade, after disabling EngineGUI and hiding
	/// the OptionsRollingPanel; the Gallery flag again comes from the current pop-up.
	/// </summary>
	public void displayHelpExtern()
	{
		((EngineGUI)this.GetComponent(typeof(EngineGUI))).enabled = false;
		((OptionsRollingPanel)this.GetComponent(typeof(OptionsRollingPanel))).displayPanel(false);
		((PicturesSlider)this.GetComponent(typeof(PicturesSlider))).display(true, displayPopUp == PopUp.Gallery);
	}
	
	/// <summary>
	/// Draws blackPixelTextureTransparent across the screen and the flag buttons inside flagsArea,
	/// with alpha going from oldValue to newValue over displayLanguagesFadeDuration; GUI.color's
	/// alpha is saved on entry and restored on exit.
	/// </summary>
	public void displayLanguagesGUI ()
	{
		float alpha = 1.0f;
		float oldAlpha = GUI.color.a;

		if(displayLanguages != -1 && (Time.time-displayLanguages) < displayLanguagesFadeDuration)
		{
			alpha = Interpolation.linearInterpolate(oldValue, newValue, displayLanguagesFadeDuration, displayLanguages);
		}
		else if(displayLanguages != -1)
		{
			// When the timer expires, only a closing fade (one that set the pop-up back to None)
			// hides the picker; an opening fade leaves it shown at full alpha.
			displayLanguages = -1;
			if(displayPopUp == PopUp.None)
				displayLanguagesChooseScreen = false;
		}

		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackPixelTextureTransparent);
		GUI.BeginGroup(flagsArea);

		for (int i=0; i < languages.Length; i++)
		{
			// Flag i sits at i times 0.105 of screen width within flagsArea, 0.09 wide and half
			// that high; at 1280 wide, flag 2 is at x = 268.8 and measures 115.2 by 57.6.
			Rect flagRect = new Rect(i*Screen.width*0.09f+Screen.width*0.015f*i, 0, Screen.width*0.09f, Screen.width*0.09f/2);
			
			// GetStyle returns the skin's shared flagButton style, so its backgrounds are
			// rewritten before each button is drawn: the selected texture for the chosen language,
			// the plain one otherwise, and the selected one on hover.
			GUIStyle flagStyle = skin.GetStyle("flagButton");
			if (((LocalizationManager)(GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager)))).chosenLanguage == languages[i].identifier)
			{
				flagStyle.normal.background = languages[i].flagTextureSelected;
			}
			else
			{
				flagStyle.normal.background = languages[i].flagTexture;
			}
			flagStyle.hover.background = languages[i].flagTextureSelected;
			
			// Choosing a flag applies the language, stores its identifier under the language key
			// through EasySave, and starts the 1-to-0 closing fade.
			if (GUI.Button(flagRect, "", "flagButton"))
			{
				((LocalizationManager)(GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager)))).setCurrentLanguage(languages[i]);
				EasySave.saveString(languages[i].identifier, "language");
				oldValue = 1;
				newValue = 0;
				displayLanguages = Time.time;
				displayPopUp = PopUp.None;
			}
		}
		GUI.EndGroup();
		
		//Return button
		if (GUI.Button(new Rect(Screen.width*0.025f, Screen.height*0.025f, Screen.height*0.1f, Screen.height*0.1f), "", "backButton"))
		{
			// Back closes with the same fade and leaves the language unchanged.
			oldValue = 1;
			newValue = 0;
			displayLanguages = Time.time;
			displayPopUp = PopUp.None;
		}
		
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, oldAlpha);
		
	}
	
	/// <summary>
	/// Removes saved progress from EncryptedPlayerPrefs: the JokerCount key, then, for each world
	/// in worldsPrefab, its score and hasAccess keys, and for each level its score and achievements
	/// keys, checking HasKey before every delete.
	/// </summary>
	public void eraseSave()
	{
		int scoreNbJokersAssigned = 0;
		if(EncryptedPlayerPrefs.HasKey("JokerCount"))
		{
			scoreNbJokersAssigned = EncryptedPlayerPrefs.GetInt("JokerCount");
			EncryptedPlayerPrefs.DeleteKey("JokerCount");
		}
	
		int userWorldCount = worldsPrefab.worldsAssets.Length;
		WorldProgression[] userProgression = new WorldProgression[userWorldCount];
		for(int i = 0; i < userWorldCount; i ++)
		{
			// Each WorldProgression is built from that world's levels count, and its levelScores
			// length bounds the inner loop below.
			userProgression[i] = new WorldProgression(worldsPrefab.worldsAssets[i].levels.Length);
		}
		for(int i = 0; i < userProgression.Length; i ++)
		{
			
			// Keys are built by concatenation; for world 2, level 5 they are World-2score,
			// World-2hasAccess, World-2level5score and World-2level5achievements.
			if(EncryptedPlayerPrefs.HasKey(("World-"+i)+"score"))
				EncryptedPlayerPrefs.DeleteKey(("World-"+i)+"score");
			if(EncryptedPlayerPrefs.HasKey(("World-"+i)+"hasAccess"))
				EncryptedPlayerPrefs.DeleteKey(("World-"+i)+"hasAccess");
			for(int j = 0; j < userProgression[i].levelScores.Length; j++)
			{
				if(EncryptedPlayerPrefs.HasKey(("World-"+i)+"level"+j+"score"))
					EncryptedPlayerPrefs.DeleteKey(("World-"+i)+"level"+j+"score");
				if(EncryptedPlayerPrefs.HasKey(("World-"+i)+"level"+j+"achievements"))
					EncryptedPlayerPrefs.DeleteKey(("World-"+i)+"level"+j+"achievements");
			}
		}
	}
	
	public void useBackgroundFade(bool b)
	{
		backgroundFade = b;
	}
	
	/// <summary>
	/// Resets the group's y in either case. Showing the menu restarts the menu music only when
	/// another clip is loaded. It then either restarts the Play fade (backFromTuto), which leads
	/// straight on to the level picker, or restarts the background fade-in.
	/// </summary>
	public void displayMainMenu(bool b, bool backFromTuto)
	{
		displayMenu = b;
		menuScreenRect.y = 0;
		if(b)
		{
			if(audioSource.clip != music)
			{
				audioSource.clip = music;
				audioSource.Play();
			}
			if(backFromTuto)
				startMenuFade = Time.time;
			else
				fadeStart = Time.time;
		}
	}
	
	/// <summary>
	/// Clears any pop-up, so while the menu is shown the next pass draws the button panel again.
	/// </summary>
	public void resetDisplayPopUp()
	{
		displayPopUp = PopUp.None;
	}
	
	/// <summary>
	/// Returns the entry of languages whose identifier matches, or null if none does; a non-empty
	/// singleLanguage.identifier replaces langName, so that language is returned whatever is asked
	/// for, as long as it appears in languages.
	/// </summary>
	public LanguageInformation getLanguage(string langName)
	{
		string ident = langName;
		if (singleLanguage.identifier != "")
			ident = singleLanguage.identifier;
		
		for (int i=0; i < languages.Length; i++)
		{
			if (languages[i].identifier == ident)
			{
				return languages[i];
			}
		}
		return null;
	}
}
