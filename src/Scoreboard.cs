/*
 * A popup scoreboard that stores each round's score array in order and shows the latest round
 * beside running totals per player. The totals live only in the label text: Configure parses each
 * overall label, adds the round score and writes the result back. ConfigureAndShow arms a flag, so
 * closing the board starts the next game after one second. Plain Show leaves the flag disarmed and
 * blanks the round column. The save data wraps the round list, and loading replays Configure for
 * each stored round to rebuild the totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class Scoreboard : MonoBehaviour 
{
	static Scoreboard scoreboard;

	public UILabel roundNameLabel;
	public UILabel[] nameLabels;
	public UILabel[] roundScoreLabels;
	public UILabel[] overallScoreLabels;

	List<int[]> scoreList;

	bool startNewGameOnContinue = false;

	void Awake()
	{
		scoreboard = this;
		scoreList = new List<int[]>();
	}

	public void Configure(int[] scores)
	{
		scoreList.Add(scores);
		roundNameLabel.text = "Round    :    "+ scoreList.Count;
		for(int i=0; i<nameLabels.Length; i++)
		{
			// Scores are indexed in the same order as TrickManager's players, and each name is
			// that player's playerNo plus one.
			nameLabels[i].text = "Player "+(TrickManager.SharedInstance().players[i].playerNo +1);
			roundScoreLabels[i].text = string.Empty+scores[i];
			int overallScore;
			// If the text fails to parse, TryParse yields 0. For example, text "30" with a round
			// score of 12 shows 42.
			int.TryParse(overallScoreLabels[i].text, out overallScore);
			overallScoreLabels[i].text = string.Empty+(overallScore+scores[i]);
		}
	}

	public static void ConfigureAndShow(int[] scores)
	{
		scoreboard.Configure(scores);
		scoreboard.GetComponent<TweenPosition>().PlayForward();
		
		scoreboard.startNewGameOnContinue = true;

		GameController.ShowInterstitialAd();
	}

	public static void Show()
	{
		scoreboard.startNewGameOnContinue = false;
		foreach(UILabel label in scoreboard.roundScoreLabels)
			label.text  = "-";

		scoreboard.GetComponent<TweenPosition>().PlayForward();
	}

	public void Hide()
	{
		SoundController.SharedController().PlayButtonSound();

		scoreboard.GetComponent<TweenPosition>().PlayReverse();

		// The flag is cleared before the coroutine starts, so closing the board again does not
		// start a second game.
		if(startNewGameOnContinue)
		{
			startNewGameOnContinue = false;
			StartCoroutine(StartGame());
		}
		
	}

	IEnumerator StartGame()
	{
		yield return new WaitForSeconds(1f);
		TrickManager.SharedInstance().startGame();
	}

	public static ScorecardData getScorecardData()
	{
		return new ScorecardData(scoreboard.scoreList);
	}

	public static void loadScorecardData(ScorecardData sd)
	{
		// Rounds are appended and added onto whatever the labels already hold, so the totals match
		// the save only when the board starts empty.
		for(int i=0; i<sd.scoreList.Count; i++)
		{
			scoreboard.Configure(sd.scoreList[i]);
		}
	}
}

[System.Serializable]
public class ScorecardData
{
	public List<int[]> scoreList;

	public ScorecardData(List<int[]> scoreList)
	{
		this.scoreList = scoreList;
	}
}
