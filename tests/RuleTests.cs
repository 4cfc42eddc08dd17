/*
 * Tests the card game's rules through the shared game fixture: trick winning and points, which
 * cards the user may play, how computer seats pass and play, shooting the moon, win and lose
 * streaks, target scores, saving, the scoreboard, banner retries and sharing. Most tests first
 * call OpenGame, then deal chosen card numbers to a seat, call the seat's routine and read the
 * result from enabled buttons, tweened cards, label texts or logged output lines. Card numbers
 * follow the values these asserts show, for example card 36 is worth 13 points and card 39 is
 * worth 1.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the features rest on, with related cases grouped.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void HighestCardOfTheLedSuitTakesTheTrickAndItsPoints()
	{
		OpenGame();
		// Card 20 leads suit 1 and 25 outranks it, so 25 wins; 36 (13 points) plus 51 (1 point)
		// gives 14.
		Trick trick = new Trick();
		trick.AddCard(NewCard(20, 1));
		trick.AddCard(NewCard(25, 2));
		trick.AddCard(NewCard(36, 3));
		trick.AddCard(NewCard(51, 0));
		Assert.Equal(1, trick.suit);
		Assert.Equal(25, trick.trickWinner.cardNoInDeck);
		Assert.Equal(14, trick.pointsGainedSoFar);
		Assert.True(Manager.isHeartBroken && Manager.isQueenOfSpadeBroken);
		Assert.Contains("sound: HeartsBrokenSound", output.ToString());
		Assert.Contains("sound: SpadeBrokenSound", output.ToString());

		// The comparison is false for 13 against 12 but true for 14 against 13.
		Assert.False(NewCard(13, 1).isGreater(NewCard(12, 1)));
		Assert.True(NewCard(14, 1).isGreater(NewCard(13, 1)));
		Assert.Equal(new[] { 0, 13, 0, 1 }, new[] { 37, 36, 12, 39 }.Select(n => NewCard(n, 1).getPoint()));

		// Clearing keeps the trick count moving, so the next trick is number 1 with no led suit.
		trick.clearTrick();
		Assert.Equal(-1, trick.suit);
		Assert.Equal(1, trick.trickNo);
	}

	[Fact]
	public void UserMayPlayOnlyLegalCards()
	{
		OpenGame();
		// In the first trick with nothing led, card 0 is the only one allowed.
		Assert.Equal(new[] { 0 }, Playable(new[] { 0, 5, 20, 40 }));

		Manager.currentTrick.clearTrick();
		// From trick 1 on, point cards 40 and 41 stay disabled while card 5 is held, and tapping
		// 40 twice leaves it in the hand.
		Assert.Equal(new[] { 5 }, Playable(new[] { 5, 40, 41 }));
		Do("tap 40");
		Do("tap 40");
		Assert.Contains(40, Hand(User));
		Assert.Equal(new[] { 40, 41 }, Playable(new[] { 40, 41 }));

		// With suit 1 led, the held suit-1 card 14 is forced; without one, any card goes.
		Manager.currentTrick.AddCard(NewCard(20, 3));
		Assert.Equal(new[] { 14 }, Playable(new[] { 5, 14, 40 }));
		Assert.Equal(new[] { 5, 40 }, Playable(new[] { 5, 40 }));

		// resetValues returns to trick 0, where 36 and 40 are refused while 14 can be played.
		Manager.currentTrick.resetValues();
		Manager.currentTrick.AddCard(NewCard(0, 3));
		Assert.Equal(new[] { 14 }, Playable(new[] { 14, 36, 40 }));
	}

	static int[] Playable(int[] hand)
	{
		Deal(User, hand);
		User.PlayCard();
		// A card counts as playable when its UIButton is enabled after PlayCard.
		return User.cardsGrid.GetChildList().Where(t => t.GetComponent<UIButton>().isEnabled).Select(t => t.GetComponent<Card>().cardNoInDeck).ToArray();
	}

	[Fact]
	public void ComputerSeatsPassByTheirRules()
	{
		OpenGame();
		Player seat = Manager.players[1];
		Assert.Equal(new[] { 36, 37, 38 }, Passed(seat, 1, 2, 3, 14, 15, 16, 27, 36, 37, 38, 39, 40, 41));
		Assert.Equal(new[] { 5, 20, 44 }, Passed(seat, 5, 20, 26, 27, 28, 29, 30, 39, 40, 41, 42, 43, 44));
	}

	static int[] Passed(Player seat, params int[] hand)
	{
		Deal(seat, hand);
		seat.PassCards();
		// Cards chosen for passing are the ones PassCards gave an iTween.
		return seat.cardsGrid.GetChildList().Where(t => t.GetComponent<iTween>() != null).Select(t => t.GetComponent<Card>().cardNoInDeck).ToArray();
	}

	[Fact]
	public void ComputerSeatsLeadFollowDuckAndDumpTheQueen()
	{
		OpenGame();
		// Trick 0 leads card 0; on suit 1 the seat ducks with 15, plays its high 25 over a trick
		// of non-point cards, and throws 36 when void.
		Assert.Equal(0, Played(0, new int[0], 0, 7, 20));
		Assert.Equal(15, Played(1, new[] { 20 }, 15, 23, 30));
		Assert.Equal(25, Played(1, new[] { 20, 2, 3 }, 23, 25, 30));
		Assert.Equal(36, Played(1, new[] { 20 }, 5, 36, 40));
		// Under a led 38 the seat gets rid of 36; leading trick 1, it plays 26 rather than 40.
		Assert.Equal(36, Played(1, new[] { 38 }, 27, 36));
		Assert.Equal(26, Played(1, new int[0], 26, 40));
	}

	/// <summary>The card seat 1 plays in the given trick of the round, after the cards already on the table, the first of which leads.</summary>
	static int Played(int trickNo, int[] table, params int[] hand)
	{
		Manager.currentTrick.resetValues();
		// Each clearTrick call moves the trick number up by one, so trickNo of them sets the
		// round's position.
		for (int i = 0; i < trickNo; i++) Manager.currentTrick.clearTrick();
		Manager.isHeartBroken = Manager.isQueenOfSpadeBroken = false;
		foreach (int card in table) Manager.currentTrick.AddCard(NewCard(card, 3));
		Player seat = Manager.players[1];
		Deal(seat, hand);
		seat.PlayCard();
		// The card played is the single one missing from the seat's hand afterwards.
		return hand.Except(Hand(seat)).Single();
	}

	[Fact]
	public void TakingEveryPointShootsTheMoon()
	{
		OpenGame();
		Manager.players[0].pointsGainedSoFarInCurrentGame = 13;
		Manager.players[1].pointsGainedSoFarInCurrentGame = 13;
		Manager.OnGameComplete();
		Assert.Equal(new[] { "13", "13", "0", "0" }, Labels("Round"));
		// Player 2 taking all 26 gives every other player 26 and player 2 nothing, so totals reach
		// 39, 39, 0, 26.
		Manager.players[2].pointsGainedSoFarInCurrentGame = 26;
		Manager.OnGameComplete();
		Assert.Equal(new[] { "26", "26", "0", "26" }, Labels("Round"));
		Assert.Equal(new[] { "39", "39", "0", "26" }, Labels("Total"));
		Assert.Equal(new[] { 39, 39, 0, 26 }, Manager.players.Select(p => p.pointsGainedSoFarInWholeGame));
	}

	static string[] Labels(string prefix) { return Enumerable.Range(1, 4).Select(i => Text(prefix + i)).ToArray(); }

	[Fact]
	public void StreaksCountRunsAndGivingUpBreaksOnlyAWinStreak()
	{
		OpenGame();
		foreach (char game in "WWaWLLaLWWW")
		{
			if (game == 'a')
				StatsDialogue.AbandomGame();
			else
			{
				foreach (Player p in Manager.players)
				{
					// The current score is set so that the whole-game total comes out as 0 for the
					// winner (player 0 on W, player 1 on L) and 10 for everyone else.
					p.pointsGainedSoFarInCurrentGame = (p.playerNo == (game == 'W' ? 0 : 1) ? 0 : 10) - p.pointsGainedSoFarInWholeGame;
					p.OnGameComplete();
				}
				StatsDialogue.OnGameComplete(Manager);
			}
		}
		StatsDialogue.Show();
		// Six W games are won; the longest win run is the final WWW because each abandon cuts a
		// win run, while L L a L still counts as a lose run of 3.
		Assert.Equal(new[] { "6", "3", "3" }, new[] { "GamesWon", "LongestWinStreak", "LongestLoseStreak" }.Select(Text));
	}

	[Fact]
	public void TargetScoresOtherThan100Or150ShowAs50()
	{
		// A stored 75 stays the target but highlights the 50 option; tapping that option sets 50.
		PlayerPrefs.SetInt("PREFS_SELECTED_POINTS", 75);
		Run(2);
		Assert.Equal(75, Constants.TOTAL_POINTS);
		Assert.Equal(Color.green, Host.Find("50Points").GetComponent<UILabel>().color);
		Tap("SettingsButton");
		Tap("50Points");
		Assert.Equal(50, Constants.TOTAL_POINTS);
	}

	[Fact]
	public void SavedGameReadsBackWholeAndRefusesForeignTypes()
	{
		StartPlaying();
		PlayToUsersTrickTurn();
		Host.Find("Scoreboard").GetComponent<Scoreboard>().Configure(new[] { 1, 2, 3, 20 });
		SaveLoad.Save();
		JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
		// Save and Load must match field for field, compared through JSON with fields included.
		Assert.Equal(JsonSerializer.Serialize(Manager.getTrickManagerData(), fields), JsonSerializer.Serialize(SaveLoad.Load(), fields));

		// A save file holding any other serialized type makes Load throw.
		using (FileStream file = File.Create(Path.Combine(dataPath, "savedGames.gd")))
			new BinaryFormatter().Serialize(file, new Foreign());
		Assert.Throws<SerializationException>(() => SaveLoad.Load());
	}

	[System.Serializable]
	public class Foreign { }

	[Fact]
	public void ScoreboardAddsRoundsToTotalsAndContinueDealsOnlyAfterARound()
	{
		OpenGame();
		Scoreboard.ConfigureAndShow(new[] { 5, 21, 0, 0 });
		// Two rounds make round 2, with totals as the sum of both rounds.
		Scoreboard.ConfigureAndShow(new[] { 0, 0, 13, 13 });
		Assert.Equal("Round    :    2", Text("RoundName"));
		Assert.Equal(new[] { "0", "0", "13", "13" }, Labels("Round"));
		Assert.Equal(new[] { "5", "21", "13", "13" }, Labels("Total"));
		Assert.Equal("Player 3", Text("Name3"));
		Run(1);
		// Continue after a finished round sets passing to RIGHT.
		Tap("ContinueButton");
		Assert.Equal(Constants.PASS_CARDS.RIGHT, Manager.passCards);

		// Showing without a new round shows dashes, and Continue then leaves passing unchanged.
		Scoreboard.Show();
		Assert.Equal(new[] { "-", "-", "-", "-" }, Labels("Round"));
		Assert.Equal(new[] { "5", "21", "13", "13" }, Labels("Total"));
		Run(1);
		Tap("ContinueButton");
		Run(1);
		Assert.Equal(Constants.PASS_CARDS.RIGHT, Manager.passCards);
	}

	[Fact]
	public void FailedBannerIsRequestedAgainAsTheFixedSizeBanner()
	{
		BannerView.nextLoadError = "No fill";
		Run(2);
		string[] ads = output.ToString().Split('\n').Where(l => l.StartsWith("ad: banner")).Select(l => l.Trim()).ToArray();
		// A failed smart banner is destroyed, and a plain banner is then loaded and hidden.
		Assert.Equal(new[] { "ad: banner SmartBanner failed to load: No fill", "ad: banner destroyed", "ad: banner Banner loaded", "ad: banner hidden" }, ads);
	}

	[Fact]
	public void ShareSendsTheStoreAddressOnAndroidAndIosOnly()
	{
		GameController.Share();
		Application.platform = RuntimePlatform.IPhonePlayer;
		GameController.Share();
		Application.platform = RuntimePlatform.LinuxPlayer;
		GameController.Share();
		string[] shares = output.ToString().Trim().Split('\n');
		// The platform the fixture starts with and iPhone each log one share line; Linux logs
		// none.
		Assert.Equal(2, shares.Length);
		Assert.EndsWith("https://play.google.com/store/apps/details?id=com.example.hearts", shares[0].Trim());
		Assert.EndsWith("https://itunes.apple.com/app/id0000000000", shares[1].Trim());
	}
}
