using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene that the game's scripts look up by name, as the engine would load it. The art
/// is placeholder: plain textures, a blank one for every skin, texture and sound left empty.
/// </summary>
public static class Scene
{
	public static void build(){
		WorldsCalcomania worlds=new GameObject("Worlds").AddComponent<WorldsCalcomania>();
		worlds.worldsAssets=new WorldContent[]{ world(0, "GARDEN", 7), world(1, "SEA", 6) };
		CalcomaniaController controller=new GameObject("CalcomaniaController").AddComponent<CalcomaniaController>();
		controller.worldsPrefab=worlds;
		new GameObject("AudioSfxSource").AddComponent<AudioSource>();
		// PlayerData reads the worlds from CalcomaniaController when it wakes.
		GameObject playerData=new GameObject("PlayerData");
		playerData.AddComponent<PlayerData>();
		new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
		
		GameObject camera=new GameObject("Main Camera");
		camera.AddComponent<AudioSource>();
		camera.AddComponent<EngineGUI>().playerDataPrefab=playerData;
		MainMenu mainMenu=camera.AddComponent<MainMenu>();
		mainMenu.worldsPrefab=worlds;
		mainMenu.languages=new LanguageInformation[]{ language("fr"), language("en") };
		mainMenu.singleLanguage=new LanguageInformation();
		camera.AddComponent<WorldLevelPicker>().worldsPrefab=worlds;
		camera.AddComponent<PickerArea>();
		camera.AddComponent<OptionsRollingPanel>();
		PicturesSlider slider=camera.AddComponent<PicturesSlider>();
		slider.fakeHelpContent=new LevelContent[3];
		for(int i=0; i<3; i++)
			slider.fakeHelpContent[i]=level("Help "+(i+1), "help_"+(i+1), i, Difficulty.Easy, 0);
		camera.AddComponent<ScoringController>();
		camera.AddComponent<CursorManager>();
		camera.AddComponent<Fade>();
		controller.mainCamera=camera;
		
		foreach(Component component in new Component[]{ camera.GetComponent<EngineGUI>(), mainMenu, camera.GetComponent<WorldLevelPicker>(), camera.GetComponent<PickerArea>(),
			camera.GetComponent<OptionsRollingPanel>(), slider, camera.GetComponent<CursorManager>() })
			foreach(FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)){
				if(field.GetValue(component)!=null)
					continue;
				if(field.FieldType==typeof(GUISkin))
					field.SetValue(component, new GUISkin(){ name=field.Name });
				else if(field.FieldType==typeof(Texture2D) || field.FieldType==typeof(Texture))
					field.SetValue(component, texture(field.Name, 4, new Color(0, 0, 0, 1), -1));
				else if(field.FieldType==typeof(AudioClip))
					field.SetValue(component, AudioClip.Create(field.Name, 1, 1, 44100, false));
			}
	}
	
	private static LanguageInformation language(string identifier){
		LanguageInformation language=new LanguageInformation();
		language.identifier=identifier;
		language.flagTexture=texture("flag_"+identifier, 4, new Color(0, 0, 1, 1), -1);
		language.flagTextureSelected=texture("flag_"+identifier+"_selected", 4, new Color(1, 1, 1, 1), -1);
		return language;
	}
	
	// A world of six levels of the first difficulty, then those of the second.
	private static WorldContent world(int index, string identifier, int levelCount){
		WorldContent world=new WorldContent();
		world.index=index;
		world.identifier=identifier;
		world.icon=texture("icon_"+identifier, 4, new Color(0, 1, 0, 1), -1);
		world.background=texture("background_"+identifier, 4, new Color(0, 0.5f, 0, 1), -1);
		world.audioClip=AudioClip.Create("music_"+identifier, 1, 1, 44100, false);
		world.levels=new LevelContent[levelCount];
		for(int j=0; j<levelCount; j++)
			world.levels[j]=level(identifier+" "+(j+1), identifier+"_"+(j+1), j, (j<6)? Difficulty.Easy : Difficulty.Medium, 4-j%3);
		return world;
	}
	
	// Pieces of 2 to 4 quadrants of the picture, each opaque only on its own quadrant, turned by
	// 90, 180 or 270 degrees at first and right at 360.
	private static LevelContent level(string title, string picture, int index, Difficulty difficulty, int pieceCount){
		LevelContent level=new GameObject(title).AddComponent<LevelContent>();
		level.information=new LevelInformation();
		level.information.title=title;
		level.information.number=index+1;
		level.information.index=index;
		level.information.finalTexture=texture(picture+"_final", 64, new Color(1, 0.5f, 0, 1), -1);
		level.difficulty=difficulty;
		level.pieces=new PieceInformation[pieceCount];
		for(int k=0; k<pieceCount; k++){
			PieceInformation piece=new PieceInformation();
			piece.index=k;
			piece.texture=texture(picture+"_piece_"+k, 64, new Color(1, 0.5f, 0, 1), k);
			piece.thumbnailContent=texture(picture+"_thumb_"+k, 16, new Color(1, 0.5f, 0, 1), -1);
			piece.initialRotation=90*(1+(k+index)%3);
			piece.correctRotation=360;
			level.pieces[k]=piece;
		}
		return level;
	}
	
	/// <summary>
	/// A texture of that color on the whole of it (quadrant -1) or only on quadrant 0 (top left),
	/// 1 (top right), 2 (bottom left) or 3 (bottom right), clear elsewhere.
	/// </summary>
	private static Texture2D texture(string name, int size, Color color, int quadrant){
		Texture2D texture=new Texture2D(size, size);
		texture.name=name;
		for(int x=0; x<size; x++)
			for(int y=0; y<size; y++)
				if(quadrant==-1 || ((x>=size/2)==(quadrant%2==1) && (y<size/2)==(quadrant>=2)))
					texture.SetPixel(x, y, color);
		texture.Apply();
		return texture;
	}
}
