using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data folder and a fresh game from the host's scenes, with the stand-ins' lines captured.</summary>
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

	public void Dispose() { Console.SetOut(console); }

	protected static TrickManager Manager { get { return TrickManager.SharedInstance(); } }
	protected static Player User { get { return Manager.players[0]; } }

	protected static void Run(float seconds) { Engine.Run(seconds); }

	protected static void Do(string command)
	{
		Assert.Null(Host.Command(command));
		Engine.Step();
	}

	protected static string Text(string name) { return Host.Find(name).GetComponent<UILabel>().text; }

	protected static bool Shown(string dialog) { return Host.Find(dialog).GetComponent<TweenPosition>().tweenFactor == 1; }

	protected static List<int> Hand(Player player)
	{
		return player.cardsGrid.GetChildList().Select(t => t.GetComponent<Card>().cardNoInDeck).ToList();
	}

	/// <summary>From the splash to the menu, then Play, up to the user's part in the first pass.</summary>
	protected static void StartPlaying()
	{
		Run(2);
		Do("tap PlayButton");
		Run(5);
	}

	/// <summary>One step of the user's seat: pass its first three cards, continue past the scoreboard, or take the first card it may play.</summary>
	protected static void PlayUserTurn()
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
			Transform card = User.cardsGrid.GetChildList().First(t => t.GetComponent<UIButton>().isEnabled);
			Do("tap " + card.GetComponent<Card>().cardNoInDeck);
			Do("tap " + card.GetComponent<Card>().cardNoInDeck);
		}
		Run(1);
	}
}
