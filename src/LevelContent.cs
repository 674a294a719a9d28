/*
 * Holds one level's pieces and the state of a game on it: the pieces on the board in play order,
 * the selected or dragged one, the one just taken off, and whether the level is cleared. reset
 * returns every piece to its initial rotation and empties that state before a new game.
 */
using UnityEngine;

public class LevelContent : MonoBehaviour
{
	public LevelInformation information;
	public Difficulty difficulty;
	public PieceInformation[] pieces;
	// Set by reset, so that the picker refills itself.
	public bool reseted;
	public int lastPlayedPiece=-1;
	/// <summary>
	/// Pieces on the board, in the order they were added; starts empty.
	/// </summary>
	private PieceInformation[] currentPlayedPieces=new PieceInformation[0];
	private PieceInformation selectedPiece;
	private int currentIndexDragged=-1;
	private PieceInformation removedPiece;
	private bool levelCleared;
	
	public void reset(){
		for(int i=0; i<pieces.Length; i++){
			// Setting newRotation and currentRotation alike, with startRotation at -1, leaves no
			// piece turning.
			pieces[i].newRotation=pieces[i].initialRotation;
			pieces[i].currentRotation=pieces[i].initialRotation;
			pieces[i].startRotation=-1;
			pieces[i].toggleSignalFault(false);
			pieces[i].setDraggedBack(false);
		}
		currentPlayedPieces=new PieceInformation[0];
		selectedPiece=null;
		currentIndexDragged=-1;
		removedPiece=null;
		lastPlayedPiece=-1;
		levelCleared=false;
		reseted=true;
	}
	
	public PieceInformation[] getPieces(){
		return pieces;
	}
	
	public PieceInformation[] getCurrentPlayedPieces(){
		return currentPlayedPieces;
	}
	
	public void setCurrentPlayedPieces(PieceInformation[] array){
		currentPlayedPieces=array;
	}
	
	public void addCurrentPlayedPiece(PieceInformation piece){
		// Copies into an array one longer, so an array already handed out by
		// getCurrentPlayedPieces keeps its old contents.
		PieceInformation[] newArray=new PieceInformation[currentPlayedPieces.Length+1];
		currentPlayedPieces.CopyTo(newArray, 0);
		newArray[currentPlayedPieces.Length]=piece;
		currentPlayedPieces=newArray;
		lastPlayedPiece=piece.index;
	}
	
	public PieceInformation getPieceInformation(int index){
		// Matches on each piece's own index, not its place in pieces; null when none matches.
		for(int i=0; i<pieces.Length; i++)
			if(pieces[i].getIndex()==index)
				return pieces[i];
		return null;
	}
	
	public Texture2D[] getThumbnailsContent(){
		Texture2D[] thumbnails=new Texture2D[pieces.Length];
		for(int i=0; i<pieces.Length; i++)
			thumbnails[i]=pieces[i].thumbnailContent;
		return thumbnails;
	}
	
	public PieceInformation getSelectedPiece(){
		return selectedPiece;
	}
	
	/// <summary>
	/// Returns whether the selection changed.
	/// </summary>
	public bool setSelectedPiece(PieceInformation piece, int index){
		// Compares by reference, so picking the selected piece again gives false; the dragged
		// index is stored either way.
		bool changed=(piece!=selectedPiece);
		selectedPiece=piece;
		currentIndexDragged=index;
		return changed;
	}
	
	public int getCurrentIndexDragged(){
		return currentIndexDragged;
	}
	
	/// <summary>
	/// The selected piece leaves the board and waits in getRemovedPiece until the picker takes it
	/// back.
	/// </summary>
	public void removeSelectedPiece(){
		if(selectedPiece==null)
			return;
		// FindAll builds a new array without any reference to the selected piece.
		currentPlayedPieces=System.Array.FindAll(currentPlayedPieces, piece => piece!=selectedPiece);
		removedPiece=selectedPiece;
		setSelectedPiece(null, -1);
	}
	
	public PieceInformation getRemovedPiece(){
		return removedPiece;
	}
	
	public void resetRemovedPieces(){
		removedPiece=null;
	}
	
	public void setLevelCleared(){
		levelCleared=true;
	}
	
	public bool isLevelCleared(){
		return levelCleared;
	}
}
