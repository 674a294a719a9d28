using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

/// <summary>
/// The example's scene on the stand-in's frame loop, with its own save folder, driven as a player
/// drives it: clicking what the screen record shows.
/// </summary>
public class Game : IDisposable
{
	public string saveDir=Path.Combine(Path.GetTempPath(), "puzzle-test-"+Guid.NewGuid().ToString("N"));
	
	public Game(){
		Environment.SetEnvironmentVariable("PUZZLE_SAVE_DIR", saveDir);
		start();
	}
	
	// Builds the scene anew on the same save folder, as a restart of the program.
	public void start(){
		EngineLoop.reset();
		UnityEngine.Random.InitState(1);
		Scene.build();
		EngineLoop.step();
	}
	
	public void Dispose(){
		Directory.Delete(saveDir, true);
		Assert.Empty(EngineLoop.errors);
	}
	
	public static T get<T>(string name="Main Camera") where T : Component{
		return GameObject.Find(name).GetComponent<T>();
	}
	
	public PlayerData playerData { get { return PlayerData.GetInstance(); } }
	public LevelContent level { get { return get<CalcomaniaController>("CalcomaniaController").getLevelContent(); } }
	
	public EngineLoop.DrawnItem find(string style, string texture=null){
		return EngineLoop.screen.FirstOrDefault(item => item.style==style && (texture==null || item.texture==texture) && item.alpha>0);
	}
	
	public EngineLoop.DrawnItem findTexture(string texture){
		return EngineLoop.screen.LastOrDefault(item => item.kind=="DrawTexture" && item.texture==texture && item.alpha>0);
	}
	
	public string[] texts(string kind="Label"){
		return EngineLoop.screen.Where(item => item.kind==kind && item.alpha>0).Select(item => item.text).ToArray();
	}
	
	public void click(float x, float y){
		EngineLoop.press(x, y);
		EngineLoop.step();
		EngineLoop.release();
		EngineLoop.step();
	}
	
	// Clicks the centre of what the screen shows, then waits.
	public void click(EngineLoop.DrawnItem item, float seconds=0){
		Assert.NotNull(item);
		click(item.rect.x+item.rect.width/2, item.rect.y+item.rect.height/2);
		wait(seconds);
	}
	
	public void wait(float seconds){
		EngineLoop.wait(seconds);
	}
	
	// From the menu to the world picker, the help slides seen before.
	public void openWorldPicker(){
		playerData.setTutorialDone(true);
		wait(1);
		click(find("continueButton"), 2.5f);
	}
	
	// From the menu to a level of the world picker's current world.
	public void playLevel(int number){
		openWorldPicker();
		click(512, 300);
		wait(1.5f);
		click(EngineLoop.screen.First(item => item.kind=="Button" && item.style=="levelStyle" && item.text==""+number), 2);
	}
	
	// Sends a picker piece to the board with a click on its thumbnail.
	public void sendToBoard(int piece){
		click(findTexture(level.information.title.Replace(" ", "_")+"_thumb_"+piece), 1);
	}
	
	// The rotate button turns the selected piece until it stands at its correct angle.
	public void turnRight(PieceInformation piece){
		for(int turns=0; turns<4 && piece.newRotation%piece.correctRotation>0; turns++)
			click(find("RotateButton"), 1.1f);
	}
	
	// A point of the board where that piece is opaque, turned as it is drawn.
	public Vector2 piecePoint(PieceInformation piece){
		EngineLoop.DrawnItem board=findTexture("backgroundTexture");
		float angle=-piece.currentRotation*Mathf.Deg2Rad;
		float x=(piece.index%2==1)? 16 : -16;
		float y=(piece.index>=2)? -16 : 16;
		float turnedX=x*Mathf.Cos(angle)-y*Mathf.Sin(angle);
		float turnedY=x*Mathf.Sin(angle)+y*Mathf.Cos(angle);
		return new Vector2(board.rect.x+(turnedX+32)*board.rect.width/64, board.rect.y+(32-turnedY)*board.rect.height/64);
	}
	
	public void clickPiece(PieceInformation piece){
		Vector2 point=piecePoint(piece);
		click(point.x, point.y);
		EngineLoop.step();
	}
	
	// Every piece of the level that a joker did not take away to the board at its correct angle.
	public void solve(){
		foreach(PieceInformation piece in level.getPieces()){
			if(get<PickerArea>().getPiecesInPicker().Contains(piece))
				sendToBoard(piece.index);
			else if(level.getCurrentPlayedPieces().Contains(piece))
				clickPiece(piece);
			else
				continue;
			turnRight(piece);
		}
		wait(9);
	}
}
