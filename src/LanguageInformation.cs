using UnityEngine;

[System.Serializable]
public class LanguageInformation
{
	// Names the texts' file; an empty identifier in MainMenu.singleLanguage offers the choice of language.
	public string identifier="";
	public Texture2D flagTexture;
	public Texture2D flagTextureSelected;
}
