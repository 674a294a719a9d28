using UnityEngine;

[System.Serializable]
public class PieceInformation
{
	public int index;
	// Covers the whole board; its alpha says where the piece is.
	public Texture2D texture;
	public Texture2D thumbnailContent;
	public float correctRotation;
	public float initialRotation;
	public float newRotation;
	public float currentRotation;
	// Time.time when the piece started turning, -1 while it does not turn.
	public float startRotation=-1;
	private bool faultSignaled;
	private bool draggedBack;
	
	public bool isFaultSignaled(){
		return faultSignaled;
	}
	
	public void toggleSignalFault(bool b){
		faultSignaled=b;
	}
	
	public bool isDraggedBack(){
		return draggedBack;
	}
	
	public void setDraggedBack(bool b){
		draggedBack=b;
	}
	
	public int getIndex(){
		return index;
	}
}
