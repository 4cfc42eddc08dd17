/*
 * A plain serializable record of one player's state: scores, seat number, CPU and touch flags,
 * trump-card record, held cards and cell width.
 */
using System;

[Serializable]
public class PlayerData
{
	public int pointsGainedSoFarInCurrentGame;
	public int pointsGainedSoFarInWholeGame;
	public int playerNo;
	public bool isCPU;
	public bool isTouchEnabled;
	public bool[] trumpCardsRecordKeeper;
	public CardData[] cards;
	public float cellWidth;
}
