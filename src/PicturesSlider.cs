/// <summary>
/// A horizontal picture carousel drawn with Unity's immediate-mode GUI, shown either as a gallery
/// of achieved level pictures or as a set of help slides. display() picks the mode, and the chosen
/// load method fills the texture list and computes every layout rectangle from the screen size.
/// Each OnGUI call first runs handleEffects to advance the time-based fades and the zoom, then
/// drawSlider to slide the strip and handle clicks, which call move to change the current index and
/// retarget the strip. Every timer field holds a start time, and -1 means idle. In gallery mode,
/// clicking the centred picture opens a full-screen view that fades in, grows, can be saved as a
/// PNG by writeFile, and fades out again.
/// </summary>
[System.Serializable]
public class PicturesSlider : UnityEngine.MonoBehaviour
{
	private bool displaySlider;
	private UnityEngine.Texture2D[] currentTextureList;
	/// <summary>
	/// Parallel to currentTextureList: index i in both refers to the same level, and currentPicture
	/// indexes both.
	/// </summary>
	private LevelContent[] currentLevels;
	/// <summary>
	/// Live strip rectangle whose x drawSlider animates; pickerStaticArea keeps the layout it
	/// started from.
	/// </summary>
	private UnityEngine.Rect pickerArea;
	private UnityEngine.Rect pickerStaticArea;
	private UnityEngine.Rect prevRect;
	private UnityEngine.Rect nextRect;
	private float oldPosition;
	private float newPosition;
	private UnityEngine.Rect parchmentRect;
	private UnityEngine.Rect infoRect;
	public UnityEngine.GUISkin customSkin;
	private int currentPicture;
	/// <summary>
	/// Start time of the strip slide started by move, or -1 when no slide is running.
	/// </summary>
	private float translationStartTime = -1f;
	public float translationDuration = 2f;
	public UnityEngine.Texture2D backgroundTextureToDraw;
	public UnityEngine.Texture2D[] listForTest;
	private float fadeStart = -1f;
	private float fadeDuration = 1f;
	private float globalAlpha;
	/// <summary>
	/// oldAlpha and newAlpha are shared by the opening fade and the closing fade, so setting up one
	/// overwrites the other's endpoints.
	/// </summary>
	private float oldAlpha;
	private float newAlpha = 1f;
	private float mainFadeStartTime = -1f;
	private bool checkPickerDrag;
	private UnityEngine.Vector2 pickerDragPos;
	private int swipeOffset;
	private bool isDragging;
	private int oldSwipeOffset;
	private WorldContent[] staticWorldContent;
	private PlayerData playerData;
	private LocalizationManager localizationManager;
	private float displayCurrentPictureFadeTimer = -1f;
	private float displayCurrentPictureFadeDuration = 0.5f;
	private float displayCurrentPictureScaleTimer = -1f;
	private float displayCurrentPictureScaleDuration = 0.5f;
	private bool displayCurrentPicture;
	private float displayPictureAlpha;
	public UnityEngine.Texture2D blackTexture;
	private UnityEngine.Rect scaledRectToReach;
	private UnityEngine.Rect scaledRectStatic;
	public UnityEngine.AudioClip musicClip;
	private UnityEngine.AudioSource audioSource;
	private UnityEngine.AudioSource audioSourceSfx;
	public UnityEngine.AudioClip swipeSound;
	public UnityEngine.AudioClip clicSound;
	public UnityEngine.AudioClip backSound;
	public UnityEngine.AudioClip hoverClip;
	public UnityEngine.Texture2D[] helpPictures;
	private bool galleryMode;
	private string dirName;
	public LevelContent[] fakeHelpContent;
	private UnityEngine.Rect scaledRect;
	private float stopFullScreen = -1f;
	private float stopFullScreenDuration = 0.5f;
	public UnityEngine.Texture2D shadowTexture;
	private bool hoverPrevRect;
	private bool hoverNextRect;
	/// <summary>
	/// Stays false until the full-screen zoom finishes; only then does a mouse release close the
	/// gallery view.
	/// </summary>
	private bool over;
	private LevelContent currentLevel;
	/// <summary>
	/// Must run before display, which uses audioSource. The references are found by GameObject name
	/// and component type. dirName ends up as EasySave.windowsDataPath, the path drawSlider shows
	/// in the gallery header.
	/// </summary>
	public virtual void Start()
	{
		staticWorldContent = ((CalcomaniaController)UnityEngine.GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).worldsPrefab.worldsAssets;
		playerData = PlayerData.GetInstance();
		localizationManager = (LocalizationManager)UnityEngine.GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager));
		audioSource = ((EngineGUI)GetComponent(typeof(EngineGUI))).audioSource;
		audioSourceSfx = (UnityEngine.AudioSource)UnityEngine.GameObject.Find("AudioSfxSource").GetComponent(typeof(UnityEngine.AudioSource));
		dirName = UnityEngine.Application.persistentDataPath;
		dirName = EasySave.windowsDataPath;
	}

	/// <summary>
	/// With b false, only the flag is cleared, so OnGUI stops drawing at once. With b true, the
	/// picture index is reset and the data is reloaded, because achieved levels can change between
	/// openings. A 0→1 fade of globalAlpha is also started.
	/// </summary>
	public virtual void display(bool b, bool displayGallery)
	{
		displaySlider = b;
		oldAlpha = 0;
		newAlpha = 1f;
		fadeStart = UnityEngine.Time.time;
		if (b)
		{
			currentPicture = 0;
			if (displayGallery)
			{
				loadGalleryPictures();
			}
			else
			{
				loadHelpPictures();
			}
			// The music is restarted only if it is stopped or a different clip is loaded, so
			// reopening does not cut off music that is already playing.
			if (!audioSource.isPlaying || audioSource.clip != musicClip)
			{
				audioSource.clip = musicClip;
				audioSource.Play();
			}
		}
	}

	public virtual void loadPictures()
	{
	}

	/// <summary>
	/// Uses the inspector-assigned fakeHelpContent and overwrites each entry's title with the
	/// localized text "HELP_0", "HELP_1" and so on. This changes those shared assets in place. The
	/// method needs at least one entry, because it reads index 0.
	/// </summary>
	public virtual void loadHelpPictures()
	{
		galleryMode = false;
		currentLevels = fakeHelpContent;
		currentTextureList = new UnityEngine.Texture2D[currentLevels.Length];
		for (int i = 0; i < currentLevels.Length; i++)
		{
			currentTextureList[i] = currentLevels[i].information.finalTexture;
			currentLevels[i].information.title = localizationManager.GetText("HELP_" + i);
		}
		// x works out to 0, and the width is one full screen per slide. For example, three slides
		// at 1920 wide give a 5760-pixel strip.
		pickerStaticArea = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - UnityEngine.Screen.width / 2, 0, UnityEngine.Screen.width * currentTextureList.Length, UnityEngine.Screen.height);
		pickerArea = new UnityEngine.Rect(pickerStaticArea);
		newPosition = pickerStaticArea.x;
		// A bar 15% of the screen height tall and six times as wide, placed at the bottom. At 1080
		// pixels high it is 162 × 972 at y = 918, and the square prev and next buttons of the same
		// height sit on either side.
		infoRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - (UnityEngine.Screen.height * 0.15f * 6) / 2, UnityEngine.Screen.height * 0.85f, UnityEngine.Screen.height * 0.15f * 6, UnityEngine.Screen.height * 0.15f);
		prevRect = new UnityEngine.Rect(infoRect.x - UnityEngine.Screen.height * 0.15f, infoRect.y + infoRect.height / 2 - (UnityEngine.Screen.height * 0.15f) / 2, UnityEngine.Screen.height * 0.15f, UnityEngine.Screen.height * 0.15f);
		nextRect = new UnityEngine.Rect(infoRect.x + infoRect.width, prevRect.y, UnityEngine.Screen.height * 0.15f, UnityEngine.Screen.height * 0.15f);
		currentLevel = currentLevels[0];
		// Both zoom rectangles are squares centred horizontally. The start is 90% of the strip
		// height, and the target is 95% of the screen height, centred vertically.
		scaledRectToReach = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - UnityEngine.Screen.height * 0.95f / 2, UnityEngine.Screen.height / 2 - UnityEngine.Screen.height * 0.95f / 2, UnityEngine.Screen.height * 0.95f, UnityEngine.Screen.height * 0.95f);
		scaledRectStatic = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - (pickerArea.height * 0.9f) / 2, pickerArea.y, pickerArea.height * 0.9f, pickerArea.height * 0.9f);
	}

	public virtual void loadGalleryPictures()
	{
		UnityEngine.Debug.Log("loadGalleryPictures");
		galleryMode = true;
		// The achieved levels are converted to a plain array, and an empty result is allowed here.
		currentLevels = (LevelContent[])playerData.getAchievedLevels().ToBuiltin(typeof(LevelContent));
		currentTextureList = new UnityEngine.Texture2D[currentLevels.Length];
		for (int i = 0; i < currentLevels.Length; i++)
		{
			currentTextureList[i] = currentLevels[i].information.finalTexture;
		}
		// Each picture takes half a screen width. x is chosen so that picture 0 is centred. At
		// 1920×1080 the strip is 648 high at y = 189 and starts at x = 636, so picture 0 (583.2
		// wide, offset 32.4) spans 668.4–1251.6, which is centred on 960.
		pickerStaticArea = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - (UnityEngine.Screen.height * 0.6f) / 2, (UnityEngine.Screen.height - UnityEngine.Screen.height * 0.3f) / 4, UnityEngine.Screen.width * (currentTextureList.Length / 2f), UnityEngine.Screen.height * 0.6f);
		pickerArea = new UnityEngine.Rect(pickerStaticArea);
		newPosition = pickerStaticArea.x;
		infoRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - (UnityEngine.Screen.width * 0.5f) / 2, pickerArea.y + pickerArea.height + UnityEngine.Screen.height * 0.1f, UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.2f);
		// The parchment is 0.3 of the screen height tall and 2.898 times as wide, centred on
		// infoRect and raised slightly. At 1080 high it is 324 × about 939.
		parchmentRect = new UnityEngine.Rect(infoRect.x + infoRect.width / 2 - ((infoRect.height + UnityEngine.Screen.height * 0.1f) * 2.898f) / 2, infoRect.y - UnityEngine.Screen.height * 0.025f, (infoRect.height + UnityEngine.Screen.height * 0.1f) * 2.898f, infoRect.height + UnityEngine.Screen.height * 0.1f);
		// The arrow buttons are placed at fixed fractions of the parchment width, so they follow
		// its scale.
		prevRect = new UnityEngine.Rect(parchmentRect.x + parchmentRect.width * 0.097f - UnityEngine.Screen.height * 0.1f, pickerArea.y + pickerArea.height + UnityEngine.Screen.height * 0.11f, UnityEngine.Screen.height * 0.15f, UnityEngine.Screen.height * 0.15f);
		nextRect = new UnityEngine.Rect(parchmentRect.x + parchmentRect.width * 0.894f - UnityEngine.Screen.height * 0.035f, prevRect.y, UnityEngine.Screen.height * 0.15f, UnityEngine.Screen.height * 0.15f);
		// An empty gallery has no first level to select, so none is shown.
		if (currentLevels.Length > 0)
		{
			currentLevel = currentLevels[0];
		}
		else
		{
			currentLevel = null;
		}
		scaledRectToReach = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - UnityEngine.Screen.height * 0.95f / 2, UnityEngine.Screen.height / 2 - UnityEngine.Screen.height * 0.95f / 2, UnityEngine.Screen.height * 0.95f, UnityEngine.Screen.height * 0.95f);
		scaledRectStatic = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - (pickerArea.height * 0.9f) / 2, pickerArea.y, pickerArea.height * 0.9f, pickerArea.height * 0.9f);
	}

	public virtual void OnGUI()
	{
		if (displaySlider)
		{
			// Lower GUI.depth values draw over other OnGUI scripts. Setting the colour alpha here
			// makes everything drawn afterwards follow globalAlpha.
			UnityEngine.GUI.depth = -100;
			UnityEngine.GUI.skin = customSkin;
			UnityEngine.Color guiColor = UnityEngine.GUI.color;
			guiColor.a = globalAlpha;
			UnityEngine.GUI.color = guiColor;
			handleEffects();
			drawSlider();
			// Hidden while a picture is full screen, because that view draws its own back button
			// in the same spot.
			if (!displayCurrentPicture && UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.025f, UnityEngine.Screen.height * 0.025f, UnityEngine.Screen.height * 0.1f, UnityEngine.Screen.height * 0.1f), string.Empty, "backButton"))
			{
				// If a disabled EngineGUI is present, the slider closes at once, and EngineGUI and
				// the options panel come back. Otherwise a 1.2 s fade-out starts, and
				// handleEffects finishes the close by handing over to MainMenu.
				if (GetComponent(typeof(EngineGUI)) != null && !((EngineGUI)GetComponent(typeof(EngineGUI))).enabled)
				{
					mainFadeStartTime = -1f;
					displaySlider = false;
					oldAlpha = 0;
					newAlpha = 1f;
					globalAlpha = 0;
					((EngineGUI)GetComponent(typeof(EngineGUI))).enabled = true;
					((OptionsRollingPanel)GetComponent(typeof(OptionsRollingPanel))).displayPanel(true);
				}
				else
				{
					audioSourceSfx.PlayOneShot(backSound);
					mainFadeStartTime = UnityEngine.Time.time;
					oldAlpha = 1f;
					newAlpha = 0;
				}
			}
			if (displayCurrentPicture)
			{
				displayCurrentPictureGUI();
			}
			// The style shows the action the button will take: "off" while sound plays.
			string buttonName = ((!audioSource.mute) ? "soundOffToggleAlt" : "soundOnToggleAlt");
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width - UnityEngine.Screen.height * 0.2f, UnityEngine.Screen.height * 0.02f, UnityEngine.Screen.height * 0.1f, UnityEngine.Screen.height * 0.1f), string.Empty, buttonName))
			{
				audioSource.mute = !audioSource.mute;
				audioSourceSfx.mute = !audioSourceSfx.mute;
			}
			// Drawn after drawSlider so the message sits on top of the empty strip.
			if (currentLevels.Length == 0)
			{
				UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - (UnityEngine.Screen.width * 0.6f) / 2, UnityEngine.Screen.height * 0.35f, UnityEngine.Screen.width * 0.6f, UnityEngine.Screen.height * 0.15f), string.Empty, "helpTextBox");
				UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - (UnityEngine.Screen.width * 0.6f) / 2, UnityEngine.Screen.height * 0.35f + (UnityEngine.Screen.height * 0.15f) / 2 - (UnityEngine.Screen.height * 0.08f) / 2, UnityEngine.Screen.width * 0.6f, UnityEngine.Screen.height * 0.08f), localizationManager.GetText("GALLERY_EMPTY"), "emptyGalleryStyle");
			}
		}
	}

	/// <summary>
	/// Draws a black backdrop and the zooming picture at displayPictureAlpha. Each branch that
	/// closes the view starts the 0.5 s fade-out, and handleEffects then clears
	/// displayCurrentPicture.
	/// </summary>
	public virtual void displayCurrentPictureGUI()
	{
		UnityEngine.Color pictureColor = UnityEngine.GUI.color;
		pictureColor.a = displayPictureAlpha;
		UnityEngine.GUI.color = pictureColor;
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), blackTexture);
		UnityEngine.GUI.DrawTexture(scaledRect, currentLevel.information.finalTexture);
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.05f, UnityEngine.Screen.height * 0.45f, UnityEngine.Screen.height * 0.13f, UnityEngine.Screen.height * 0.13f), string.Empty, "recButton"))
		{
			// The capture runs at the end of this frame, while the fade-out has only just started.
			// writeFile starts the same timer again once the file is written.
			StartCoroutine(writeFile());
			stopFullScreen = UnityEngine.Time.time;
		}
		else if (displayCurrentPicture && UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.025f, UnityEngine.Screen.height * 0.025f, UnityEngine.Screen.height * 0.1f, UnityEngine.Screen.height * 0.1f), string.Empty, "backButton"))
		{
			stopFullScreen = UnityEngine.Time.time;
		}
		else if (galleryMode && displayCurrentPicture && UnityEngine.Input.GetMouseButtonUp(0) && over)
		{
			stopFullScreen = UnityEngine.Time.time;
		}
		else
		{
			// When no close action fired, the alpha goes back to the slider fade, so the sound
			// button and empty-gallery text drawn later in OnGUI are not drawn at the picture's
			// alpha.
			UnityEngine.Color globalColor = UnityEngine.GUI.color;
			globalColor.a = globalAlpha;
			UnityEngine.GUI.color = globalColor;
		}
	}

	public virtual System.Collections.IEnumerator writeFile()
	{
		// Screen pixels can be read only after the frame has rendered, so the read waits for
		// WaitForEndOfFrame.
		yield return new UnityEngine.WaitForEndOfFrame();
		UnityEngine.Texture2D tex = new UnityEngine.Texture2D((int)scaledRect.width, (int)scaledRect.height, UnityEngine.TextureFormat.RGB24, false);
		// Copies the screen area under scaledRect, which is the picture at its current zoom size,
		// into the RGB texture.
		tex.ReadPixels(scaledRect, 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		string dirName = UnityEngine.Application.persistentDataPath;
		UnityEngine.Debug.Log("3");
		dirName = EasySave.windowsDataPath;
		// The file is named after the level title, with spaces turned into underscores and colons
		// removed. File.WriteAllBytes replaces an existing file with the same name.
		System.IO.File.WriteAllBytes(dirName + "/" + currentLevel.information.title.Replace(" ", "_").Replace(":", string.Empty) + ".png", bytes);
		stopFullScreen = UnityEngine.Time.time;
	}

	/// <summary>
	/// Runs four independent timers in a fixed order. The main fade comes after the opening fade,
	/// so it wins when both write globalAlpha in the same frame. The picture fade-in chains into
	/// the zoom: if it opens at t = 10, the alpha rises over 10–10.5, the zoom runs from the first
	/// frame at or after 10.5 for 0.5 s, and then over becomes true.
	/// </summary>
	public virtual void handleEffects()
	{
		if (fadeStart != -1f && UnityEngine.Time.time - fadeStart < fadeDuration)
		{
			globalAlpha = Interpolation.linearInterpolate(oldAlpha, newAlpha, fadeDuration, fadeStart);
		}
		else if (fadeStart != -1f && UnityEngine.Time.time - fadeStart >= fadeDuration)
		{
			fadeStart = -1f;
		}
		if (mainFadeStartTime != -1f && UnityEngine.Time.time - mainFadeStartTime < 1.2f)
		{
			globalAlpha = Interpolation.linearInterpolate(oldAlpha, newAlpha, 1.2f, mainFadeStartTime);
		}
		else if (mainFadeStartTime != -1f && UnityEngine.Time.time - mainFadeStartTime >= 1.2f)
		{
			// The closing fade is done: the slider hides and the main menu is shown. If the player
			// asked to play before finishing the tutorial, the tutorial is marked done here, and
			// the menu is told to run it.
			mainFadeStartTime = -1f;
			displaySlider = false;
			((MainMenu)GetComponent(typeof(MainMenu))).resetDisplayPopUp();
			bool tuto = false;
			if (!PlayerData.GetInstance().isTutorialDone() && PlayerData.GetInstance().wantsToPlay)
			{
				tuto = true;
				PlayerData.GetInstance().setTutorialDone(true);
				PlayerData.GetInstance().wantsToPlay = false;
			}
			((MainMenu)GetComponent(typeof(MainMenu))).displayMainMenu(true, tuto);
		}
		if (displayCurrentPictureFadeTimer != -1f && UnityEngine.Time.time - displayCurrentPictureFadeTimer < displayCurrentPictureFadeDuration)
		{
			displayPictureAlpha = Interpolation.linearInterpolate(0, 1, displayCurrentPictureFadeDuration, displayCurrentPictureFadeTimer);
		}
		else if (displayCurrentPictureFadeTimer != -1f && UnityEngine.Time.time - displayCurrentPictureFadeTimer >= displayCurrentPictureFadeDuration)
		{
			displayCurrentPictureFadeTimer = -1f;
			displayCurrentPictureScaleTimer = UnityEngine.Time.time;
		}
		if (displayCurrentPictureScaleTimer != -1f && UnityEngine.Time.time - displayCurrentPictureScaleTimer < displayCurrentPictureScaleDuration)
		{
			scaledRect.x = Interpolation.linearInterpolate(scaledRectStatic.x, scaledRectToReach.x, displayCurrentPictureScaleDuration, displayCurrentPictureScaleTimer);
			scaledRect.y = Interpolation.linearInterpolate(scaledRectStatic.y, scaledRectToReach.y, displayCurrentPictureScaleDuration, displayCurrentPictureScaleTimer);
			scaledRect.width = Interpolation.linearInterpolate(scaledRectStatic.width, scaledRectToReach.width, displayCurrentPictureScaleDuration, displayCurrentPictureScaleTimer);
			scaledRect.height = Interpolation.linearInterpolate(scaledRectStatic.height, scaledRectToReach.height, displayCurrentPictureScaleDuration, displayCurrentPictureScaleTimer);
		}
		else if (displayCurrentPictureScaleTimer != -1f && UnityEngine.Time.time - displayCurrentPictureScaleTimer >= displayCurrentPictureScaleDuration)
		{
			displayCurrentPictureScaleTimer = -1f;
			over = true;
		}
		if (stopFullScreen != -1f && UnityEngine.Time.time - stopFullScreen < stopFullScreenDuration)
		{
			// The fade-out goes from 1 to 0 over stopFullScreenDuration. After that,
			// displayCurrentPicture is cleared, which brings back the slider's back button and the
			// picture clicks.
			displayPictureAlpha = Interpolation.linearInterpolate(1, 0, stopFullScreenDuration, stopFullScreen);
		}
		else if (stopFullScreen != -1f && UnityEngine.Time.time - stopFullScreen >= stopFullScreenDuration)
		{
			stopFullScreen = -1f;
			displayCurrentPicture = false;
		}
	}

	public virtual void Update()
	{
		// The strip counts as being dragged only while checkPickerDrag is set and swipeOffset is
		// non-zero. In that state drawSlider leaves pickerArea.x where it is instead of snapping
		// it.
		isDragging = (swipeOffset != 0) && checkPickerDrag;
	}

	public virtual void drawSlider()
	{
		if (galleryMode)
		{
			UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), backgroundTextureToDraw);
			UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.25f, UnityEngine.Screen.height * 0.025f, UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.08f), localizationManager.GetText("DONWLOAD_PICTURES") + dirName, "downloadFiles");
		}
		// Eases pickerArea.x from oldPosition to newPosition over translationDuration. After that,
		// the strip snaps to the target and the timer is cleared, which re-enables the arrow
		// buttons.
		if (translationStartTime != -1 && UnityEngine.Time.time < translationStartTime + translationDuration)
		{
			pickerArea.x = Interpolation.sqrtInterpolate(oldPosition, newPosition, translationDuration, translationStartTime);
		}
		else if (!isDragging)
		{
			pickerArea.x = newPosition;
			translationStartTime = -1;
		}
		// Kept so help slides can be drawn at half the fade alpha and the fade alpha restored after
		// each one.
		float transparency = UnityEngine.GUI.color.a;
		UnityEngine.GUI.BeginGroup(pickerArea);
		UnityEngine.Rect rect = default(UnityEngine.Rect);
		for (int i = 0; i < currentLevels.Length; i++)
		{
			if (galleryMode)
			{
				// Gallery slots are half a screen apart, with Screen.width / 2 done in integer
				// math. At 1920×1080, picture i is 583.2 wide at x = i × 960 + 32.4, with a shadow
				// 10% larger drawn behind it.
				rect = new UnityEngine.Rect(i * (UnityEngine.Screen.width / 2) + (pickerArea.height * 0.1f) / 2, 0, pickerArea.height * 0.9f, pickerArea.height * 0.9f);
				UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(rect.x, rect.y, rect.width * 1.1f, rect.height * 1.1f), shadowTexture);
			}
			else
			{
				// A help slide is one full screen wide, with height width / 1.77, centred
				// vertically, and drawn at half the fade alpha.
				rect = new UnityEngine.Rect(i * UnityEngine.Screen.width, UnityEngine.Screen.height * 0.5f - (UnityEngine.Screen.width / 1.77f) / 2, UnityEngine.Screen.width, UnityEngine.Screen.width / 1.77f);
				UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, 0.5f * transparency);
			}
			UnityEngine.GUI.DrawTexture(rect, currentTextureList[i]);
			UnityEngine.GUI.color = new UnityEngine.Color(UnityEngine.GUI.color.r, UnityEngine.GUI.color.g, UnityEngine.GUI.color.b, transparency);
			if (!displayCurrentPicture && galleryMode)
			{
				if (UnityEngine.GUI.Button(rect, string.Empty, "voidSkin"))
				{
					// Clicking a picture to the right steps one slot forward (factor -1), and
					// clicking one to the left steps one slot back. The step is always one slot,
					// however far away the clicked picture is. Clicking the current picture opens
					// the full-screen view.
					if (currentPicture < i)
					{
						move(-1);
					}
					else if (currentPicture != i)
					{
						move(1);
					}
					else if (currentPicture == i)
					{
						displayCurrentPictureFadeTimer = UnityEngine.Time.time;
						over = false;
						displayCurrentPicture = true;
						// The zoom starts from the strip-sized square, not from where the clicked
						// picture was last drawn.
						scaledRect = scaledRectStatic;
						audioSourceSfx.PlayOneShot(clicSound);
					}
				}
			}
		}
		UnityEngine.GUI.EndGroup();
		if (currentPicture > 0)
		{
			// The hover sound plays once each time the pointer enters the button. While muted, the
			// flag stays unset.
			if (prevRect.Contains(UnityEngine.Event.current.mousePosition) && !audioSourceSfx.mute && !hoverPrevRect)
			{
				audioSourceSfx.PlayOneShot(hoverClip);
				hoverPrevRect = true;
			}
			else if (!prevRect.Contains(UnityEngine.Event.current.mousePosition))
			{
				hoverPrevRect = false;
			}
			// The arrow is shown only when a neighbour exists. A click while a slide is running is
			// taken by the button but ignored.
			if (UnityEngine.GUI.Button(prevRect, string.Empty, "worldPrev") && translationStartTime == -1)
				move(1);
		}
		if (currentPicture < currentTextureList.Length - 1)
		{
			if (nextRect.Contains(UnityEngine.Event.current.mousePosition) && !audioSourceSfx.mute && !hoverNextRect)
			{
				audioSourceSfx.PlayOneShot(hoverClip);
				hoverNextRect = true;
			}
			else if (!nextRect.Contains(UnityEngine.Event.current.mousePosition))
			{
				hoverNextRect = false;
			}
			if (UnityEngine.GUI.Button(nextRect, string.Empty, "worldNext") && translationStartTime == -1)
				move(-1);
		}
		if (galleryMode)
		{
			UnityEngine.GUI.Box(parchmentRect, string.Empty, "infoRectStyle");
			UnityEngine.GUI.BeginGroup(infoRect);
			if (currentLevel != null)
			{
				// The world subtitle key is built from the world name that PlayerData gives for
				// this title.
				UnityEngine.GUI.Label(new UnityEngine.Rect(0, UnityEngine.Screen.height * 0.016f, infoRect.width, UnityEngine.Screen.height * 0.08f), localizationManager.GetText("WORLD_" + playerData.getWorldName(currentLevel.information.title) + "_SUBTITLE"), "miniWorldName");
				UnityEngine.GUI.Label(new UnityEngine.Rect(0, UnityEngine.Screen.height * 0.08f, infoRect.width, UnityEngine.Screen.height * 0.02f), currentLevel.information.title, "miniSubName");
			}
			UnityEngine.GUI.EndGroup();
		}
		else
		{
			UnityEngine.GUI.Box(infoRect, string.Empty, "helpTextBox");
			UnityEngine.GUI.BeginGroup(infoRect);
			UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, infoRect.width, infoRect.height), currentLevel.information.title, "helpTextStyle");
			UnityEngine.GUI.EndGroup();
		}
	}

	/// <summary>
	/// Positive factor steps back and negative steps forward, and the strip's target moves the
	/// opposite way by one slot. The method has no bounds check, so callers only use it when a
	/// neighbour exists. For example, at 1920 wide in the gallery, going from picture 0 to 1 gives
	/// factor -1 and moves newPosition by -960, computed in integer math.
	/// </summary>
	public virtual void move(int factor)
	{
		audioSourceSfx.PlayOneShot(swipeSound);
		currentPicture += -factor;
		currentLevel = currentLevels[currentPicture];
		// The slide starts from wherever the strip is now, so a move made during a running slide
		// continues smoothly from there.
		oldPosition = pickerArea.x;
		if (galleryMode)
		{
			newPosition += factor * UnityEngine.Screen.width / 2;
		}
		else
		{
			newPosition += factor * UnityEngine.Screen.width;
		}
		translationStartTime = UnityEngine.Time.time;
	}
}
