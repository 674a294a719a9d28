using UnityEngine;

public class ScoringController : MonoBehaviour
{
	private LevelContent currentLevel;
	private int nbClics;
	private int nbRotations;
	private bool jokerUsed;
	private float startTime;
	private float endTime;
	
	public void setCurrentLevel(LevelContent level){
		currentLevel=level;
	}
	
	public void resetScore(){
		nbClics=0;
		nbRotations=0;
		jokerUsed=false;
		startTime=Time.time;
		endTime=Time.time;
	}
	
	/// <summary>
	/// Counts the board clicks that picked another piece than the selected one.
	/// </summary>
	public void updateNbClics(int pieceIndex, bool selectionChanged){
		if(selectionChanged)
			nbClics++;
	}
	
	public void updateNbRotations(){
		nbRotations++;
	}
	
	public void updateJoker(bool used){
		jokerUsed=jokerUsed || used;
	}
	
	// The time less the pauses.
	public void updateTime(float time){
		endTime=time;
	}
	
	/// <summary>
	/// With n the level's number of pieces:
	/// - base score: 100 points a piece;
	/// - joker bonus: 100 points a piece, only when no joker was used;
	/// - manipulation bonus: 30 points a piece, less 10 a click that picked a piece;
	/// - rotation bonus: 60 points a piece, less 10 a turn;
	/// - time bonus: 100 points a piece, less 5 a second of play;
	/// no bonus goes below zero. The level score is their sum; it gives three stars from 80% of
	/// the most the level can give (390 points a piece), two from 50%, else one.
	/// The score goes to PlayerData, which keeps the level's best and saves it.
	/// </summary>
	public void computeScore(){
		int n=currentLevel.getPieces().Length;
		LevelScore score=new LevelScore();
		score.baseScore=100*n;
		score.achievedJokerPoints=jokerUsed? 0 : 100*n;
		score.achievedManipPoints=bonus(30*n, 10*nbClics);
		score.achievedRotPoints=bonus(60*n, 10*nbRotations);
		score.achievedTimePoints=bonus(100*n, (int)(5*(endTime-startTime)));
		score.achievedLevelScore=score.baseScore+score.achievedJokerPoints+score.achievedManipPoints+score.achievedRotPoints+score.achievedTimePoints;
		int maxScore=390*n;
		if(score.achievedLevelScore>=maxScore*0.8f)
			score.achievements=score.getAchievementsMax();
		else if(score.achievedLevelScore>=maxScore*0.5f)
			score.achievements=2;
		else
			score.achievements=1;
		PlayerData.GetInstance().setLevelScore(score);
	}
	
	private int bonus(int points, int penalty){
		return (points>penalty)? points-penalty : 0;
	}
}
