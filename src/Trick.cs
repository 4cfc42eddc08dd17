/*
 * Tracks the trick in progress: the cards in play order, the led suit, the current winning card
 * and the points taken so far, plus a count of finished tricks. Adding a card also tells
 * TrickManager when hearts or the queen of spades first appear. clearTrick starts the next trick
 * and increments trickNo; resetValues also sets trickNo to zero. getTrickData and loadTrickData
 * convert to and from a serializable form, storing the winner as its index in the cards array.
 */
using UnityEngine;
using System;

public class Trick 
{

	public int suit { get; private set;}
	public int trickNo {get; private set;}
	public int pointsGainedSoFar {get; private set;}
	public int currentCards {get; private set;}
	public Card trickWinner {get; private set;}
	public Card[] cards {get; private set;}
	
	private TrickManager trickManager;
	
	public Trick()
	{
		cards = new Card[Constants.TOTAL_PLAYERS];
		pointsGainedSoFar = currentCards = trickNo =0;
		suit = Constants.SUIT.NONE;
		trickWinner = null;
		
		trickManager = TrickManager.SharedInstance();
	}
	
	public void AddCard(Card card)
	{
		// A heart and the queen of spades trigger the manager's broken flags. Each flag is set
		// only the first time.
		if(!trickManager.isHeartBroken && card.suit == Constants.SUIT.HEART)
		{
			trickManager.breakTheHeart();
		}
		if(!trickManager.isQueenOfSpadeBroken && card.isEqual(Constants.QUEEN_OF_SPADE))
		{
			trickManager.breakTheQueenOfSpade();
		}
		
		
		// The first card sets the led suit and wins by default; a later card replaces the winner
		// only when isGreater reports it beats the current winner.
		if(suit == Constants.SUIT.NONE)
		{
			suit = card.suit;
			trickWinner = card;
		}
		
		else if(card.isGreater(trickWinner))
			trickWinner = card;
		
		pointsGainedSoFar += card.getPoint();
		// cards has one slot per player, so adding more than TOTAL_PLAYERS cards without
		// clearTrick would run past the array.
		cards[currentCards] = card;
		currentCards ++;
	}
	
	
	public void clearTrick()
	{
		currentCards = pointsGainedSoFar = 0;
		// Old Card references stay in the array; currentCards alone limits which slots count.
		trickWinner = null;
		
		suit = Constants.SUIT.NONE;
		trickNo ++;
	}
	public void resetValues()
	{
		clearTrick();
		trickNo = 0;
	}
	
	public TrickData getTrickData()
	{
		TrickData td = new TrickData();
		td.suit = suit;
		td.trickNo = trickNo;
		td.pointsGainedSoFar = pointsGainedSoFar;
		td.currentCards = currentCards;
		
		// The array keeps its full length, but only the first currentCards slots are filled and
		// the rest stay null.
		td.cards = new CardData[cards.Length];
		for(int i=0; i< currentCards; i++)
		{
			td.cards[i] = cards[i].getCardData();
		}
		td.trickWinner = Array.IndexOf<Card>(cards, trickWinner);
		
		return td;
	}
	
	public void loadTrickData(TrickData td)
	{
		suit = td.suit;
		trickNo = td.trickNo;
		pointsGainedSoFar = td.pointsGainedSoFar;
		currentCards = td.currentCards;
		
		for(int i=0; i<currentCards; i++)
		{
			// Each card is recreated at the trick-area position of the seat that played it, under
			// the manager's root.
			cards[i] = Card.CreateCard(td.cards[i].cardNoInDeck, td.cards[i].playerNo, Constants.trickAreaPositions[td.cards[i].playerNo], trickManager.root);
		}
		// Only a non-negative index restores a winner; otherwise trickWinner keeps whatever value
		// it already had.
		if(td.trickWinner >= 0)
			trickWinner = cards[td.trickWinner];
	}
}

[Serializable]
public class TrickData
{
	public int suit;
	public int trickNo;
	public int pointsGainedSoFar;
	public int currentCards;
	public int trickWinner;
	
	public CardData[] cards;
}
