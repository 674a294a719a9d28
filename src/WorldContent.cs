/*
 * Describes one world and looks up its translated name and subtitle from the LocalizationManager
 * object each time they are asked for.
 */
using UnityEngine;

[System.Serializable]
public class WorldContent
{
	public int index;
	// Names the world's texts WORLD_<identifier>_NAME and WORLD_<identifier>_SUBTITLE.
	public string identifier;
	public LevelContent[] levels;
	public AudioClip audioClip;
	public Texture2D icon;
	public Texture2D background;
	
	public string getWorldName(){
		// An identifier of SEA asks for WORLD_SEA_NAME; an absent key comes back unchanged.
		return getLocalizationManager().GetText("WORLD_"+identifier+"_NAME");
	}
	
	public string getWorldSubTitle(){
		return getLocalizationManager().GetText("WORLD_"+identifier+"_SUBTITLE");
	}
	
	private LocalizationManager getLocalizationManager(){
		return (LocalizationManager)GameObject.Find("LocalizationManager").GetComponent(typeof(LocalizationManager));
	}
}
