using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data folder and a fresh start from the host's scenes, with the stand-ins' lines captured.</summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "hearts-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Application.platform = RuntimePlatform.Android;
		Console.SetOut(TextWriter.Null);
		Host.Start();
		Engine.Step();
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected static TrickManager Manager { get { return TrickManager.SharedInstance(); } }
	protected static Player User { get { return Manager.players[0]; } }

	protected static void Run(float seconds) { Engine.Run(seconds); }

	protected static void Do(string command)
	{
		Assert.Null(Host.Command(command));
		Engine.Step();
	}

	/// <summary>Taps a button, then lets its dialog slide.</summary>
	protected static void Tap(string name)
	{
		Do("tap " + name);
		Run(1);
	}

	protected static string Text(string name) { return Host.Find(name).GetComponent<UILabel>().text; }

	protected static bool Shown(string dialog) { return Host.Find(dialog).GetComponent<TweenPosition>().tweenFactor == 1; }

	protected static List<int> Hand(Player player)
	{
		return player.cardsGrid.GetChildList().Select(t => t.GetComponent<Card>().cardNoInDeck).ToList();
	}

	/// <summary>From the splash to the menu, then Play: a game whose deal has not begun.</summary>
	protected static void OpenGame()
	{
		Run(2);
		Do("tap PlayButton");
	}

	/// <summary>Up to the user's part in the first pass.</summary>
	protected static void StartPlaying()
	{
		OpenGame();
		Run(5);
	}

	/// <summary>One step of the user's seat: pass its first three cards, continue past the scoreboard, or take the first card it may play, by two taps, a tap and the table, or a drag.</summary>
	protected static void PlayUserTurn(int way)
	{
		if (Host.Find("Button(Clone)") != null)
		{
			foreach (int card in Hand(User).Take(3)) Do("tap " + card);
			Do("tap Button(Clone)");
		}
		else if (Shown("Scoreboard"))
			Do("tap ContinueButton");
		else if (User.isTouchEnabled)
		{
			int card = User.cardsGrid.GetChildList().First(t => t.GetComponent<UIButton>().isEnabled).GetComponent<Card>().cardNoInDeck;
			if (way % 3 == 2)
				Do("drag " + card + " InvisibleTouchToPlayCards");
			else
			{
				Do("tap " + card);
				Do(way % 3 == 0 ? "tap " + card : "tap InvisibleTouchToPlayCards");
			}
		}
		Run(1);
	}

	/// <summary>Plays until it is the user's turn to play a card in a trick.</summary>
	protected static void PlayToUsersTrickTurn()
	{
		for (int step = 0; step < 30 && !(User.isTouchEnabled && Host.Find("Button(Clone)") == null); step++)
			PlayUserTurn(0);
	}

	/// <summary>Gives a seat exactly these cards, as this seat's own known cards.</summary>
	protected static void Deal(Player player, params int[] cards)
	{
		foreach (Transform t in player.cardsGrid.GetChildList())
		{
			t.parent = null;
			UnityEngine.Object.Destroy(t.gameObject);
		}
		foreach (int card in cards) player.AddCard(card);
		player.resetAndUpdateTrumpCards();
	}

	protected static Card NewCard(int cardNo, int seat)
	{
		return Card.CreateCard(cardNo, seat, Vector3.zero, Manager.root);
	}
}
