using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job of the game, as a player does it.
/// </summary>
public class JobTests
{
	[Fact]
	public void mainMenuShowsItsButtonsAndToggles(){
		using(Game game=new Game()){
			game.wait(1);
			Assert.Equal(new[]{ "Jouer", "Galerie", "Aide", "Quitter" }, game.texts("Button").Where(text => text!="").ToArray());
			game.click(game.find("soundOffToggle"));
			Assert.True(Game.get<AudioSource>().mute);
			Assert.NotNull(game.find("soundOnToggle"));
			game.click(game.find("fullScreenOff"));
			Assert.True(Screen.fullScreen);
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
			game.click(game.find("worldNext"), 2.5f);
			Assert.Contains("Cliquez sur une pièce du plateau puis sur le bouton de rotation pour la tourner.", game.texts());
			game.click(game.find("worldPrev"), 2.5f);
			Assert.Contains("Choisissez une pièce dans la réserve à droite : elle se pose sur le plateau.", game.texts());
			game.click(game.find("backButton"), 2.5f);
			Assert.Contains("Aide", game.texts("Button"));
			
			game.playLevel(1);
			game.click(game.find("OptionsButton"), 1.5f);
			game.click(game.find("helpButton"), 1.5f);
			Assert.Contains("Choisissez une pièce dans la réserve à droite : elle se pose sur le plateau.", game.texts());
			game.click(game.find("backButton"), 0.5f);
			Assert.True(Game.get<EngineGUI>().enabled);
			Assert.NotNull(game.find("retryButton"));
		}
	}
	
	[Fact]
	public void chosenLanguageChangesTheTextsAndStaysAfterARestart(){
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

public class PlayJobTests
{
	[Fact]
	public void worldPickerSlidesOpensAnOpenWorldAndGoesBack(){
		using(Game game=new Game()){
			game.openWorldPicker();
			Assert.Equal(new[]{ "Le jardin", "Fleurs et feuillages", "Levels : 0 / 7" }, game.texts());
			game.click(game.find("worldNext"), 1.5f);
			Assert.Equal(new[]{ "La mer", "Vagues et rivages", "Levels : 0 / 6" }, game.texts());
			Assert.NotNull(game.findTexture("forbiddenTexture"));
			game.click(512, 300);
			game.wait(1.5f);
			Assert.Null(game.find("levelStyle"));
			game.click(game.find("worldPrev"), 1.5f);
			game.click(512, 300);
			game.wait(1.5f);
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
			game.sendToBoard(0);
			Assert.Equal(new[]{ first }, game.level.getCurrentPlayedPieces());
			Assert.Same(first, game.level.getSelectedPiece());
			// A drag from the thumbnail's right side to the board drops the piece there.
			EngineLoop.DrawnItem thumbnail=game.findTexture("GARDEN_1_thumb_1");
			EngineLoop.press(thumbnail.rect.x+thumbnail.rect.width*0.8f, thumbnail.rect.y+20);
			EngineLoop.step();
			EngineLoop.move(400, 300);
			game.wait(0.3f);
			Assert.NotNull(game.findTexture("GARDEN_1_thumb_1"));
			EngineLoop.release();
			game.wait(0.5f);
			Assert.Equal(new[]{ first, second }, game.level.getCurrentPlayedPieces());
			game.clickPiece(first);
			Assert.Same(first, game.level.getSelectedPiece());
			float rotation=first.newRotation;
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
			game.clickPiece(second);
			game.turnRight(second);
			game.sendToBoard(0);
			Assert.False(game.level.isLevelCleared());
			game.turnRight(first);
			Assert.True(game.level.isLevelCleared());
		}
	}
}
