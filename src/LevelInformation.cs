using UnityEngine;

[System.Serializable]
public class LevelInformation
{
	public string title;
	public Texture2D finalTexture;
	// Shown on the level's button.
	public int number;
	// The level's place in its world's levels.
	public int index;
}
