/*
 * Drives the game the way a player would, through the Game harness: find a drawn item by its style
 * or texture, click its centre, wait for the transition, then check texts, player data or engine
 * state. Each test builds a fresh Game with its own save folder. Disposing it at the end of the
 * using block deletes that folder and asserts that the engine loop logged no errors. The tests run
 * one at a time because they all share EngineLoop's static state. A find made before a transition
 * ends can return null, and click then fails its NotNull check.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each part of the game, played as a player plays it.
/// </summary>
public class MenuTests
{
	[Fact]
	public void mainMenuShowsItsButtonsAndToggles(){
		using(Game game=new Game()){
			game.wait(1);
			// Buttons with empty text are dropped, so only the labelled menu buttons are compared,
			// in draw order; French is what shows before a language is chosen.
			Assert.Equal(new[]{ "Jouer", "Galerie", "Aide", "Quitter" }, game.texts("Button").Where(text => text!="").ToArray());
			// Each toggle has one style per state: clicking soundOffToggle mutes the Main Camera's
			// AudioSource, and soundOnToggle is drawn from then on.
			game.click(game.find("soundOffToggle"));
			Assert.True(Game.get<AudioSource>().mute);
			Assert.NotNull(game.find("soundOnToggle"));
			game.click(game.find("fullScreenOff"));
			Assert.True(Screen.fullScreen);
			// The flags take a second to appear; the English one is found by style and texture
			// together.
			game.click(game.find("chooseLanguageButton"), 1);
			Assert.NotNull(game.find("flagButton", "flag_en"));
		}
	}
	
	[Fact]
	public void playOpensTheHelpOnceThenTheWorldPicker(){
		using(Game game=new Game()){
			game.wait(1);
			game.click(game.find("continueButton"), 2);
			Assert.Contains("Choisissez une pièce dans la réserve à droite : elle se pose sur le plateau.", game.texts());
			game.click(game.find("backButton"), 3.5f);
			Assert.True(game.playerData.isTutorialDone());
			Assert.Contains("Le jardin", game.texts());
			// Back at the menu, a second Play skips the help and goes straight to the picker.
			game.click(game.find("backButton"), 2);
			game.click(game.find("continueButton"), 2.5f);
			Assert.Contains("Le jardin", game.texts());
		}
	}
	
	[Fact]
	public void helpSlidesGoBackAndForthAndBackToWhereTheyWereOpened(){
		using(Game game=new Game()){
			game.wait(1);
			game.click(game.find("helpButton"), 2);
			// The picker's arrow styles, worldNext and worldPrev, also turn the help slides; 2.5
			// seconds lets each slide finish moving before its text is read.
			game.click(game.find("worldNext"), 2.5f);
			Assert.Contains("Cliquez sur une pièce du plateau puis sur le bouton de rotation pour la tourner.", game.texts());
			game.click(game.find("worldPrev"), 2.5f);
			Assert.Contains("Choisissez une pièce dans la réserve à droite : elle se pose sur le plateau.", game.texts());
			game.click(game.find("backButton"), 2.5f);
			Assert.Contains("Aide", game.texts("Button"));
			
			// playLevel marks the tutorial done itself, so this reaches the level without the help
			// slides.
			game.playLevel(1);
			game.click(game.find("pauseButton"), 1.5f);
			game.click(game.find("helpButton"), 1.5f);
			Assert.Contains("Choisissez une pièce dans la réserve à droite : elle se pose sur le plateau.", game.texts());
			game.click(game.find("backButton"), 0.5f);
			Assert.True(Game.get<EngineGUI>().enabled);
			Assert.NotNull(game.find("retryButton"));
		}
	}
	
	[Fact]
	public void chosenLanguageChangesTheTextsAndStaysAfterARestart(){
		// start() rebuilds the scene on the same save folder, so English surviving it shows the
		// choice comes back from saved data; world names follow it too.
		using(Game game=new Game()){
			game.wait(1);
			game.click(game.find("chooseLanguageButton"), 1);
			game.click(game.find("flagButton", "flag_en"), 1);
			Assert.Equal(new[]{ "Play", "Gallery", "Help", "Exit" }, game.texts("Button").Where(text => text!="").ToArray());
			game.start();
			game.wait(1);
			Assert.Contains("Play", game.texts("Button"));
			game.openWorldPicker();
			Assert.Contains("The garden", game.texts());
		}
	}
	
	[Fact]
	public void exitQuits(){
		using(Game game=new Game()){
			game.wait(1);
			game.click(game.find("quitButton"));
			Assert.True(EngineLoop.quitRequested);
		}
	}
}

public class PlayTests
{
	[Fact]
	public void worldPickerSlidesOpensAnOpenWorldAndGoesBack(){
		using(Game game=new Game()){
			game.openWorldPicker();
			Assert.Equal(new[]{ "Le jardin", "Fleurs et feuillages", "Levels : 0 / 7" }, game.texts());
			game.click(game.find("worldNext"), 1.5f);
			Assert.Equal(new[]{ "La mer", "Vagues et rivages", "Levels : 0 / 6" }, game.texts());
			// The second world is locked: it draws forbiddenTexture, and the centre click that
			// playLevel uses to open a world draws no level buttons here.
			Assert.NotNull(game.findTexture("forbiddenTexture"));
			game.click(512, 300);
			game.wait(1.5f);
			Assert.Null(game.find("levelStyle"));
			game.click(game.find("worldPrev"), 1.5f);
			game.click(512, 300);
			game.wait(1.5f);
			// On the open first world the same click draws seven level buttons, matching 0 / 7;
			// two backs return to the main menu.
			Assert.Equal(7, EngineLoop.screen.Count(item => item.style=="levelStyle"));
			game.click(game.find("backButton"), 1.5f);
			game.click(game.find("backButton"), 1.5f);
			Assert.Contains("Jouer", game.texts("Button"));
		}
	}
	
	[Fact]
	public void levelPickerShowsLockedLevelsAndStartsAnOpenOne(){
		using(Game game=new Game()){
			game.openWorldPicker();
			game.click(512, 300);
			game.wait(1.5f);
			Assert.Equal("Button 1 umbrella", string.Join(",", EngineLoop.screen.Where(item => item.kind=="Button" && item.style=="levelStyle").Select(item => item.kind+" "+item.text+" "+item.texture)));
			Assert.Equal(6, EngineLoop.screen.Count(item => item.kind=="Box" && item.texture=="lockedUmbrella"));
			Assert.Equal(21, EngineLoop.screen.Count(item => item.texture=="emptyStarTexture"));
			Assert.Contains("Terminez les premiers niveaux de chaque monde pour ouvrir cette ligne", game.texts());
			game.click(game.find("levelStyle", "umbrella"), 2);
			Assert.Equal("GARDEN 1", game.level.information.title);
			Assert.Contains("GARDEN 1", game.texts());
		}
	}
	
	[Fact]
	public void playingALevelPutsTurnsAndSendsBackPiecesUntilThePictureIsWhole(){
		using(Game game=new Game()){
			game.playLevel(1);
			Assert.Equal("music_GARDEN", Game.get<AudioSource>().clip.name);
			Assert.NotNull(game.findTexture("arrowForPicker"));
			PieceInformation first=game.level.getPieceInformation(0), second=game.level.getPieceInformation(1);
			// Sending a piece to the board also selects it, so the rotate button can act on it
			// with no click on the board.
			game.sendToBoard(0);
			Assert.Equal(new[]{ first }, game.level.getCurrentPlayedPieces());
			Assert.Same(first, game.level.getSelectedPiece());
			// A drag from the thumbnail's right side to the board drops the piece there.
			EngineLoop.DrawnItem thumbnail=game.findTexture("GARDEN_1_thumb_1");
			// The press lands at 80% of the thumbnail's width and 20 pixels below its top, and the
			// drag then carries it to (400, 300).
			EngineLoop.press(thumbnail.rect.x+thumbnail.rect.width*0.8f, thumbnail.rect.y+20);
			EngineLoop.step();
			EngineLoop.move(400, 300);
			game.wait(0.3f);
			EngineLoop.DrawnItem dragged=game.findTexture("GARDEN_1_thumb_1");
			// While dragged, the thumbnail keeps its width w and is centred on the pointer, so its
			// x is 400 − w/2, checked to one decimal place.
			Assert.Equal(thumbnail.rect.width, dragged.rect.width, 1);
			Assert.Equal(400-thumbnail.rect.width/2, dragged.rect.x, 1);
			EngineLoop.release();
			game.wait(0.5f);
			Assert.Equal(new[]{ first, second }, game.level.getCurrentPlayedPieces());
			game.clickPiece(first);
			Assert.Same(first, game.level.getSelectedPiece());
			float rotation=first.newRotation;
			// One click adds 90 degrees to newRotation; after 1.1 seconds the drawn angle,
			// currentRotation, has caught up with it.
			game.click(game.find("RotateButton"), 1.1f);
			Assert.Equal(rotation+90, first.newRotation);
			Assert.Equal(first.newRotation, first.currentRotation);
			// A double click sends the piece back to the picker, at its first angle.
			game.clickPiece(first);
			game.clickPiece(first);
			game.wait(0.5f);
			Assert.Equal(new[]{ second }, game.level.getCurrentPlayedPieces());
			Assert.Equal(first.initialRotation, first.newRotation);
			Assert.NotNull(game.findTexture("GARDEN_1_thumb_0"));
			// clickPiece selects second so that turnRight turns it: if correctRotation were 360
			// and newRotation 90, turnRight would click at 90, 180 and 270 and stop at 360, where
			// the remainder is 0.
			game.clickPiece(second);
			game.turnRight(second);
			game.sendToBoard(0);
			game.turnRight(first);
			game.sendToBoard(2);
			game.turnRight(game.level.getPieceInformation(2));
			game.sendToBoard(3);
			// The level stays uncleared until the fourth piece is turned to its correct angle.
			Assert.False(game.level.isLevelCleared());
			game.turnRight(game.level.getPieceInformation(3));
			Assert.True(game.level.isLevelCleared());
			game.wait(1.5f);
			// Half-way through its fade, 1.5 seconds after the clear, the final picture has an
			// alpha strictly between 0 and 1.
			Assert.InRange(game.findTexture("GARDEN_1_final").alpha, 0.01f, 0.99f);
		}
	}
}

public class ScoreTests
{
	[Fact]
	public void jokersAreUsedOneAtATimeUntilNoneIsLeft(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.sendToBoard(0);
			int jokers=game.playerData.getJokers();
			// The loop runs once more than the number of jokers held, so the last click has no
			// joker to spend.
			for(int used=1; used<=jokers+1; used++){
				// Board size, picker size and fault signals are read before each click, so the
				// joker's effect can be told from what changed.
				int onBoard=game.level.getCurrentPlayedPieces().Length, inPicker=Game.get<PickerArea>().getPiecesInPicker().Length;
				int signals=game.level.getCurrentPlayedPieces().Count(piece => piece.isFaultSignaled());
				game.click(game.find("jokersButton"), 0.3f);
				// The reveal is checked 0.3 seconds in, before the picture fades out; the other
				// effects are read after another 1.3 seconds.
				bool revealed=game.findTexture("GARDEN_1_final")!=null;
				game.wait(1.3f);
				Assert.Equal(System.Math.Max(0, jokers-used), game.playerData.getJokers());
				// A resolve adds one board piece and leaves the selected piece at 360; a removal
				// shrinks the picker without that.
				bool resolved=game.level.getCurrentPlayedPieces().Length==onBoard+1 && game.level.getSelectedPiece().newRotation==360;
				bool removed=Game.get<PickerArea>().getPiecesInPicker().Length==inPicker-1 && !resolved;
				bool signaled=game.level.getCurrentPlayedPieces().Count(piece => piece.isFaultSignaled())>signals;
				// At least one of the four effects must show exactly when a joker was left; with
				// none left, none may show.
				Assert.Equal(used<=jokers, revealed || resolved || removed || signaled);
				Assert.Contains("X "+game.playerData.getJokers(), game.texts());
			}
		}
	}
	
	[Fact]
	public void scoreScreenShowsThePictureAndStarsThenMovesOn(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.solve();
			Assert.NotNull(game.findTexture("GARDEN_1_final"));
			Assert.Contains("GARDEN 1", game.texts());
			// A clear with no joker, made by solve, earns all three stars.
			Assert.Equal(3, EngineLoop.screen.Count(item => item.texture=="starTexture"));
			game.click(game.find("nextLevelButton"), 2.5f);
			Assert.Contains("GARDEN 2", game.texts());
			game.solve();
			game.click(game.find("retryButton"), 2.5f);
			Assert.Equal("GARDEN 2", game.level.information.title);
			Assert.Equal(3, Game.get<PickerArea>().getPiecesInPicker().Length);
			game.solve();
			game.click(game.find("worldChooseButton"), 2.5f);
			// GARDEN 2 was cleared twice but counts once, so 2 of 7 levels are done.
			Assert.Contains("Levels : 2 / 7", game.texts());
			game.click(512, 300);
			game.wait(2);
			game.click(game.find("levelStyle", "umbrella"), 2);
			game.solve();
			game.click(game.find("mainScreenButton"), 2);
			Assert.Contains("Jouer", game.texts("Button"));
		}
	}
}

public class PanelTests
{
	[Fact]
	public void pausePanelPausesAndOffersItsButtons(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.sendToBoard(0);
			game.click(game.find("pauseButton"), 1.2f);
			Assert.NotNull(game.findTexture("pauseOverlayTexture"));
			// Piece 1 is still in the picker, since only piece 0 was sent, yet its thumbnail is
			// not drawn while paused.
			Assert.Null(game.findTexture("GARDEN_1_thumb_1"));
			game.click(game.find("fullScreenOn"), 0.5f);
			Assert.True(Screen.fullScreen);
			game.click(game.find("soundOnButton"), 0.5f);
			Assert.True(Game.get<AudioSource>().mute);
			game.click(game.find("soundOffButton"), 0.5f);
			Assert.False(Game.get<AudioSource>().mute);
			game.click(game.find("retryButton"), 1.2f);
			Assert.Empty(game.level.getCurrentPlayedPieces());
			Assert.Null(game.findTexture("pauseOverlayTexture"));
			Assert.NotNull(game.findTexture("GARDEN_1_thumb_0"));
			game.click(game.find("pauseButton"), 1.2f);
			game.click(400, 300);
			game.wait(1.2f);
			Assert.Null(game.findTexture("pauseOverlayTexture"));
			Assert.NotNull(game.findTexture("GARDEN_1_thumb_1"));
			game.click(game.find("pauseButton"), 1.2f);
			game.click(game.find("levelSelectionButton"), 2);
			Assert.Contains("Le jardin", game.texts());
		}
	}
	
	[Fact]
	public void galleryShowsFinishedPicturesAndSavesThem(){
		using(Game game=new Game()){
			game.wait(1);
			game.click(game.find("galleryButton"), 2);
			Assert.Contains("Aucune image : terminez un niveau pour la voir ici.", game.texts());
			game.click(game.find("backButton"), 2);
			game.playLevel(1);
			game.solve();
			game.click(game.find("nextLevelButton"), 2.5f);
			game.solve();
			game.click(game.find("mainScreenButton"), 2);
			game.click(game.find("galleryButton"), 2);
			Assert.Contains("Fleurs et feuillages", game.texts());
			Assert.Contains("GARDEN 1", game.texts());
			game.click(game.find("worldNext"), 2.5f);
			Assert.Contains("GARDEN 2", game.texts());
			game.click(game.findTexture("GARDEN_2_final"), 1.5f);
			Assert.True(game.findTexture("GARDEN_2_final").rect.width>700);
			game.click(game.find("recButton"), 1);
			Assert.True(File.Exists(Path.Combine(game.saveDir, "GARDEN_2.png")));
			Assert.Null(game.find("recButton"));
		}
	}
}

public class SaveTests
{
	[Fact]
	public void progressIsKeptAcrossARestart(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.click(game.find("jokersButton"), 2);
			game.solve();
			int jokers=game.playerData.getJokers(), score=game.playerData.getScoreLevel(0, 0), stars=game.playerData.getCurrentLevelAchievements();
			game.start();
			Assert.True(game.playerData.isTutorialDone());
			Assert.Equal(jokers, game.playerData.getJokers());
			Assert.Equal(score, game.playerData.getScoreLevel(0, 0));
			Assert.Equal(stars, game.playerData.getWorldProgression(0).levelScores[0].score.achievements);
			game.wait(1);
			game.click(game.find("continueButton"), 2.5f);
			game.click(512, 300);
			game.wait(1.5f);
			// The level picker draws as many full stars as were earned.
			Assert.Equal(stars, EngineLoop.screen.Count(item => item.texture=="fullStarTexture"));
			Assert.NotNull(game.find("levelStyle", "umbrella"));
		}
	}
	
	[Fact]
	public void eraseSaveClearsJokersWorldsAndLevels(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.solve();
			Game.get<MainMenu>().eraseSave();
			string prefs=File.ReadAllText(Path.Combine(game.saveDir, "prefs.txt"));
			Assert.DoesNotContain("JokerCount", prefs);
			Assert.DoesNotContain("World-", prefs);
		}
	}
	
	[Fact]
	public void customCursorFollowsTheMouse(){
		using(Game game=new Game()){
			Game.get<CursorManager>().showCustomCursor(true);
			EngineLoop.move(300, 200);
			EngineLoop.step();
			Assert.Equal(new Rect(300, 200, 32, 32), game.findTexture("cursorImage").rect);
			Assert.False(Screen.showCursor);
			Game.get<CursorManager>().showCustomCursor(false);
			EngineLoop.step();
			Assert.Null(game.findTexture("cursorImage"));
			Assert.True(Screen.showCursor);
		}
	}
}
