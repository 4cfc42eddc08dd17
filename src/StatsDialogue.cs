/*
 * Keeps lifetime game statistics in PlayerPrefs and shows them in a panel.
 * IncrementTotalGamesPlayed counts total games separately from results. OnGameComplete counts wins
 * for the user's seat and tracks one current streak, whose kind is stored as 0 for wins and 1 for
 * losses. It raises the longest win or lose record by one when the current streak passes it.
 * AbandomGame zeroes a running win streak but leaves a losing streak. Show refreshes the labels
 * each time the panel opens.
 */
using UnityEngine;

public class StatsDialogue : MonoBehaviour 
{
	const string PREFS_TOTAL_GAMES = "Total_Games_PREFS8";
	const string PREFS_WIN_GAMES = "WIN_GAMES_PREFS8";
	const string PREFS_STREAK_TYPE = "STREAK_TYPE_PREFS8";
	const string PREFS_CURRENT_STREAK = "CURRENT_STREAK_PREFS8";
	const string PREFS_LONGEST_WIN_STREAK = "LONGEST_WIN_STREAK_PREFS8";
	const string PREFS_LONGEST_LOSE_STREAK = "LONGEST_LOSE_STREAK_PREFS8";

	public UILabel totalGamesLabel, winGamesLabel, winPercentageLabel;
	public UILabel longestWinStreakLabel, longestLoseStreakLabel;

	static StatsDialogue statsDialogue;

	void Awake()
	{
		statsDialogue = this;
	}

	public static void OnGameComplete(TrickManager manager)
	{
		int winGames = PlayerPrefs.GetInt(PREFS_WIN_GAMES, 0);
		int longestWinStreak = PlayerPrefs.GetInt(PREFS_LONGEST_WIN_STREAK, 0);
		int longestLoseStreak = PlayerPrefs.GetInt(PREFS_LONGEST_LOSE_STREAK, 0);

		int streakType = PlayerPrefs.GetInt(PREFS_STREAK_TYPE, 0);
		int currentStreak = PlayerPrefs.GetInt(PREFS_CURRENT_STREAK, 0);
		// A win means the winning player's seat equals Constants.USER_PLAYER_NO; any other winner
		// counts as a loss for the user.
		Player winningPlayer = manager.getWinningPlayer();

		if(streakType == 0)//is win streak going
		{
			if(winningPlayer.playerNo == Constants.USER_PLAYER_NO)
			{
				winGames++;
				PlayerPrefs.SetInt(PREFS_WIN_GAMES, winGames);

				currentStreak ++;
				PlayerPrefs.SetInt(PREFS_CURRENT_STREAK, currentStreak);

				// The streak grows by one per game, so it can pass the record by only one, and
				// incrementing the record equals setting it to the streak. For example, a record
				// of 3 with the streak going from 3 to 4 makes the record 4.
				if(currentStreak > longestWinStreak)
				{
					longestWinStreak++;
					PlayerPrefs.SetInt(PREFS_LONGEST_WIN_STREAK, longestWinStreak);
				}
			}
			else
			{
				// A loss ends a win streak: the kind flips to losing and the streak restarts at 1.
				// With no stored values, the first loss takes this path.
				streakType = 1;
				PlayerPrefs.SetInt(PREFS_STREAK_TYPE, streakType);

				currentStreak = 1;
				PlayerPrefs.SetInt(PREFS_CURRENT_STREAK, currentStreak);

				if(currentStreak > longestLoseStreak)
				{
					longestLoseStreak++;
					PlayerPrefs.SetInt(PREFS_LONGEST_LOSE_STREAK, longestLoseStreak);
				}
			}
		}
		else if(winningPlayer.playerNo == Constants.USER_PLAYER_NO)
		{
			// A win after a losing streak counts the win, flips the kind back to winning and
			// restarts the streak at 1.
			winGames++;
			PlayerPrefs.SetInt(PREFS_WIN_GAMES, winGames);
			
			streakType = 0;
			PlayerPrefs.SetInt(PREFS_STREAK_TYPE, streakType);
			
			currentStreak = 1;
			PlayerPrefs.SetInt(PREFS_CURRENT_STREAK, currentStreak);
			
			if(currentStreak > longestWinStreak)
			{
				longestWinStreak++;
				PlayerPrefs.SetInt(PREFS_LONGEST_WIN_STREAK, longestWinStreak);
			}
		}
		else
		{
			// Another loss extends the losing streak.
			currentStreak ++;
			PlayerPrefs.SetInt(PREFS_CURRENT_STREAK, currentStreak);
			
			if(currentStreak > longestLoseStreak)
			{
				longestLoseStreak++;
				PlayerPrefs.SetInt(PREFS_LONGEST_LOSE_STREAK, longestLoseStreak);
			}
		}
	}

	public static void IncrementTotalGamesPlayed()
	{
		int totalGames = PlayerPrefs.GetInt(PREFS_TOTAL_GAMES, 0);
		totalGames ++;
		PlayerPrefs.SetInt(PREFS_TOTAL_GAMES, totalGames);
	}

	public static void AbandomGame()
	{
		int streakType = PlayerPrefs.GetInt(PREFS_STREAK_TYPE, 0);
		int currentStreak = PlayerPrefs.GetInt(PREFS_CURRENT_STREAK, 0);

		// An abandoned game resets a win streak to 0 but keeps the win kind, and leaves a losing
		// streak unchanged; the value is written back in both cases.
		if(streakType == 0)
		{
			currentStreak = 0;
		}
		PlayerPrefs.SetInt(PREFS_CURRENT_STREAK, currentStreak);
	}

	public void ConfigureStats()
	{
		int totalGames = PlayerPrefs.GetInt(PREFS_TOTAL_GAMES, 0);
		int winGames = PlayerPrefs.GetInt(PREFS_WIN_GAMES, 0);
		int longestWinStreak = PlayerPrefs.GetInt(PREFS_LONGEST_WIN_STREAK, 0);
		int longestLoseStreak = PlayerPrefs.GetInt(PREFS_LONGEST_LOSE_STREAK, 0);
		
		float percentage = 0;
		// With no games recorded, the percentage stays 0, which avoids dividing by zero. For
		// example, 3 wins of 8 games shows 37.50%.
		if(totalGames > 0)
		{
			percentage = ((float)winGames/totalGames)*100;
		}
		
		totalGamesLabel.text = string.Empty+totalGames;
		winGamesLabel.text = string.Empty+winGames;
		winPercentageLabel.text = string.Empty+percentage.ToString("0.00")+"%";
		longestWinStreakLabel.text = string.Empty+longestWinStreak;
		longestLoseStreakLabel.text = string.Empty+longestLoseStreak;
	}

	public static void Show()
	{
		statsDialogue.ConfigureStats();
		statsDialogue.GetComponent<TweenPosition>().PlayForward();
	}

	public void Hide()
	{
		SoundController.SharedController().PlayButtonSound();
		statsDialogue.GetComponent<TweenPosition>().PlayReverse();
	}
}
