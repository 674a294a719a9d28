/*
 * Draws cursorImage at the mouse pointer when showCustomCursor turns it on, and hides the system
 * cursor for as long as the drawn one shows.
 */
using UnityEngine;

[System.Serializable]
public class CursorManager : MonoBehaviour {
	
	public Texture cursorImage;
	bool show;
	int cursorWidth=32;
	int cursorHeight=32;
	
	void OnGUI ()
	{
		Vector3 mousPos = Input.mousePosition;
		if (show)
		{
			GUI.depth = 0;
			GUI.DrawTexture(new Rect(mousPos.x, Screen.height-mousPos.y, cursorWidth, cursorHeight), cursorImage);
		}
	}
	
	public void showCustomCursor(bool b)
	{
		if (b != show)
		{
			Screen.showCursor = !b;
			show = b;
		}
	}
}
