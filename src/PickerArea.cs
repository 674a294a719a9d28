/*
 * Runs a scrollable column of piece thumbnails on the right edge of the screen, from which the
 * player moves pieces into a square play area, either by dragging or by a timed glide to the
 * screen centre. OnGUI reloads level content, applies a fade-in and calls drawPickerArea, which
 * lays out the thumbnails, records their screen rects in rectArray on Repaint, and turns presses
 * into scrolling, drags or taps. Update copies the swipe offset into the scroll position and,
 * through checkMissingPieces, reinserts a piece the level reports as removed. indexDragged holds a
 * piece's own index from getIndex, while localIndex is its position in piecesInPicker and
 * rectArray.
 */
using UnityEngine;

[System.Serializable]
public class PickerArea : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin pickerCustomSkin;
	public UnityEngine.Texture2D stoneLayerTexture;
	public UnityEngine.Texture2D marginRightTexture;
	public float autoDragDuration = 0.7f;
	public float shrinkingDuration = 0.5f;
	public float initialFadeDuration = 0.6f;
	/// <summary>
	/// Reset to the current time on every frame that draws no manual drag; a manual drag is drawn
	/// only after 0.15 s have passed since the last reset.
	/// </summary>
	public float pickerPieceDraggingLapse=0.0f;
	private LevelContent currentlevelContent;
	private CalcomaniaController levelController;
	private PieceInformation[] piecesInPicker;
	private ScoringController scoringController;
	private bool paused;
	private bool displayed;
	private UnityEngine.Vector2 pickerScrollPosition=UnityEngine.Vector2.zero;
	private UnityEngine.Texture2D[] thumbs;
	private UnityEngine.Rect playArea;
	private UnityEngine.Rect pickerArea;
	private float thumbDim;
	/// <summary>
	/// One Rect per thumbnail in screen coordinates, indexed by picker position, filled on Repaint
	/// and used as the start point of drags.
	/// </summary>
	private UnityScript.Lang.Array rectArray;
	/// <summary>
	/// -1 means no piece is being dragged; the same sentinel marks inactive timers and indices in
	/// the fields below.
	/// </summary>
	private int indexDragged=-1;
	private int localIndex=-1;
	private UnityEngine.Vector2 pressPosition;
	private bool checkMousePos;
	private float horizontalDragOffset;
	private float verticalDragOffset;
	private float swipeOffset;
	private float autoDragStartTime=-1;
	private UnityEngine.Vector2 autoDragTargetCoordinates;
	private int autoScrollIdx=-1;
	private float shrinkingStartTime=-1;
	private float initialFadeStartTime=-1;
	private float pickerWidth;
	private UnityEngine.Vector2 scrollPosOnClick;
	private bool jokerResolve;
	
	//manages the Picker behaviors
	public void Update(){
		// Level content is loaded by OnGUI, so nothing runs until the first GUI pass with the
		// picker displayed.
		if(currentlevelContent){
			checkMissingPieces();
			if(checkMousePos)
				pickerScrollPosition.y=swipeOffset;
		}
	}
	
	public void Start(){
		levelController=(CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController));
		scoringController=(ScoringController)GameObject.Find("Main Camera").GetComponent(typeof(ScoringController));
		// Square of side 75% of screen height, centred; on 1024x768 this is 576 px wide at x=224,
		// y=96.
		playArea=new UnityEngine.Rect(Screen.width/2-Screen.height*0.75f/2, Screen.height/2-Screen.height*0.75f/2,Screen.height*0.75f,Screen.height*0.75f);
		thumbDim=Screen.width*0.114f;
		verticalDragOffset=Screen.height*0.05f;
		pickerWidth=0.26f;
		horizontalDragOffset=Screen.width*0.1f;
		// Right-aligned column 26% of screen height wide; on 1024x768 it starts at x=824.32 and is
		// 199.68 px wide.
		pickerArea=new UnityEngine.Rect(Screen.width-Screen.height*pickerWidth,0,Screen.height*pickerWidth, Screen.height);
	}
	
	public void OnGUI(){
		if(displayed){
			// Called on every GUI pass so a new level or a reset is picked up immediately.
			loadLevelContent();
			// Alpha rises linearly from 0 to 1 over initialFadeDuration; afterwards the start time
			// returns to -1 so the branch stops.
			if(initialFadeStartTime!=-1 && Time.time<initialFadeStartTime+initialFadeDuration){
				UnityEngine.Color actualColor=GUI.color;
				actualColor.a=Interpolation.linearInterpolate(0,1,initialFadeDuration,initialFadeStartTime);
				GUI.color=actualColor;
			}else if(initialFadeStartTime!=-1){
				initialFadeStartTime=-1;
			}
			if(!paused && currentlevelContent && !currentlevelContent.isLevelCleared() && (GetComponent("EngineGUI") as EngineGUI).gameEngineDisplayed()) 
				drawPickerArea();
			// The stone layer is drawn after the picker with the faded GUI.color, then alpha is
			// restored to 1 so later GUI is not tinted.
			GUI.DrawTexture(new UnityEngine.Rect(Screen.width-Screen.height*0.3f,0,Screen.height*0.3f,Screen.height), stoneLayerTexture);
			UnityEngine.Color resetColor=GUI.color;
			resetColor.a=1;
			GUI.color=resetColor;
		}
	}
	
	//draws the whole picker functionality
	public void drawPickerArea(){
		GUI.depth=0;
		//manages the autoselection
		if(Input.GetMouseButton(0) && pickerArea.Contains(Event.current.mousePosition) && currentlevelContent && currentlevelContent.getSelectedPiece()!=null && !currentlevelContent.getSelectedPiece().isDraggedBack())
			currentlevelContent.setSelectedPiece(null,-1);
		// Press position kept so a button release can be told apart from a swipe.
		if(Input.GetMouseButtonDown(0))
			scrollPosOnClick=Event.current.mousePosition;
		//manages the auto scroll
		//1. Create the new piece array
		if( shrinkingStartTime!=-1 && Time.time>shrinkingStartTime+shrinkingDuration){
			PieceInformation[] tempPieceArray=new PieceInformation[piecesInPicker.Length-1];
			int f;
			for(f=0; f<autoScrollIdx; f++)
				tempPieceArray[f]=piecesInPicker[f];
			for(f=autoScrollIdx+1; f<piecesInPicker.Length; f++)
				tempPieceArray[f-1]=piecesInPicker[f];
			piecesInPicker=tempPieceArray;
			shrinkingStartTime=-1;
			autoScrollIdx=-1;
		}
		GUI.DrawTexture(new UnityEngine.Rect(Screen.width-pickerArea.height/3.2f, pickerArea.y, pickerArea.height/3.2f, pickerArea.height), marginRightTexture);
		//2. Draw the picker in the screen
		GUI.skin=pickerCustomSkin;
		GUI.BeginGroup(pickerArea);
		// On a 768 px screen with pickerArea.y 0 the view is 768*(1-72/768)=696 px tall.
		pickerScrollPosition=UnityEngine.GUILayout.BeginScrollView(pickerScrollPosition, UnityEngine.GUILayout.Width(Screen.height*pickerWidth), UnityEngine.GUILayout.Height(Screen.height*(1-(72+pickerArea.y)/768f)));
		PieceInformation[] pieces=currentlevelContent.getCurrentPlayedPieces();
		if(pieces!=null && piecesInPicker!=null){
			for(int i=0; i<piecesInPicker.Length; i++){
				UnityEngine.Rect rect=(UnityEngine.Rect)rectArray[i];
				rect.width=thumbDim;
				rect.height=thumbDim;
				// Left margin of (pickerArea.width - thumbDim)/2 centres each thumbnail; this
				// edits the shared skin style.
				pickerCustomSkin.GetStyle("Thumbnails").margin.left=(int)((pickerArea.width - rect.width)/2);
				pickerCustomSkin.GetStyle("Thumbnails").margin.top=(int)(Screen.height*0.015f);
				//auto scrolling with animation
				if(shrinkingStartTime!=-1 && i==autoScrollIdx && Time.time<shrinkingStartTime+shrinkingDuration){
					rect.width=Interpolation.cubicInterpolate(thumbDim,0,shrinkingDuration,shrinkingStartTime);
					rect.height=Interpolation.cubicInterpolate(thumbDim,0,shrinkingDuration,shrinkingStartTime);
				}
				if(UnityEngine.GUILayout.Button("", "Thumbnails", UnityEngine.GUILayout.Width(rect.width), UnityEngine.GUILayout.Height(rect.height))){
					//if mouse is up, drag and drop, else autodrag
					if(scrollPosOnClick.y>Screen.height-Input.mousePosition.y-10 && scrollPosOnClick.y<Screen.height-Input.mousePosition.y+10){
						startAutoDrag(Time.time, new UnityEngine.Vector2(Screen.width/2,Screen.height/2), i);
					}
				}
				GUI.DrawTexture(GUILayoutUtility.GetLastRect(), piecesInPicker[i].thumbnailContent);
				// GetLastRect is only valid on Repaint; the rect is stored in screen space, offset
				// by the picker origin plus 8% of screen height. While shrinking, the scroll
				// position follows that thumbnail.
				if(Event.current.type==UnityEngine.EventType.Repaint){
					rect.x=GUILayoutUtility.GetLastRect().x+pickerArea.x;
					rect.y=GUILayoutUtility.GetLastRect().y+pickerArea.y+Screen.height*0.08f;
					if(shrinkingStartTime!=-1 && i==autoScrollIdx && Time.time<shrinkingStartTime+shrinkingDuration)
						pickerScrollPosition=new UnityEngine.Vector2(GUILayoutUtility.GetLastRect().x, GUILayoutUtility.GetLastRect().y);
					rectArray[i]=rect;
				}
				// Hit area is enlarged by 15% in width and height, growing from its top-left
				// corner.
				var hitRect=GUILayoutUtility.GetLastRect();
				hitRect.height=hitRect.height*1.15f;
				hitRect.width=hitRect.width*1.15f;
				// Gesture detection needs Repaint, the button held, no auto drag, no thumbnail
				// dragged and no drag-back animation.
				if(autoDragStartTime==-1 && Event.current.type==UnityEngine.EventType.Repaint && hitRect.Contains(Event.current.mousePosition) && Input.GetMouseButton(0) && indexDragged==-1 && !levelController.isDraggingPiece()){
					if(!checkMousePos){
						checkMousePos=true;
						pressPosition=Event.current.mousePosition;
					}
					// When either test passes, swipeOffset becomes the vertical distance from the
					// press to the pointer plus one, which Update writes into the scroll position.
					if((checkMousePos && pressPosition.y-(Screen.height-Input.mousePosition.y) >= verticalDragOffset) || pressPosition.y+(Screen.height-Input.mousePosition.y) >= verticalDragOffset)
						swipeOffset=pressPosition.y-(Screen.height-Input.mousePosition.y)+1;
					// Passing the horizontal test against horizontalDragOffset turns the press
					// into a drag of this thumbnail.
					if(checkMousePos && (pressPosition.x+(pressPosition.x-Event.current.mousePosition.x)>=horizontalDragOffset || pressPosition.x-(pressPosition.x-Event.current.mousePosition.x)>=horizontalDragOffset)){
						indexDragged=piecesInPicker[i].getIndex();
						localIndex=i;
						levelController.setDraggingThumb(true);
					}
				}else if(!Input.GetMouseButton(0)){
					// Releasing the button ends the swipe and resets its offset.
					checkMousePos=false;
					swipeOffset=0;
				}
			}
		}
		UnityEngine.GUILayout.EndScrollView();
		GUI.EndGroup();
		//the drag and drop part
		if(indexDragged>=0 && Input.GetMouseButton(0) && !levelController.isDraggingPiece()){
			GUI.depth=0;
			// During these first 0.15 s the method returns here, so the drag-back drawing below is
			// also skipped.
			if(Time.time-pickerPieceDraggingLapse<+0.15f) return;
			UnityEngine.Rect thumbRect=(UnityEngine.Rect)rectArray[localIndex];
			// The thumbnail is centred on the pointer: hover background first, then the piece's
			// thumbnail on top.
			GUI.DrawTexture(new UnityEngine.Rect(Event.current.mousePosition.x-thumbRect.height/2, Event.current.mousePosition.y-thumbRect.width/2, thumbRect.width, thumbRect.height), pickerCustomSkin.GetStyle("Thumbnails").hover.background, ScaleMode.StretchToFill, true, 0);
			GUI.DrawTexture(new UnityEngine.Rect(Event.current.mousePosition.x-thumbRect.height/2, Event.current.mousePosition.y-thumbRect.width/2, thumbRect.width, thumbRect.height), currentlevelContent.getPieceInformation(indexDragged).thumbnailContent, ScaleMode.StretchToFill, true, 0);
		}else if(indexDragged>=0 && autoDragStartTime!=-1 && Time.time<autoDragStartTime+autoDragDuration && !levelController.isDraggingPiece()){//auto dragging
			GUI.depth=0;
			UnityEngine.Rect thumbRect=(UnityEngine.Rect)rectArray[localIndex];
			GUI.DrawTexture(new UnityEngine.Rect(Interpolation.linearInterpolate(thumbRect.x,autoDragTargetCoordinates.x, autoDragDuration, autoDragStartTime)-thumbRect.height/2,Interpolation.linearInterpolate(thumbRect.y,autoDragTargetCoordinates.y, autoDragDuration, autoDragStartTime)-thumbRect.width/2, thumbRect.width, thumbRect.height), pickerCustomSkin.GetStyle("Thumbnails").hover.background, ScaleMode.StretchToFill, true, 0);
			GUI.DrawTexture(new UnityEngine.Rect(Interpolation.linearInterpolate(thumbRect.x,autoDragTargetCoordinates.x, autoDragDuration, autoDragStartTime)-thumbRect.height/2, Interpolation.linearInterpolate(thumbRect.y,autoDragTargetCoordinates.y, autoDragDuration, autoDragStartTime)-thumbRect.width/2, thumbRect.width, thumbRect.height), currentlevelContent.getPieceInformation(indexDragged).thumbnailContent, ScaleMode.StretchToFill, true, 0);
		}else if((autoDragStartTime!=-1 && Time.time>autoDragStartTime+autoDragDuration) || (!Input.GetMouseButton(0) && indexDragged>=0 && !levelController.isDraggingPiece())){
			pickerPieceDraggingLapse=Time.time;
			//called when stops dragging from picker to area
			if((autoDragStartTime!=-1 && Time.time>autoDragStartTime+autoDragDuration) || playArea.Contains(Event.current.mousePosition))
				if(currentlevelContent.getPieceInformation(indexDragged)!=null){
					if(autoDragStartTime!=-1){
						autoDragStartTime=-1;
						// Set for randomly chosen pieces, which are placed at their correct
						// rotation.
						if(jokerResolve)
							currentlevelContent.getPieceInformation(indexDragged).newRotation=currentlevelContent.getPieceInformation(indexDragged).correctRotation;
					}
					// The piece is added to the played pieces, faded in, selected, then removed
					// from the picker by its own index.
					currentlevelContent.addCurrentPlayedPiece(currentlevelContent.getPieceInformation(indexDragged));
					(GetComponent("EngineGUI") as EngineGUI).fadePiece();
					currentlevelContent.setSelectedPiece(currentlevelContent.getPieceInformation(indexDragged), indexDragged);
					piecesInPicker=removePiece(piecesInPicker, indexDragged);
				}
			
			// Drag state is cleared whether or not the drop was accepted.
			indexDragged=-1;
			levelController.setDraggingThumb(false);
		}else
			pickerPieceDraggingLapse=Time.time;
		//this code is used to draw a piece when an animation of a dragging-back action is running
		if(levelController && levelController.isDraggingPiece()){
			GUI.depth=0;
			UnityEngine.Texture2D dragTexture=(GetComponent("EngineGUI") as EngineGUI).getDraggingBackTexture();
			UnityEngine.Rect dragRect=(GetComponent("EngineGUI") as EngineGUI).getDraggingBackRect();
			GUI.DrawTexture(dragRect, pickerCustomSkin.GetStyle("Thumbnails").hover.background);
			GUI.DrawTexture(dragRect, dragTexture);
		}
	}
	
	/// <summary>
	/// Returns a new array without entries whose getIndex equals index; [a(3), b(7), c(9)] with
	/// index 7 gives [a, c]. A one-element array yields an empty array whatever the index.
	/// </summary>
	public PieceInformation[] removePiece(PieceInformation[] array, int index){
		if(array.Length==1)
			return new PieceInformation[0];
		PieceInformation[] newArray=new PieceInformation[array.Length-1];
		int tempIndex=0;
		for(int i=0; i<array.Length; i++)
			if(array[i].getIndex() != index){
				newArray[tempIndex]=array[i];
				tempIndex++;
			}
		return newArray;
	}
	
	//checks if any piece has been removed from the level
	public void checkMissingPieces(){
		PieceInformation[] pieces=currentlevelContent.getCurrentPlayedPieces();
		PieceInformation removedPiece=currentlevelContent.getRemovedPiece();
		int indexToInsert=-1;
		if(removedPiece!=null){
			UnityEngine.Vector2 mouseCoors=Input.mousePosition;
			// Mouse y converted to GUI coordinates and shifted up by half a thumbnail.
			float realMouseY=Screen.height-mouseCoors.y-thumbDim/2;
			for(int i=0; i<piecesInPicker.Length; i++){
				UnityEngine.Rect rect=(UnityEngine.Rect)rectArray[i];
				UnityEngine.Rect nextRect=(UnityEngine.Rect)rectArray[i+1];
				// This assumes every thumbnail sits in a uniform stack of rect.height plus a top
				// margin of 1.5% of the screen height, measured from the top of the picker, less the
				// current scroll offset.
				float thumbPos=pickerArea.y+rect.height*(i)+Screen.height*0.015f-pickerScrollPosition.y;
				float resultGap=realMouseY-thumbPos;
				// Picks the first slot whose top lies less than half a thumbnail above the
				// adjusted mouse y; slot 0 also takes any position above it.
				if(resultGap<thumbDim/2)
					if(resultGap>0 || i==0){
						indexToInsert=i;
						break;
					}
				if(i+1<piecesInPicker.Length){
					float nextThumbPos=pickerArea.y+nextRect.height*(i+1)+Screen.height*0.015f-pickerScrollPosition.y;
					// Otherwise the slot after i is chosen when the mouse lies between this
					// thumbnail and the next.
					if(realMouseY-thumbPos>thumbDim/2 && realMouseY-nextThumbPos < thumbDim/2){
						indexToInsert=i+1;
						break;
					}
				}
			}
			// The returned piece gets back its initial rotation.
			removedPiece.newRotation=removedPiece.initialRotation;
			PieceInformation[] tempArray=new PieceInformation[piecesInPicker.Length+1];
			bool added=false;
			// With no slot found, all existing pieces are copied and the removed piece is
			// appended; with 3 pieces and indexToInsert 1 the result is [p0, removed, p1, p2].
			int range=(indexToInsert<0)? tempArray.Length-1 : tempArray.Length;
			for(int j=0; j<range; j++)
				if(j==indexToInsert){
					added=true;
					tempArray[j]=removedPiece;
				}else if(!added)
					tempArray[j]=piecesInPicker[j];
				else
					tempArray[j]=piecesInPicker[j-1];
			if(indexToInsert<0)
				tempArray[tempArray.Length-1]=removedPiece;
			piecesInPicker=tempArray;
			// Clearing the removed pieces keeps it from being inserted again on the next Update.
			currentlevelContent.resetRemovedPieces();
		}
	}
	
	//loads the new level parameters
	public void loadLevelContent(){
		// A different level content object rebuilds rectArray with one zero rect per thumbnail,
		// clears the played pieces and refills the picker.
		if(currentlevelContent==null || currentlevelContent != ((CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).getLevelContent()){
			currentlevelContent=((CalcomaniaController)GameObject.Find("CalcomaniaController").GetComponent(typeof(CalcomaniaController))).getLevelContent();
			thumbs=currentlevelContent.getThumbnailsContent();
			rectArray=new UnityScript.Lang.Array(thumbs.Length);
			for(int i=0; i<thumbs.Length; i++)
				rectArray[i]=new UnityEngine.Rect(0,0,0,0);
			currentlevelContent.setCurrentPlayedPieces(new PieceInformation[0]);
			if(currentlevelContent)
				piecesInPicker=currentlevelContent.getPieces();
		}
		else if(currentlevelContent.reseted){
			paused=false;
			piecesInPicker=currentlevelContent.getPieces();
			currentlevelContent.reseted=false;
		}
	}
	
	public PieceInformation[] getPiecesInPicker(){
		return piecesInPicker;
	}
	
	//toggles the pause state of the picker
	public void togglePause(){
		paused=!paused;
	}
	
	public void displayPicker(bool flag){
		displayed=flag;
		// Showing the picker starts the fade-in used by OnGUI.
		if(flag)
			initialFadeStartTime=Time.time;
	}
	
	public void startAutoDrag(float startTime, UnityEngine.Vector2 coordinates, int index){
		int indexUsed=index;
		jokerResolve=false;
		// -1 asks for a random piece, placed with its correct rotation.
		if(index==-1){
			// The index comes from (Length-0.01)*Random.value truncated, so every entry is as
			// likely. With a single piece this is always 0.
			indexUsed=(int)((piecesInPicker.Length-0.01F)*UnityEngine.Random.value);
			jokerResolve=true;
		}
		autoDragStartTime=startTime;
		autoDragTargetCoordinates=coordinates;
		indexDragged=piecesInPicker[indexUsed].getIndex();
		localIndex=indexUsed;
		levelController.setDraggingThumb(true);
	}
	
	/// <summary>
	/// Only starts the shrink animation; drawPickerArea removes the entry after shrinkingDuration.
	/// </summary>
	public void removePieceFromPicker(int idx){
		autoScrollIdx=idx;
		shrinkingStartTime=Time.time;
	}
}
