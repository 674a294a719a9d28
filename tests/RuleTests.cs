/*
 * Checks the rules of play mostly by calling the game's classes directly: progression and jokers
 * in PlayerData, score parts in ScoringController, the board in LevelContent, level order in
 * CalcomaniaController, joker effects in EngineGUI and text lookup in LocalizationManager. Each
 * test still runs in a fresh Game for its scene and save folder, and some play through it to see
 * what the screen shows. finish records a level as cleared without playing it, so progression can
 * be set up directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that play rests on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// setLevelScore is given only the score, so the world and level are made current first; each
	/// star is worth 100 points, so 2 stars record 200.
	/// </summary>
	static void finish(PlayerData playerData, int world, int level, int stars){
		playerData.setCurrentWorld(world);
		playerData.setCurrentLevel(level);
		LevelScore score=new LevelScore();
		score.achievedLevelScore=100*stars;
		score.achievements=stars;
		playerData.setLevelScore(score);
	}
	
	[Fact]
	public void worldsAndDifficultyStepsOpenInTurnAndStayOpen(){
		using(Game game=new Game()){
			PlayerData playerData=game.playerData;
			Assert.True(playerData.getWorldProgression(0).hasAccess());
			Assert.False(playerData.getWorldProgression(1).hasAccess());
			for(int level=0; level<5; level++)
				finish(playerData, 0, level, 1);
			Assert.False(playerData.getWorldProgression(1).hasAccess());
			finish(playerData, 0, 5, 1);
			Assert.True(playerData.getWorldProgression(1).hasAccess());
			// Level index 6 of world 0 also needs the first difficulty step, which takes six
			// levels of world 1 as well; 6 + 6 gives the 12 achieved levels, and access survives a
			// restart.
			Assert.False(playerData.hasAccessToDifficultLevel(0, 6));
			for(int level=0; level<6; level++)
				finish(playerData, 1, level, 1);
			Assert.True(playerData.hasFinishedDifficultyStep(0));
			Assert.True(playerData.hasAccessToDifficultLevel(0, 6));
			Assert.False(playerData.hasAccessToDifficulty(2));
			Assert.Equal(12, playerData.getAchievedLevels().length);
			game.start();
			Assert.True(game.playerData.getWorldProgression(1).hasAccess());
			Assert.True(game.playerData.hasAccessToDifficulty(1));
		}
	}
	
	[Fact]
	public void onlyStarsAboveTheBestBecomeJokersAndTheBestScoreStays(){
		using(Game game=new Game()){
			PlayerData playerData=game.playerData;
			finish(playerData, 0, 0, 2);
			Assert.Equal(2, playerData.getLastWonJokers());
			finish(playerData, 0, 0, 3);
			Assert.Equal(1, playerData.getLastWonJokers());
			finish(playerData, 0, 0, 1);
			Assert.Equal(0, playerData.getLastWonJokers());
			Assert.Equal(300, playerData.getScoreLevel(0, 0));
			Assert.Equal(6, playerData.getJokers());
			// Six takes succeed; after that takeJoker gives NoJoker and the count stays at 0.
			for(int i=0; i<6; i++)
				Assert.NotEqual(Joker.NoJoker, playerData.takeJoker());
			Assert.Equal(Joker.NoJoker, playerData.takeJoker());
			Assert.Equal(0, playerData.getJokers());
		}
	}
	
	[Fact]
	public void aQuickClearWithoutJokerGetsMoreStarsThanASlowOneWithAJoker(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.solve();
			Assert.Equal(3, EngineLoop.screen.Count(item => item.texture=="starTexture"));
			game.click(game.find("retryButton"), 2.5f);
			game.click(game.find("jokersButton"), 2);
			game.wait(120);
			foreach(PieceInformation piece in game.level.getCurrentPlayedPieces())
				for(int turns=0; turns<4; turns++)
					game.click(game.find("RotateButton"), 1.1f);
			game.solve();
			Assert.Equal(1, EngineLoop.screen.Count(item => item.texture=="starTexture"));
			Assert.Equal(0, game.playerData.getCurrentLevelScore().achievedTimePoints);
			Assert.Equal(0, game.playerData.getCurrentLevelScore().achievedJokerPoints);
			Assert.Equal(3, game.playerData.getWorldProgression(0).levelScores[0].score.achievements);
		}
	}
	
	[Fact]
	public void onlyClicksThatChangeTheSelectionCostPoints(){
		using(Game game=new Game()){
			// Runs the scorer by hand on world 0's first level: reset, three click reports, then a
			// time 10 seconds on.
			ScoringController scoring=Game.get<ScoringController>();
			LevelContent level=Game.get<WorldsCalcomania>("Worlds").worldsAssets[0].levels[0];
			scoring.setCurrentLevel(level);
			scoring.resetScore();
			scoring.updateNbClics(0, true);
			scoring.updateNbClics(0, false);
			scoring.updateNbClics(1, true);
			scoring.updateTime(Time.time+10);
			scoring.computeScore();
			LevelScore score=game.playerData.getCurrentLevelScore();
			// The level score is the sum of the parts: 400 + 400 + 100 + 240 + 350 = 1490.
			Assert.Equal(new[]{ 400, 400, 100, 240, 350 }, new[]{ score.baseScore, score.achievedJokerPoints, score.achievedManipPoints, score.achievedRotPoints, score.achievedTimePoints });
			Assert.Equal(1490, score.achievedLevelScore);
		}
	}
	
	[Fact]
	public void theBoardTakesSelectsRemovesAndResetsPieces(){
		using(Game game=new Game()){
			LevelContent level=Game.get<WorldsCalcomania>("Worlds").worldsAssets[0].levels[0];
			PieceInformation first=level.getPieceInformation(0), second=level.getPieceInformation(1);
			level.addCurrentPlayedPiece(first);
			level.addCurrentPlayedPiece(second);
			Assert.Equal(1, level.lastPlayedPiece);
			Assert.True(level.setSelectedPiece(first, 0));
			Assert.False(level.setSelectedPiece(first, 0));
			// newRotation is set to 0 so that reset must restore initialRotation, which the last
			// check confirms.
			first.newRotation=0;
			level.removeSelectedPiece();
			Assert.Equal(new[]{ second }, level.getCurrentPlayedPieces());
			Assert.Same(first, level.getRemovedPiece());
			Assert.Null(level.getSelectedPiece());
			Assert.Equal(-1, level.getCurrentIndexDragged());
			// reset also undoes the cleared state and sets reseted.
			level.setLevelCleared();
			level.reset();
			Assert.Empty(level.getCurrentPlayedPieces());
			Assert.Null(level.getRemovedPiece());
			Assert.False(level.isLevelCleared());
			Assert.True(level.reseted);
			Assert.Equal(first.initialRotation, first.newRotation);
		}
	}
	
	[Fact]
	public void jokersResolveRevealAndSignalPieces(){
		using(Game game=new Game()){
			game.playLevel(1);
			EngineGUI engine=Game.get<EngineGUI>();
			// Resolve puts exactly one piece on the board, at its correct angle.
			engine.jokerResolvePiece();
			game.wait(1);
			PieceInformation resolved=game.level.getCurrentPlayedPieces().Single();
			Assert.Equal(resolved.correctRotation, resolved.newRotation);
			// Reveal fades the final picture in and out: its alpha at 1.3 seconds is below its
			// alpha at 0.5, and by 1.7 seconds it is gone.
			engine.jokerRevealArea();
			game.wait(0.5f);
			float fadingIn=game.findTexture("GARDEN_1_final").alpha;
			game.wait(0.8f);
			Assert.True(game.findTexture("GARDEN_1_final").alpha<fadingIn);
			game.wait(0.4f);
			Assert.Null(game.findTexture("GARDEN_1_final"));
			PieceInformation wrong=game.level.getPieces().First(piece => piece!=resolved);
			// The other piece is sent, which selects it; clicking the resolved piece moves the
			// selection away, and signal then marks the other piece and selects it again.
			game.sendToBoard(wrong.index);
			game.clickPiece(resolved);
			engine.jokerSignalPiece();
			Assert.True(wrong.isFaultSignaled());
			Assert.Same(wrong, game.level.getSelectedPiece());
		}
	}
	
	[Fact]
	public void aLevelClearsWithoutThePieceThatAJokerRemoved(){
		using(Game game=new Game()){
			game.playLevel(1);
			// After the remove joker three pieces are left in the picker, and the level clears
			// with just those three on the board.
			Game.get<EngineGUI>().jokerRemovePiece();
			game.wait(1);
			Assert.Equal(3, Game.get<PickerArea>().getPiecesInPicker().Length);
			// The thumbnails left stand in the picker's column, top down in its order, on the screen.
			float top=0;
			foreach(PieceInformation piece in Game.get<PickerArea>().getPiecesInPicker()){
				EngineLoop.DrawnItem thumb=game.findTexture("GARDEN_1_thumb_"+piece.index);
				// Each thumbnail's left edge is at 865 ± 0.5; each one starts at or below the
				// previous one's bottom and ends within the 768-pixel height.
				Assert.InRange(thumb.rect.x, 864.5f, 865.5f);
				Assert.InRange(thumb.rect.y, top, 768-thumb.rect.height);
				top=thumb.rect.yMax;
			}
			game.solve();
			Assert.Equal(3, game.level.getCurrentPlayedPieces().Length);
			Assert.NotNull(game.find("nextLevelButton"));
		}
	}
	
	[Fact]
	public void aPieceDraggedOffTheBoardGoesBackIntoThePickerWhereItIsDropped(){
		using(Game game=new Game()){
			game.playLevel(1);
			game.sendToBoard(2);
			EngineLoop.DrawnItem top=game.findTexture("GARDEN_1_thumb_0");
			Vector2 point=game.piecePoint(game.level.getPieceInformation(2));
			EngineLoop.press(point.x, point.y);
			game.wait(1.1f);
			EngineLoop.move(point.x+40, point.y);
			game.wait(0.2f);
			EngineLoop.move(top.rect.x+20, top.rect.y+10);
			game.wait(0.2f);
			EngineLoop.release();
			game.wait(0.5f);
			Assert.Empty(game.level.getCurrentPlayedPieces());
			Assert.Equal(new[]{ 2, 0, 1, 3 }, Game.get<PickerArea>().getPiecesInPicker().Select(piece => piece.index));
		}
	}
	
	[Fact]
	public void theNextLevelButtonGoesOnInTheWorldToTheNextWorldOrToThePicker(){
		using(Game game=new Game()){
			PlayerData playerData=game.playerData;
			CalcomaniaController controller=Game.get<CalcomaniaController>("CalcomaniaController");
			// With six levels of world 0 recorded, moving on from level 4 loads level 5, titled
			// GARDEN 6.
			for(int level=0; level<6; level++)
				finish(playerData, 0, level, 1);
			playerData.setCurrentLevel(4);
			controller.gatherData();
			controller.moveToNextLevel();
			Assert.Equal(5, playerData.getCurrentLevel());
			Assert.Equal("GARDEN 6", controller.getLevelContent().information.title);
			// The first step is not finished in every world: on to the next world's picker.
			controller.moveToNextLevel();
			Assert.Equal(1, playerData.getCurrentWorld());
			game.wait(1.5f);
			Assert.Contains("La mer", game.texts());
			// Once world 1's first six levels are also recorded, moving on from its level 5 leaves
			// world 1 and level 5 current.
			for(int level=0; level<6; level++)
				finish(playerData, 1, level, 1);
			controller.gatherData();
			controller.moveToNextLevel();
			Assert.Equal(1, playerData.getCurrentWorld());
			Assert.Equal(5, playerData.getCurrentLevel());
		}
	}
	
	[Fact]
	public void aTextThatTheLanguageLacksIsItsKey(){
		using(Game game=new Game()){
			LocalizationManager localizationManager=Game.get<LocalizationManager>("LocalizationManager");
			Assert.Equal("Jouer", localizationManager.GetText("MENU_PLAY"));
			Assert.Equal("NO_SUCH_TEXT", localizationManager.GetText("NO_SUCH_TEXT"));
		}
	}
}
