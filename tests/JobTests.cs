using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
	[Fact]
	public void WholeGamePlaysToAWinner()
	{
		StartPlaying();
		for (int step = 0; step < 3000 && Text("ResultTitle") == string.Empty; step++) PlayUserTurn();
		Assert.Matches("^Player [1-4] Won!$", Text("ResultTitle"));
	}
}
