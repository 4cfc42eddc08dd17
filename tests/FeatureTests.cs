using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a feature of the game, through the game as the host example builds and drives it.</summary>
public class FeatureTests : GameTest
{
	[Fact]
	public void SplashLoadsTheGameSceneAfterOneSecond()
	{
		// 0.9 s is 27 frames and 1.1 s is 33, so these two checks sit on either side of the
		// one-second splash.
		Run(0.9f);
		Assert.NotNull(Host.Find("Logo"));
		Assert.Null(Host.Find("PlayButton"));
		Run(0.2f);
		Assert.Null(Host.Find("Logo"));
		Assert.NotNull(Host.Find("PlayButton"));
	}

	[Fact]
	public void MainMenuOpensItsDialogsAndPlaysBesideTheMenu()
	{
		Run(2);
		Tap("StatsButton");
		Assert.True(Shown("Stats"));
		Tap("RulesButton");
		Assert.True(Shown("Rules"));
		Tap("SettingsButton");
		Assert.True(Shown("Settings"));

		// Do rather than Tap, so the menu is checked on the frame right after Play, before any
		// slide time passes.
		Do("tap PlayButton");
		MainMenuScene menu = MainMenuScene.SharedInstance();
		Assert.False(menu.gameObject.activeSelf);
		Assert.Same(menu.transform.parent, Manager.transform.parent.parent);
		// Starting a game from the menu counts one played game in the stored prefs.
		Assert.Equal(1, PlayerPrefs.GetInt("Total_Games_PREFS8", 0));
		MainMenuScene.Show();
		Assert.NotNull(Host.Find("PlayButton"));
	}

	[Fact]
	public void SettingsAreRestoredChangedAndStored()
	{
		Run(2);
		Assert.Equal(100, Constants.TOTAL_POINTS);
		Assert.Equal(Color.green, Host.Find("100Points").GetComponent<UILabel>().color);
		Assert.Contains("sound: MainMenuBgMusic", output.ToString());

		Tap("SettingsButton");
		Tap("150Points");
		Tap("MusicOffButton");
		Tap("SoundOffButton");
		Tap("SettingsBackButton");
		Assert.Equal(150, Constants.TOTAL_POINTS);
		Assert.False(Shown("Settings"));

		// Clearing the capture first means the asserts below see only what the second start
		// writes.
		output.GetStringBuilder().Clear();
		// A second start reuses the same data folder, so the stored choices must come back as the
		// selected labels and totals.
		Host.Start();
		Run(2);
		Assert.Equal(150, Constants.TOTAL_POINTS);
		Assert.Equal(Color.green, Host.Find("150Points").GetComponent<UILabel>().color);
		Assert.Equal(Color.red, Host.Find("MusicOffButton").GetComponent<UILabel>().color);
		Assert.Equal(Color.red, Host.Find("SoundOffButton").GetComponent<UILabel>().color);
		Tap("SettingsButton");
		// Music was turned off, so opening a dialog after the restart must write no sound line at
		// all.
		Assert.DoesNotContain("sound:", output.ToString());
	}

	[Fact]
	public void StatsCountGamesWinsAndBreakAWinStreakOnRestart()
	{
		StartPlaying();
		StatsDialogue.OnGameComplete(Manager);
		Tap("OptionsButton");
		Tap("RestartButton");
		// Two completed games with a restart between them: 2 of 2 won gives 100.00%, and the
		// restart keeps the longest win streak at 1.
		StatsDialogue.OnGameComplete(Manager);
		StatsDialogue.Show();
		Run(1);
		Assert.Equal(new[] { "2", "2", "100.00%", "1", "0" },
			new[] { "GamesPlayed", "GamesWon", "WinPercentage", "LongestWinStreak", "LongestLoseStreak" }.Select(Text));
		Tap("StatsBackButton");
		Assert.False(Shown("Stats"));
	}

	[Fact]
	public void RulesShowAndHide()
	{
		Run(2);
		Tap("RulesButton");
		Assert.True(Shown("Rules"));
		Tap("RulesBackButton");
		Assert.False(Shown("Rules"));
	}

	[Fact]
	public void SoundsMuteAndTheirSettingsAreStored()
	{
		Run(2);
		SoundController sound = SoundController.SharedController();
		sound.toggleSound(false);
		sound.toggleMusic(false);
		output.GetStringBuilder().Clear();
		sound.PlayButtonSound();
		sound.PlayFX(sound.CardPlaySound);
		sound.PlayBackgroundMusic(sound.MainMenuBgMusic);
		Assert.Equal(string.Empty, output.ToString());
		Assert.False(sound.isSoundEnabled() || sound.isMusicEnabled());
		sound.toggleSound(true);
		sound.PlayFX(sound.DealingCardsSound);
		Assert.Equal("sound: DealingCardsSound", output.ToString().Trim());
	}

	[Fact]
	public void DealGivesThirteenAscendingCardsASeatOneEvery50ms()
	{
		OpenGame();
		Run(1f);
		int dealt = Manager.players.Sum(p => Hand(p).Count);
		// After one second the deal is only partly done; the check takes a window of counts, not
		// one exact number.
		Assert.InRange(dealt, 9, 11);
		Run(3);
		List<int> all = new List<int>();
		foreach (Player p in Manager.players)
		{
			Transform grid = p.cardsGrid.transform;
			List<int> dealtOrder = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<Card>().cardNoInDeck).ToList();
			Assert.Equal(13, dealtOrder.Count);
			// Each seat's grid must already hold its 13 cards in ascending deck order, and the
			// four hands together must cover deck numbers 0 to 51 once each.
			Assert.Equal(dealtOrder.OrderBy(n => n), dealtOrder);
			all.AddRange(dealtOrder);
		}
		Assert.Equal(Enumerable.Range(0, 52), all.OrderBy(n => n));
		Assert.Contains("sound: DealingCardsSound", output.ToString());

		Assert.Equal(Constants.PASS_CARDS.LEFT, Manager.passCards);
		// Each new game moves the pass direction one step: left, right, across, no exchange, then
		// back to left.
		foreach (int next in new[] { Constants.PASS_CARDS.RIGHT, Constants.PASS_CARDS.ACROSS, Constants.PASS_CARDS.NO_EXCHANGE, Constants.PASS_CARDS.LEFT })
		{
			Manager.startGame();
			Assert.Equal(next, Manager.passCards);
		}
	}

	/// <summary>Passing, tricks, rounds, the game's end and its result dialog.</summary>
	[Fact]
	public void WholeGamePlaysToAWinner()
	{
		StartPlaying();
		List<int> passed = Hand(User).Take(3).ToList();
		// Two taps on a sixth card during the pass phase must leave the hand unchanged, as the
		// check after the pass shows.
		Do("tap " + Hand(User)[5]);
		Do("tap " + Hand(User)[5]);
		PlayUserTurn(0);
		Run(0.5f);
		Assert.Equal(13, Hand(User).Count);
		Assert.Empty(passed.Intersect(Hand(User)));
		// The three cards the user passed must arrive in the fourth seat's hand.
		Assert.Subset(new HashSet<int>(Hand(Manager.players[3])), new HashSet<int>(passed));
		PlayToUsersTrickTurn();
		int passedAway = passed.Intersect(Hand(Manager.players[3])).First();
		// Tapping a card that now belongs to another seat must not play it; it stays in that
		// seat's hand.
		Do("tap " + passedAway);
		Do("tap " + passedAway);
		Assert.Contains(passedAway, Hand(Manager.players[3]));
		Assert.DoesNotContain(Manager.players.Skip(1).SelectMany(p => p.cardsGrid.GetChildList()), t => t.GetComponent<UIButton>().isEnabled);

		// The step number changes the way the user plays its card through the three ways
		// PlayUserTurn has (step % 3), and 3000 steps bounds the loop if no result title ever
		// appears.
		for (int step = 0; step < 3000 && Text("ResultTitle") == string.Empty; step++) PlayUserTurn(step);
		Run(3);
		Assert.Matches("^Player [1-4] Won!$", Text("ResultTitle"));
		Assert.True(Shown("GameResult"));
		bool userWon = Text("ResultTitle") == "Player 1 Won!";
		// Fireworks show only when seat 1, the user, is the winner.
		Assert.Equal(userWon, Manager.fireworksParticles.Any(f => f.activeSelf));
		Assert.True(Manager.players.Max(p => p.pointsGainedSoFarInWholeGame) >= Constants.TOTAL_POINTS);
		// A finished game leaves no save behind, and the stored win count is 1 only if the user
		// won.
		Assert.False(SaveLoad.isGameSaved());
		Assert.Equal(userWon ? 1 : 0, PlayerPrefs.GetInt("WIN_GAMES_PREFS8", 0));
		string lines = output.ToString();
		foreach (string clip in new[] { "CardPlaySound", "CardPickSound", "CardReceiveSound", "HeartsBrokenSound", "SpadeBrokenSound" })
			Assert.Contains("sound: " + clip, lines);
		Assert.Contains("ad: interstitial shown", lines);

		Do("tap ShareButton");
		Assert.Contains("share: This is amazing Hearts game", output.ToString());
		TrickManager finished = Manager;
		Tap("ResultRestartButton");
		Assert.NotSame(finished, Manager);
		Assert.Equal(2, PlayerPrefs.GetInt("Total_Games_PREFS8", 0));

		// Forcing seat 3 to the point limit ends the current game at once, so the Home button can
		// be reached without playing it out.
		Manager.players[2].pointsGainedSoFarInCurrentGame = Constants.TOTAL_POINTS;
		Manager.players[2].OnGameComplete();
		Manager.startGame();
		Run(1);
		Tap("HomeButton");
		Assert.Null(Host.Find("GameScenePrefab(Clone)"));
		Assert.NotNull(Host.Find("PlayButton"));
	}

	[Fact]
	public void SaveAndExitThenPlayResumesTheGame()
	{
		StartPlaying();
		PlayToUsersTrickTurn();
		// Reaching the user's turn in a trick must already have saved the game, before Save and
		// Exit is pressed.
		Assert.True(SaveLoad.isGameSaved());
		List<int>[] hands = Manager.players.Select(Hand).ToArray();
		int[] table = Manager.currentTrick.cards.Take(Manager.currentTrick.currentCards).Select(c => c.cardNoInDeck).ToArray();
		Tap("OptionsButton");
		Tap("SaveAndExitButton");
		Assert.Null(Host.Find("GameScenePrefab(Clone)"));

		Host.Start();
		Run(2);
		Tap("PlayButton");
		// Hands and the cards already on the table must come back exactly, and a resumed game must
		// not count as a new played game.
		Assert.Equal(hands, Manager.players.Select(Hand).ToArray());
		Assert.Equal(table, Manager.currentTrick.cards.Take(Manager.currentTrick.currentCards).Select(c => c.cardNoInDeck).ToArray());
		Assert.True(User.isTouchEnabled);
		Assert.Equal(1, PlayerPrefs.GetInt("Total_Games_PREFS8", 0));
	}

	[Fact]
	public void OptionsMenuOpensItsDialogsAndRestartsAFreshGame()
	{
		StartPlaying();
		PlayToUsersTrickTurn();
		Tap("OptionsButton");
		Assert.True(Shown("OptionsMenu"));
		Tap("ScorecardButton");
		Assert.True(Shown("Scoreboard"));
		Assert.Equal("-", Text("Round1"));
		Tap("ContinueButton");
		Tap("OptionsRulesButton");
		Assert.True(Shown("Rules"));
		Tap("RulesBackButton");
		Tap("OptionsStatsButton");
		Assert.True(Shown("Stats"));
		Tap("StatsBackButton");
		Tap("OptionsBackButton");
		Assert.False(Shown("OptionsMenu"));

		TrickManager abandoned = Manager;
		Tap("OptionsButton");
		Tap("RestartButton");
		// Restart drops the save and builds a new manager; five seconds later every seat again
		// holds 13 cards.
		Assert.False(SaveLoad.isGameSaved());
		Assert.NotSame(abandoned, Manager);
		Assert.Equal(2, PlayerPrefs.GetInt("Total_Games_PREFS8", 0));
		Run(5);
		Assert.All(Manager.players, p => Assert.Equal(13, Hand(p).Count));
	}

	[Fact]
	public void BannerIsShownWithTheGameAndBackGoesToTheAdSdkFirst()
	{
		Run(2);
		Do("back");
		Tap("PlayButton");
		Tap("OptionsButton");
		Tap("RestartButton");
		Tap("OptionsButton");
		Tap("SaveAndExitButton");
		string[] ads = output.ToString().Split('\n').Where(l => l.StartsWith("ad:")).Select(l => l.Trim()).ToArray();
		// Every ad line in order: start and banner load at launch, hidden on the menu, the back
		// key offered to the ad SDK first, then shown and hidden as the game opens, restarts and
		// exits.
		Assert.Equal(new[] { "ad: heyzap started", "ad: banner SmartBanner loaded", "ad: banner hidden", "ad: back key offered to heyzap, no ad view open", "ad: banner shown", "ad: banner hidden", "ad: banner shown", "ad: banner hidden" }, ads);
	}

	[Fact]
	public void RemindersAreCancelledAndScheduledAgainAtEachStart()
	{
		Run(2);
		// Six reminders with ids 1 to 6 are scheduled; id 3 is set 432000 s ahead, which is five
		// days.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, AndroidLocalNotification.scheduled.Keys.OrderBy(k => k));
		Assert.StartsWith("432000s Hearts: ", AndroidLocalNotification.scheduled[3]);
		Assert.DoesNotContain("cancelled", output.ToString());
		Host.Start();
		Run(2);
		string lines = output.ToString();
		Assert.Contains("notification: cancelled 6", lines);
		Assert.True(lines.LastIndexOf("cancelled 1") < lines.LastIndexOf("scheduled 1"));
		Assert.Equal(6, AndroidLocalNotification.scheduled.Count);
	}

	[Fact]
	public void TouchControllerRaisesTouchesOnPhonesAndTheMouseElsewhere()
	{
		Run(2);
		List<string> seen = new List<string>();
		TouchController.TouchBegan += p => seen.Add("began " + p.x);
		TouchController.TouchMoved += p => seen.Add("moved " + p.x);
		TouchController.TouchEnded += p => seen.Add("ended " + p.x);
		TouchController.MultiTouchBegan += p => seen.Add("second began " + p.x);
		// Input clears its touches after each frame, so the first step sees two new touches, the
		// second of which raises the multi-touch event, and the next step sees only the ended one.
		Input.touches.Add(new Touch { position = new Vector2(10, 5), phase = TouchPhase.Began });
		Input.touches.Add(new Touch { position = new Vector2(20, 5), phase = TouchPhase.Began });
		Engine.Step();
		Input.touches.Add(new Touch { position = new Vector2(11, 5), phase = TouchPhase.Ended });
		Engine.Step();
		Assert.Equal(new[] { "began 10", "second began 20", "ended 11" }, seen);

		seen.Clear();
		// Off Android and iOS the mouse stands in for touch: a button-down frame then a button-up
		// frame yield began, moved and ended, all at x 30.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Input.mousePosition = new Vector3(30, 5);
		Input.mouseButtonsDown[0] = true;
		Engine.Step();
		Input.mouseButtonsUp[0] = true;
		Engine.Step();
		Assert.Equal(new[] { "began 30", "moved 30", "ended 30" }, seen);
	}

	[Fact]
	public void ViewportFitsTheCameraToItsMarkers()
	{
		Run(2);
		GameObject go = new GameObject("ViewportCamera");
		Camera camera = go.AddComponent<Camera>();
		UIViewport viewport = go.AddComponent<UIViewport>();
		viewport.topLeft = new GameObject("TopLeft").transform;
		viewport.topLeft.position = new Vector3(-500, 500);
		viewport.bottomRight = new GameObject("BottomRight").transform;
		viewport.bottomRight.position = new Vector3(500, -500);
		Engine.Step();
		// Markers at (-500, 500) and (500, -500) must fit the camera to the middle half of the
		// screen with an orthographic size of 0.5.
		Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), camera.rect);
		Assert.Equal(0.5f, camera.orthographicSize);
	}

	[Fact]
	public void ScorecardAddsGamesWithRunningTotalsAndLoadsItsData()
	{
		Run(2);
		Scorecard scorecard = NewScorecard();
		scorecard.AddScoreCardItem(new[] { 5, 21, 0, 0 });
		scorecard.AddScoreCardItem(new[] { 0, 13, 13, 0 });
		// Totals add each column across games: 5+0=5, 21+13=34, 0+13=13 and 0+0=0.
		Assert.Equal(new[] { "5", "34", "13", "0" }, Totals(scorecard));
		Transform grid = scorecard.transform.FindChild("Grid");
		Assert.Equal("Game 2", grid.GetChild(1).FindChild("GameTitle").FindChild("label").GetComponent<UILabel>().text);
		Assert.Equal(20, scorecard.transform.FindChild("ItemTitles").localPosition.y);
		Assert.Equal(-170, scorecard.transform.FindChild("TotalScores").localPosition.y);

		Scorecard copy = NewScorecard();
		// Data read back from one scorecard and loaded into a fresh one must give the same totals.
		copy.loadScorecardData(scorecard.getScorecardData());
		Assert.Equal(Totals(scorecard), Totals(copy));
	}

	static string[] Totals(Scorecard scorecard)
	{
		// Reads the label under Player1Title to Player4Title in the totals row, in seat order.
		Transform totals = scorecard.transform.FindChild("TotalScores");
		return Enumerable.Range(1, 4).Select(i => totals.FindChild("Player" + i + "Title").FindChild("label").GetComponent<UILabel>().text).ToArray();
	}

	/// <summary>A scorecard as a scene would hold it: titles, a totals row and a grid of 40-high rows.</summary>
	static Scorecard NewScorecard()
	{
		GameObject root = new GameObject("Scorecard");
		Scorecard scorecard = root.AddComponent<Scorecard>();
		Row("ItemTitles", root);
		Row("TotalScores", root);
		UIGrid grid = Child("Grid", root).AddComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 40;
		// The row prefab is registered with the engine by name, built by a factory that makes a
		// row with no parent, and Init runs only after the titles, totals and grid exist.
		scorecard.ScorecardItemPrefab = Engine.AddPrefab("ScorecardItem", () => Row("ScorecardItem", null));
		scorecard.Init();
		return scorecard;
	}

	static GameObject Row(string name, GameObject parent)
	{
		GameObject row = Child(name, parent);
		// Each cell holds its text on a child named label, which is the path the tests read.
		foreach (string cell in new[] { "GameTitle", "Player1Title", "Player2Title", "Player3Title", "Player4Title" })
			Child("label", Child(cell, row)).AddComponent<UILabel>();
		return row;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
}
