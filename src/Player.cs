/*
 * Seats and drives one player of a four-seat trick game, either the on-screen user or a CPU, in
 * Unity using NGUI grids and tweens. The hand is kept as Card children of a UIGrid sorted by deck
 * number, and the card-logic helpers read that list together with trumpCardsRecordKeeper, a
 * per-player record of cards already seen. For a CPU, PlayCard and PassCards choose cards
 * themselves and move them at once. For the user they enable taps and drag, and onClickedCard,
 * onClickedInvisibleAreaToPlayCard and onClickPassCard finish the move. initPlayer must run after
 * Awake and before any play so the seat number, grid layout and sort are set, and passing
 * completes through repositioning and tween callbacks that end in InvokeAfterFinishedPassingCards.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	/// <summary>
	/// An entry is true once its card raises onCardSelected, or, after resetAndUpdateTrumpCards,
	/// while the card sits in this hand. The logic below treats a false entry as a card still
	/// outstanding with other players.
	/// </summary>
	private bool[] trumpCardsRecordKeeper; // this will keep track of played of cards to find out,
	// which cards are left to play. this will be used by CPU only

	Transform _t;

	Card lastSelectedCard;
	bool isPassingCards;
	List<Card> listOfPassingCards;
	TrickManager trickManager;
	/// <summary>
	/// Set by this object's own third passed card when its tween finishes; the onReposition handler
	/// in onClickPassCard ignores grid repositions until it is true.
	/// </summary>
	bool tempOnRepositionComplete;
	
	public int pointsGainedSoFarInCurrentGame{ set; get; }
	
	public int pointsGainedSoFarInWholeGame{ private set; get; }
	
	public int playerNo{ private set; get; }
	
	public bool isCPU{ private set; get; }

	public bool isTouchEnabled{ private set; get; }
	
	public UIGrid cardsGrid{ private set; get; }
	
	/// <summary>
	/// The seat is not yet assigned, so playerNo stays -1 until initPlayer or loadPlayerData sets
	/// it.
	/// </summary>
	void Awake()
	{	
		_t = transform;
		cardsGrid = _t.FindChild("Cards_Grid").GetComponent<UIGrid>();
		trickManager = TrickManager.SharedInstance ();

		isCPU = false;
		isTouchEnabled = false;
		playerNo = -1;
		pointsGainedSoFarInCurrentGame = 0;
		pointsGainedSoFarInWholeGame = 0;
		trumpCardsRecordKeeper = new bool[Constants.TOTAL_CARDS];
	}

	/// <summary>
	/// The event is static, so every enabled Player records every selected card, and unsubscribing
	/// in OnDisable stops disabled players from still receiving it.
	/// </summary>
	void OnEnable(){
		Card.onCardSelected += Card_onCardSelected;
	}

	void OnDisable(){
		Card.onCardSelected -= Card_onCardSelected;
	}

	void Card_onCardSelected (Card card)
	{
		trumpCardsRecordKeeper[card.cardNoInDeck] = true;
	}

	/// <summary>
	/// Must run after Awake, because it uses cardsGrid and trickManager that Awake looks up.
	/// </summary>
	public void initPlayer(int pPlayerNo, bool pIsCPU)
	{
		playerNo = pPlayerNo;
		isCPU = pIsCPU;
		isTouchEnabled = false;
		lastSelectedCard = null;

		// Odd seats lay their cards out vertically, so cell width and height are swapped to keep
		// the spacing the same along the new axis.
		if (playerNo % 2 != 0)
		{
			cardsGrid.arrangement = UIGrid.Arrangement.Vertical;
			float tempSw = cardsGrid.cellWidth;
			cardsGrid.cellWidth = cardsGrid.cellHeight;
			cardsGrid.cellHeight = tempSw;
		}
		cardsGrid.sorting = UIGrid.Sorting.Custom;
		// Orders the hand by deck number, so cards of one suit sit together and rise in rank;
		// several choices below rely on this order of GetChildList.
		cardsGrid.onCustomSort = (Transform t1, Transform t2) =>
		{
			Card c1 = t1.GetComponent<Card>();
			Card c2 = t2.GetComponent<Card>();
			return (c1.cardNoInDeck.CompareTo(c2.cardNoInDeck));
		};
		
		if (playerNo == Constants.USER_PLAYER_NO)
		{
			//adding touch listener to invisible area, so we can play last selected card.
			UIButton invisibleBtn = trickManager.transform.parent.FindChild("InvisibleTouchToPlayCards").GetComponent<UIButton>();
			// Set replaces any delegate already on the button, so calling initPlayer again does
			// not stack handlers.
			EventDelegate.Set(invisibleBtn.onClick, onClickedInvisibleAreaToPlayCard);
		}
	}
	
	/// <summary>
	/// Snapshot for saving: the record array is cloned so later play does not change saved data,
	/// and each card writes its own CardData.
	/// </summary>
	public PlayerData getPlayerData()
	{
		PlayerData data = new PlayerData ();
		
		data.pointsGainedSoFarInCurrentGame = pointsGainedSoFarInCurrentGame;
		data.pointsGainedSoFarInWholeGame = pointsGainedSoFarInWholeGame;
		data.playerNo = playerNo;
		data.isCPU = isCPU;
		data.isTouchEnabled = isTouchEnabled;
		data.trumpCardsRecordKeeper = trumpCardsRecordKeeper.Clone() as bool[];
		//creating cards
		
		List<Transform> cards = cardsGrid.GetChildList ();
		
		data.cellWidth = cardsGrid.cellWidth;
		
		data.cards = new CardData[cards.Count];
		for (int i=0; i<cards.Count; i++)
			data.cards[i] = cards[i].GetComponent<Card>().getCardData();
		
		return data;
	}

	/// <summary>
	/// The inverse of getPlayerData; unlike that method, it keeps the saved record array itself
	/// rather than a copy.
	/// </summary>
	public void loadPlayerData(PlayerData pd)
	{
		pointsGainedSoFarInCurrentGame = pd.pointsGainedSoFarInCurrentGame;
		pointsGainedSoFarInWholeGame = pd.pointsGainedSoFarInWholeGame;
		playerNo = pd.playerNo;
		isCPU = pd.isCPU;
		isTouchEnabled = pd.isTouchEnabled;
		trumpCardsRecordKeeper = pd.trumpCardsRecordKeeper;
		cardsGrid.cellWidth = pd.cellWidth;

		//creating cards
		for (int i=0; i<pd.cards.Length; i++)
		{
			// Each card is rebuilt at the grid position of the seat stored in its data, then the
			// grid is repositioned once after all are added.
			Card.CreateCard(pd.cards[i].cardNoInDeck, pd.cards[i].playerNo, Constants.cardGridPositions [pd.cards[i].playerNo], cardsGrid.gameObject);
		}
		cardsGrid.repositionNow = true;
		// Restores the user's turn state: drag on, illegal cards dimmed, taps allowed.
		if (playerNo == Constants.USER_PLAYER_NO)
		{
			setDragNdropEnable(true);
			hideUnPlayableCards ();
			isTouchEnabled = true;
		}
		trickManager.pointsLabels [playerNo].text = string.Empty + pointsGainedSoFarInCurrentGame;
	}
	
	/// <summary>
	/// A CPU picks and plays a card immediately; for the user it only enables input and saves, and
	/// the play happens later in onClickedCard or onClickedInvisibleAreaToPlayCard.
	/// </summary>
	public void PlayCard()
	{
		Card cardToPlay = null;
		List<Transform> cards = cardsGrid.GetChildList ();
		if (isCPU)
		{
			if (trickManager.currentTrick.suit == Constants.SUIT.NONE)
			{//CPU have to open the round
				if (trickManager.currentTrick.trickNo == 0)
				{//first game
					 // Takes the first card in the sorted hand, that is the lowest deck number.
					 cardToPlay = cards[0].GetComponent<Card>() ;// two of clubs
				}
				else
				{
					if (!trickManager.isQueenOfSpadeBroken)
					{//checking if Q of spade is in the pack or not
						// Scans spades from the lowest for the first entry not yet marked; only
						// when that entry is above the queen does it try to play that card from
						// the hand, and getCard gives null if it is not held, so the fallback
						// below runs.
						Card queen_of_spade = getCard(Constants.QUEEN_OF_SPADE, cards);
						if(queen_of_spade != null)
						{
							int startIndex = queen_of_spade.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
							int endIndex = startIndex + Constants.TOTAL_CARDS_IN_A_SUIT;
							for (int i=startIndex; i<endIndex; i++)
							{
								if (trumpCardsRecordKeeper[i] == false)
								{
									if (i>queen_of_spade.cardNoInDeck)
										cardToPlay = getCard(i, cards) ;
									break;
								}
							}
						}
					}
					if (cardToPlay == null)
					{
						// Nulls are sorted to the end, so this takes the first real card from the
						// sorted lowest-per-suit list.
						Card[] cardsOfAllSuits = getSortedSmallestCards(cards);
						for (int i=0; i<cardsOfAllSuits.Length && cardToPlay == null; i++)
							if (cardsOfAllSuits[i] != null)
								cardToPlay = cardsOfAllSuits[i];
					}
				}
			}
			else //cpu cant open, see if player have the suit or not
			{
				// A limit of 0 means at least one card of the led suit is held, so the CPU must
				// follow suit.
				if (isPlayerHasCardsMoreThenLimit(trickManager.currentTrick.suit, 0, cards))
				{
					if (trickManager.currentTrick.trickNo == 0)
					{//If in the first round player have suit card, 
						// In trick 0 the lead is a club, so this plays the highest club.
						cardToPlay = getBiggestCardOfSuit(Constants.SUIT.CLUB, cards);
					}
					else
					{
						// If the ace of spades is winning and the queen is still out, the queen is
						// dropped under it when held; getCard yields null otherwise.
						Card trickWinnerCard = trickManager.currentTrick.trickWinner;
						if (trickWinnerCard.cardNoInDeck == Constants.ACE_OF_SPADE && !trickManager.isQueenOfSpadeBroken)
						{
							cardToPlay = getCard(Constants.QUEEN_OF_SPADE, cards) ;
						}
						if (cardToPlay == null)
						{
							// Ducks under the current winner where possible; see
							// getSmallestNearestCard for how the card is chosen.
							cardToPlay = getSmallestNearestCard(trickWinnerCard, cards);
							
							// CPU will exit trick with this card, as no win possibility
							if (trickManager.currentTrick.currentCards == 3)
							{//(smaller card exist && (Not many players have the suit || always take the trick)
								// With three cards already on the table this player plays last; if
								// even the chosen card beats the winner, the trick is lost anyway,
								// so the highest card of the suit goes instead, except the queen
								// of spades, which is swapped for the highest spade below it in
								// the sorted hand.
								if (cardToPlay.getCardNoInSuit() > trickWinnerCard.getCardNoInSuit())
								{
									Card max = getBiggestCardOfSuit(trickManager.currentTrick.suit, cards);
									if (max.cardNoInDeck == Constants.QUEEN_OF_SPADE)
									{
										foreach(Transform card in cards)
										{
											Card c = card.GetComponent<Card>();
											if (c.suit == Constants.SUIT.SPADES && c.cardNoInDeck < max.cardNoInDeck)
											{
												cardToPlay = c;
											}
										}
									}
									else
									{
										cardToPlay = max;
									}
								}
							}
							else
							{
								// Chance to pass Q of spade(Greater card of spate will be played by other player(s)) to next player
								if (cardToPlay.cardNoInDeck == Constants.QUEEN_OF_SPADE)
								{
									// Not last to play and about to lead the queen into the trick,
									// so a held ace or king of spades is played in its place.
									foreach(Transform card in cards)
									{
										Card c = card.GetComponent<Card>();
										if (c.cardNoInDeck == Constants.ACE_OF_SPADE || c.cardNoInDeck == Constants.KING_OF_SPADE)
										{
											cardToPlay = c;
											break;
										}
									}
								}
							}
						}
					}
				}
				else
				{//CPU cant escape, he has to play a card(as Heart may broken)
					// Void in the led suit: the queen of spades is discarded first when still
					// unbroken, except in trick 0.
					if(!trickManager.isQueenOfSpadeBroken && trickManager.currentTrick.trickNo != 0)
					{
						cardToPlay = getCard(Constants.QUEEN_OF_SPADE, cards);
					}
					if (cardToPlay == null)
					{
						// Otherwise the first entry of the sorted highest-per-suit list is
						// discarded.
						Card[] cardsOfAllSuits = getSortedBiggestCards(cards);
						for (int i=0; i<  cardsOfAllSuits.Length && cardToPlay == null; i++)
							if (cardsOfAllSuits[i] != null)
								cardToPlay = cardsOfAllSuits[i];
					}
				}
			}	
			MoveCardToTrickAreaUI (cardToPlay);
		}
		else
		{
			// The user's turn: legal cards are left active, the game is saved, and input is
			// enabled.
			setDragNdropEnable(true);
			hideUnPlayableCards ();
			SaveLoad.Save ();
			isTouchEnabled = true;
		}//end if (isCPU)
	}

	/// <summary>
	/// CPU seats choose three cards and slide them up; the user's seat enables selection and adds a
	/// confirm button that calls onClickPassCard.
	/// </summary>
	public void PassCards()
	{
		if (isCPU)
		{
			//popingup Cards
			listOfPassingCards = new List<Card> (3);
			List<Transform> cards = cardsGrid.GetChildList ();
			// With a high spade and no more than four spades, every spade from the queen up (at
			// most three cards) is chosen.
			if (isAceKingOrQueenOfSpadeExist (cards) && !isPlayerHasCardsMoreThenLimit (Constants.SUIT.SPADES, 4, cards))
			{
				foreach (Transform cardTr in cards)
				{
					Card card = cardTr.GetComponent<Card>();
					if (card.suit == Constants.SUIT.SPADES && card.cardNoInDeck >= Constants.QUEEN_OF_SPADE)
					{
						listOfPassingCards.Add(card);
					}
				}
			}
			if (listOfPassingCards.Count < 3)
			{//search single cards
				// Indexed by suit number; the spade slot is set to a full suit so spades are never
				// taken as a singleton or short suit here.
				int[] suitCount = {getCountOfTheCards(Constants.SUIT.CLUB, cards), getCountOfTheCards(Constants.SUIT.DIAMOND, cards), 
					Constants.TOTAL_CARDS_IN_A_SUIT, getCountOfTheCards(Constants.SUIT.HEART, cards)};
				for (int i=0; i<suitCount.Length; i++)
				{
					if (suitCount[i] == 1 && listOfPassingCards.Count < 3)
					{
						// A suit held once is passed whole.
						listOfPassingCards.Add(getCards (i, cards) [0]);
					}
				}
				
				if (listOfPassingCards.Count < 3)
				{//search suit which have less card(2 or 3)
					// Sorting the counts and skipping those below 2 finds the shortest suit with
					// at least two cards. Example: counts {4,2,13,5} sort to {2,4,5,13},
					// startIndex stays 0, value 2 matches diamonds at index 1, and both diamonds
					// are taken from the top down.
					int[] orginalSuiteCount = suitCount.Clone() as int[];
					System.Array.Sort(suitCount);
					int startIndex = 0;
					foreach(int suitC in suitCount)
						if (suitC < 2)
							startIndex++;
					for (int i=0; i<orginalSuiteCount.Length; i++)
					{
						if (suitCount[startIndex] == orginalSuiteCount[i])
						{
							List<Card> suit = getCards(i, cards);
							for (int j=suit.Count-1; j>=0 && listOfPassingCards.Count < 3;j--)
							{
								listOfPassingCards.Add(suit[j]);
							}
							break;
						}
					}
				}
			}
			if (listOfPassingCards.Count < 3)
			{
				// Any remaining places take the highest card of each suit in suit order, skipping
				// cards already chosen.
				Card[] cardsOfAllSuits = getBiggestCardOfAllSuits(cards);
				for(int i=0; i<cardsOfAllSuits.Length && listOfPassingCards.Count < 3; i++)
				{
					if(cardsOfAllSuits[i] != null && !listOfPassingCards.Contains(cardsOfAllSuits[i]))
					{
						listOfPassingCards.Add(cardsOfAllSuits[i]);
					}
				}
			}
			foreach (Card card in listOfPassingCards)
			{
				slideCardUI(card, true);
			}
		}
		else
		{
			isTouchEnabled = true;
			listOfPassingCards = new List<Card> (3);
			isPassingCards = true;
			//setting up confirmation button
			GameObject btnPrefab = Resources.Load("Button") as GameObject;
			GameObject btnGO = Constants.instantiate(btnPrefab, Vector3.zero, trickManager.root);
			UISprite sp = btnGO.GetComponent<UISprite>();
			sp.depth = 15;
			UIButton btn = btnGO.GetComponent<UIButton>();
			EventDelegate.Set(btn.onClick, onClickPassCard);
		}
	}

	/// <summary>
	/// Clears the record and marks only the cards now in this hand, so the CPU logic counts them as
	/// not outstanding.
	/// </summary>
	public void resetAndUpdateTrumpCards()
	{
		for(int i=0; i<trumpCardsRecordKeeper.Length; i++)
			trumpCardsRecordKeeper[i] = false;
		List<Transform> cards = cardsGrid.GetChildList ();
		//Setting card trumps
		foreach (Transform card in cards)
		{
			int cardNoInDeck = card.GetComponent<Card> ().cardNoInDeck;
			trumpCardsRecordKeeper[cardNoInDeck] = true;
		}
	}

	/// <summary>
	/// Adds this game's points to the running total and clears per-game state; the user's grid
	/// spacing returns to its minimum.
	/// </summary>
	public void OnGameComplete()
	{
		pointsGainedSoFarInWholeGame += pointsGainedSoFarInCurrentGame;
		pointsGainedSoFarInCurrentGame = 0;
		trickManager.pointsLabels [playerNo].text = "0";
		if (playerNo == Constants.USER_PLAYER_NO)
			cardsGrid.cellWidth = Constants.MINIMUM_CARD_GRID_CELL_WIDTH;
		isTouchEnabled = false;
		lastSelectedCard = null;
		isPassingCards = false;
		listOfPassingCards = null;
	}
	
	#region Card Logic methods
	
	/// <summary>
	/// Returns null when no card of the suit is held.
	/// </summary>
	Card getSmallestCardOfSuit(int suit, List<Transform> cards)
	{
		Card smallCard = null;
		foreach(Transform card in cards)
		{
			Card c = card.GetComponent<Card>();
			if (c.suit == suit)
			{
				if (smallCard == null || c.getCardNoInSuit() < smallCard.getCardNoInSuit() )
				{
					smallCard = c;
				}
			}
		}
		return smallCard;
	}
	/// <summary>
	/// Returns null when no card of the suit is held.
	/// </summary>
	Card getBiggestCardOfSuit(int suit, List<Transform> cards)
	{
		Card bigCard = null;
		foreach(Transform card in cards)
		{
			Card c = card.GetComponent<Card>();
			if (c.suit == suit)
			{
				if(bigCard == null || c.getCardNoInSuit() > bigCard.getCardNoInSuit() )
				{
					bigCard = c;
				}
			}
		}
		return bigCard;
	}
	
	/// <summary>
	/// The first card of the suit is always taken, and later ones replace it when below the given
	/// card. In the ascending hand, winner 9 with 3, 7, J gives 7; winner 2 with 5, 8 gives 5.
	/// </summary>
	Card getSmallestNearestCard(Card card, List<Transform> cards)
	{
		Card smallCard = null;
		foreach(Transform c in cards)
		{
			Card cc = c.GetComponent<Card>();
			if(cc.suit == card.suit)
			{
				if(smallCard == null || cc.getCardNoInSuit() < card.getCardNoInSuit() )
				{
					smallCard = cc;
				}
			}
		}
		return smallCard;
	}
	
	/// <summary>
	/// Indexed by suit; a slot stays null when that suit is not held.
	/// </summary>
	Card[] getSmallestCardOfAllSuits(List<Transform> cards)
	{
		Card[] smallCards = new Card[Constants.TOTAL_SUITS];
		foreach(Transform card in cards)
		{
			Card c = card.GetComponent<Card>();
			if(smallCards[c.suit] == null || c.getCardNoInSuit() < smallCards[c.suit].getCardNoInSuit() )
			{
				smallCards[c.suit] = c;
			}
		}
		return smallCards;
	}
	
	/// <summary>
	/// Indexed by suit; a slot stays null when that suit is not held.
	/// </summary>
	Card[] getBiggestCardOfAllSuits(List<Transform> cards)
	{
		Card[] bigCards = new Card[Constants.TOTAL_SUITS];
		foreach(Transform card in cards)
		{
			Card c = card.GetComponent<Card>();
			if(bigCards[c.suit] == null)
			{
				bigCards[c.suit] = c;
			}
			else if (c.getCardNoInSuit() > bigCards[c.suit].getCardNoInSuit())
			{
				bigCards[c.suit] = c;
				
			}
		}
		return bigCards;
	}

	/// <summary>
	/// Orders candidate discards so the first entry is the preferred one: nulls last; in trick 0
	/// hearts and the queen of spades late; cards with no outstanding lower card late; spades early
	/// when trying to get rid of high spades; otherwise by CompareToForGreater.
	/// </summary>
	Card[] getSortedBiggestCards(List<Transform> cardTransforms)
	{
		Card[] cards = getBiggestCardOfAllSuits(cardTransforms);
		System.Array.Sort(cards, (c1, c2) =>
		                  {
			if(c1 == null) return 1;
			if (c2 == null) return -1;
			if(trickManager.currentTrick.trickNo == 0)
			{//first round, avoid hearts and Q of spate
				if (c1.suit == Constants.SUIT.HEART) 
					return 1;
				if (c2.suit == Constants.SUIT.HEART) 
					return -1;
				if (c1.cardNoInDeck== Constants.QUEEN_OF_SPADE) 
					return 1;
				if (c2.cardNoInDeck == Constants.QUEEN_OF_SPADE) 
					return -1;
			}
			if (isTrumpCardForGreater(c1))
				return 1;
			if (isTrumpCardForGreater(c2))
				return -1;
			// The same test PassCards uses: a high spade is held with four or fewer spades.
			if (!trickManager.isQueenOfSpadeBroken && isAceKingOrQueenOfSpadeExist(cardTransforms))
			{
				if (!isPlayerHasCardsMoreThenLimit(Constants.SUIT.SPADES, 4, cardTransforms))
				{//maybe we are trying to pass 3 of 4 spade to other player
					if (c1.suit == Constants.SUIT.SPADES) 
						return -1;
					if (c2.suit == Constants.SUIT.SPADES) 
						return 1;
				}
			}//end if (!trickManager.isQueenOfSpadeBroken)
			return CompareToForGreater(c1,c2, cardTransforms);
		}//end anonymous Comparer method
		);
		return cards;
	}
	
	/// <summary>
	/// Orders candidate leads: nulls last, hearts last while hearts are unbroken, cards no
	/// outstanding card can beat late, then the spade rules, then CompareToForSmaller.
	/// </summary>
	Card[] getSortedSmallestCards(List<Transform> cardTransforms)
	{
		Card[] cards = getSmallestCardOfAllSuits(cardTransforms);
		System.Array.Sort(cards, (c1, c2) =>
		                  {
			if (c1 == null) return 1;
			if (c2 == null) return -1;
			if(!trickManager.isHeartBroken)
			{
				if (c1.suit == Constants.SUIT.HEART) 
					return 1;
				if (c2.suit == Constants.SUIT.HEART) 
					return -1;
			}
			if (isTrumpCardForSmaller(c1))
				return 1;
			if (isTrumpCardForSmaller(c2))
				return -1;
			// While the queen is out, spades are held back if a high spade is held and spades are
			// short, and led early if no high spade is held.
			if (!trickManager.isQueenOfSpadeBroken)
			{
				if (isAceKingOrQueenOfSpadeExist(cardTransforms))
				{
					if (!isPlayerHasCardsMoreThenLimit(Constants.SUIT.SPADES, 4, cardTransforms))
					{//maybe we are trying to pass 3 of 4 spade to other player, so always dot play spade, 
						//unless its the last card
						if (c1.suit == Constants.SUIT.SPADES) 
							return 1;
						if (c2.suit == Constants.SUIT.SPADES) 
							return -1;
					}//else make spade bigger-cards easily playable
				}
				else
				{//no spade card like K or A or Q, make smallest spade cards like 7,8,9 easily playable
					if (c1.suit == Constants.SUIT.SPADES) 
						return -1;
					if (c2.suit == Constants.SUIT.SPADES) 
						return 1;
				}
			}//end if (!trickManager.isQueenOfSpadeBroken)
			return CompareToForSmaller(c1, c2);
		}//end anonymous Comparer method
		);
		return cards;
	}

	/// <summary>
	/// True when no unmarked card of the suit ranks above this card, so leading it would win the
	/// trick. Example: holding the king with the ace already marked gives true.
	/// </summary>
	bool isTrumpCardForSmaller(Card card)
	{
		int start = card.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		int end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		for (int i=start; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false && card.cardNoInDeck < i)
				return false;
		}
		return true;
	}
	/// <summary>
	/// True when no unmarked card of the suit ranks below this card.
	/// </summary>
	bool isTrumpCardForGreater(Card card)
	{
		int start = card.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		int end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		for (int i=start; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false && card.cardNoInDeck > i)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Ratio of outstanding cards above each card to all outstanding cards in its suit; the larger
	/// ratio sorts first, and ties never return 0 for distinct cards.
	/// </summary>
	int CompareToForSmaller(Card c1, Card c2)
	{
		if (c1.cardNoInDeck == c2.cardNoInDeck)
			return 0;//equal
		
		int start = c1.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		int end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		int totalCards = 0;
		int cardsRemaningInSuit = 0;
		for (int i=c1.cardNoInDeck-1; i>=start; i--)
			totalCards = (trumpCardsRecordKeeper[i] == true) ? totalCards : totalCards+1;
		for (int i=c1.cardNoInDeck+1; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
				++cardsRemaningInSuit;
			}
		}
		// The callers test isTrumpCardForSmaller first, so each card here has at least one
		// unmarked card above it and totalCards is never 0. Example: two outstanding below and six
		// above give 6/8 = 0.75.
		float card1Ratio = (float) cardsRemaningInSuit / totalCards;
		
		start = c2.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		totalCards = 0;
		cardsRemaningInSuit = 0;
		for (int i=c2.cardNoInDeck-1; i>=start; i--)
			totalCards = (trumpCardsRecordKeeper[i] == true) ? totalCards : totalCards+1;
		for (int i=c2.cardNoInDeck+1; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
				++cardsRemaningInSuit;
			}
		}
		float card2Ratio = (float) cardsRemaningInSuit / totalCards;
		
		return (card1Ratio > card2Ratio) ? -1 : 1;
	}
	
	/// <summary>
	/// The mirror of CompareToForSmaller: the ratio counts outstanding cards below, so cards most
	/// likely to be beaten sort first.
	/// </summary>
	int CompareToForGreater(Card c1, Card c2, List<Transform> cardTransforms)
	{
		if (c1.cardNoInDeck == c2.cardNoInDeck)
			return 0;//equal
		
		int start = c1.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		int end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		int totalCards = 0;
		int cardsRemaningInSuit = 0;
		for (int i=c1.cardNoInDeck-1; i>=start; i--)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
				++cardsRemaningInSuit;
			}
		}
		for (int i=c1.cardNoInDeck+1; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
			}
		}
		float card1Ratio = (float) cardsRemaningInSuit / totalCards;
		
		start = c2.suit * Constants.TOTAL_CARDS_IN_A_SUIT;
		end = start + Constants.TOTAL_CARDS_IN_A_SUIT;
		totalCards = 0;
		cardsRemaningInSuit = 0;
		for (int i=c2.cardNoInDeck-1; i>=start; i--)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
				++cardsRemaningInSuit;
			}
		}
		for (int i=c2.cardNoInDeck+1; i<end; i++)
		{
			if (trumpCardsRecordKeeper[i] == false)
			{
				++totalCards;
			}
		}
		float card2Ratio = (float) cardsRemaningInSuit / totalCards;
		// On equal ratios the card from the suit with fewer cards in hand sorts first; the result
		// is never 0 for distinct cards.
		if (card1Ratio == card2Ratio)
		{
			return (getCountOfTheCards(c1.suit, cardTransforms) > getCountOfTheCards(c2.suit, cardTransforms)) ? 1 : -1;
		}
		return (card1Ratio > card2Ratio) ? -1 : 1;
	}

	bool isSuitExist(int suit, List<Transform> cards)
	{
		foreach (Transform card in cards)
		{
			if (card.GetComponent<Card>().suit == suit)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns null when the card is not in the list.
	/// </summary>
	Card getCard(int cardNoInDeck, List<Transform> cards)
	{
		Card card = null;
		foreach(Transform trans in cards)
		{
			if (trans.GetComponent<Card>().cardNoInDeck == cardNoInDeck)
			{
				card = trans.GetComponent<Card>();
				break;
			}
		}
		return card;
	}
	/// <summary>
	/// Keeps list order, so with the sorted hand the last entry is the highest of the suit.
	/// </summary>
	List<Card> getCards(int suit, List<Transform> cards)
	{
		List<Card> sCards = new List<Card>();
		foreach (Transform trans in cards)
		{
			Card card = trans.GetComponent<Card>();
			if (card.suit == suit)
			{
				sCards.Add(card);
			}
		}
		return sCards;
	}

	/// <summary>
	/// Returns the seat that receives this player's passed cards. ACROSS maps 0 to 2, 1 to 3, 2 to
	/// 0 and 3 to 1; any other value keeps this player's own seat.
	/// </summary>
	int getPlayerNoToPassCards()
	{
		int result = playerNo;
		switch (trickManager.passCards)
		{
		case Constants.PASS_CARDS.LEFT:
			--result;
			if (result < 0) result = 3;
			break;
		case Constants.PASS_CARDS.RIGHT:
			++result;
			result %= Constants.TOTAL_PLAYERS;
			break;
		case Constants.PASS_CARDS.ACROSS:
			result = (result < 2) ? result + 2 : result % 2;
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Dims and locks the cards the user may not play in the current trick; cards left untouched
	/// stay as they were.
	/// </summary>
	void hideUnPlayableCards(){
		Trick trick = trickManager.currentTrick;
		List<Transform> cards = cardsGrid.GetChildList ();
		if (trick.suit == Constants.SUIT.NONE)
		{
			if (trick.trickNo == 0)
			{
				// Opening trick 0: only the first card in the sorted hand stays playable.
				for(int i=1; i<cards.Count; i++){
					cards[i].GetComponent<Card>().setCardState(false);
					cards[i].GetComponent<CardDragNdrop>().enabled = false;
				}
			}
			else
			{
				// Leading with hearts unbroken: hearts sort last, so they are switched off from
				// the end until a non-heart is met; if the first card is already a heart the hand
				// is all hearts and nothing is switched off.
				if(!trickManager.isHeartBroken && cards[0].GetComponent<Card>().suit != Constants.SUIT.HEART)
				{
					for(int i=cards.Count-1; i>=0; i--){
						Card card = cards[i].GetComponent<Card>();
						if (card.suit != Constants.SUIT.HEART)
							break;
						cards[i].GetComponent<CardDragNdrop>().enabled = false;
						card.setCardState(false);
					}
				}
			}
		}
		else
		{
			// Holding the led suit: every other suit is switched off.
			if (isSuitExist(trick.suit, cards))
			{
				foreach(Transform trans in cards)
				{
					Card card = trans.GetComponent<Card>();
					if (card.suit != trick.suit) 
					{
						trans.GetComponent<CardDragNdrop>().enabled = false;
						card.setCardState(false);
					}
				}
			}
			else if (trick.trickNo == 0)
			{//if first game and we dont have the suit, we cant play lower value of heart or Q of spate
				// Void in trick 0: hearts and the queen of spades are switched off.
				foreach(Transform trans in cards)
				{
					Card card = trans.GetComponent<Card>();
					if (card.isEqual(Constants.QUEEN_OF_SPADE) || card.suit == Constants.SUIT.HEART)
					{
						trans.GetComponent<CardDragNdrop>().enabled = false;
						card.setCardState(false);
					}
				}
			}
		}
	}

	bool isAceKingOrQueenOfSpadeExist(List<Transform> tranforms)
	{
		foreach (Transform tr in tranforms)
		{
			Card card = tr.GetComponent<Card>();
			if (card.suit == Constants.SUIT.SPADES) 
			{
				if(card.cardNoInDeck == Constants.ACE_OF_SPADE ||
				   card.cardNoInDeck == Constants.KING_OF_SPADE ||
				   card.cardNoInDeck== Constants.QUEEN_OF_SPADE)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// True once the count of the suit exceeds cardLimit, returning as soon as that happens.
	/// </summary>
	bool isPlayerHasCardsMoreThenLimit(int suit, int cardLimit, List<Transform> tranforms)
	{
		int count = 0;
		foreach (Transform tr in tranforms) 
		{
			Card card = tr.GetComponent<Card>();
			if (card.suit == suit) 
			{
				++count;
			}
			if(count > cardLimit)
				return true;
		}
		return false;
	}

	int getCountOfTheCards(int suit, List<Transform> tranforms)
	{
		int count = 0;
		foreach (Transform tr in tranforms) 
		{
			Card card = tr.GetComponent<Card>();
			if (card.suit == suit) 
				++count;
		}
		return count;
	}

	#endregion

	#region UI methods
	
	/// <summary>
	/// New cards start at the grid origin and are placed by the next reposition.
	/// </summary>
	public void AddCard(int pCardNoInDeck)
	{
		Card.CreateCard(pCardNoInDeck, playerNo, Vector3.zero, cardsGrid.gameObject);
		cardsGrid.repositionNow = true;
	}

	void onClickPassCard()
	{
		// Acts only with exactly three cards chosen; any other count leaves the button in place.
		if (listOfPassingCards.Count == 3)
		{
			isTouchEnabled = isPassingCards = false;
			tempOnRepositionComplete = false;
			// UIButton.current is the confirm button that raised this click.
			Destroy(UIButton.current.gameObject);
			//reposition may be required if the cards are already passed to the player.
			cardsGrid.onReposition = () =>
			{
				// Repositions before this object's third passed card has landed are ignored; the
				// handler clears itself on the first one that passes.
				if (!tempOnRepositionComplete)
					return;
				cardsGrid.onReposition = null;
				SpringPosition sp = null;
				foreach (Card card in listOfPassingCards)
				{
					SpringPosition s = card.GetComponent<SpringPosition>();
					if ( s != null && s.enabled)
						sp = s;
				}
				// If a received card is still springing into place, sliding waits for it to
				// finish, so the slide starts from the settled position.
				if (sp)
				{
					sp.onFinished = () =>
					{
						sp.onFinished = null;
						foreach (Card card in listOfPassingCards)
							slideCardUI(card, true);
						Invoke("InvokeAfterFinishedPassingCards", Constants.TIME_TO_START_GAME_AFTER_PASSING_CARDS);
					};
				}
				else
				{
					foreach (Card card in listOfPassingCards)
						slideCardUI(card, true);
					Invoke("InvokeAfterFinishedPassingCards", Constants.TIME_TO_START_GAME_AFTER_PASSING_CARDS);
				}

			};
			// Every seat sends its chosen cards; the list of the seat passing to the user replaces
			// this list, so the later slides and InvokeAfterFinishedPassingCards act on the cards
			// the user received.
			foreach (Player player in trickManager.players)
			{
				int toPlayerNo = player.getPlayerNoToPassCards();
				if(toPlayerNo == Constants.USER_PLAYER_NO)
				{
					listOfPassingCards = player.listOfPassingCards;
				}
				player.passCardsToPlayerUI(toPlayerNo);
			}
			
		}
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it stops the game from starting after passing.
	/// </summary>
	void InvokeAfterFinishedPassingCards()
	{
		foreach (Card card in listOfPassingCards)
			slideCardUI(card, false);
		trickManager.OnGameStart();
		trickManager.DoNextTurn ();
	}

	public void setDragNdropEnable(bool isEnable){
		List<Transform> tempCards = cardsGrid.GetChildList();
		foreach(Transform card in tempCards){
			card.GetComponent<CardDragNdrop>().enabled = isEnable;
		}
	}

	/// <summary>
	/// Only the third card asks the receiving grid to reposition, so one reposition happens per
	/// seat after all its cards land.
	/// </summary>
	void passCardsToPlayerUI(int playerTo)
	{
		int count = 1;
		foreach (Card card in listOfPassingCards)
		{
			card.playerNo = playerTo;
			bool reposition = false;
			if (count == 3)
			{
				reposition = true;
			}
			MoveCardToAnotherPlayer (card, playerTo, reposition);
			++count;
		}
	}
	
	/// <summary>
	/// While passing, a tap toggles a card in or out of the three-card selection. Otherwise the
	/// first tap raises a card, a tap on another card moves the selection, and a second tap on the
	/// raised card plays it.
	/// </summary>
	public void onClickedCard()
	{
		if (isTouchEnabled)
		{
			Card card = UIButton.current.gameObject.GetComponent<Card> ();
			if (isPassingCards)
			{
				if (listOfPassingCards.Contains(card))
				{
					listOfPassingCards.Remove (card);
					slideCardUI (card, false);
				}
				else if(listOfPassingCards.Count >=3)
				{
					Debug.Log("Already three cards selected.");
				}
				else
				{
					listOfPassingCards.Add (card);
					slideCardUI (card);
				}
				
			}
			else if(lastSelectedCard)
			{
				if (lastSelectedCard == card)
				{
					MoveCardToTrickAreaUI (card);
					OnUserCardPlayed();
				}
				else
				{
					slideCardUI(lastSelectedCard, false);
					slideCardUI (card);
					lastSelectedCard = card;
				}
			}
			else
			{
				lastSelectedCard = card;
				slideCardUI(card);
			}
		}
	}
	
	public void onClickedInvisibleAreaToPlayCard()
	{
		if (lastSelectedCard)
		{
			MoveCardToTrickAreaUI(lastSelectedCard);
			OnUserCardPlayed();
		}
	}

	/// <summary>
	/// Ends the user's turn: all cards return to their normal state with drag disabled until
	/// PlayCard enables it again.
	/// </summary>
	public void OnUserCardPlayed()
	{
		isTouchEnabled = false;
		lastSelectedCard = null;
		List<Transform> cards = cardsGrid.GetChildList ();
		foreach (Transform card in cards){
			card.GetComponent<Card>().setCardState(true);
			card.GetComponent<CardDragNdrop>().enabled = false;
		}
	}
	
	/// <summary>
	/// Direction follows the seat that owns the card: seat 0 moves up, 1 right, 2 down, any other
	/// left.
	/// </summary>
	public void slideCardUI(Card card, bool isUp = true)
	{
		int slideBy = Constants.selectedCardPosDif;
		int vaue = slideBy * (isUp ? 1 : -1);

		Vector2 pos = card.transform.localPosition;
		switch (card.playerNo)
		{
		case 0:
			pos.y += vaue;
			// For seat 0 the position is clamped to 0..slideBy, so repeated raises or lowers never
			// drift past one step.
			pos.y = Mathf.Clamp(pos.y, 0, slideBy);
			break;
		case 1:
			pos.x += vaue;
			break;
		case 2:
			pos.y -= vaue;
			break;
		default:
			pos.x -= vaue;
			break;
		}
		card.AnimateCard (pos, Constants.TIME_TO_ANIMATE_SELECTED_CARD, false);
		SoundController.SharedController ().PlayFX (SoundController.SharedController ().CardPickSound);
	}
	
	/// <summary>
	/// Takes the card out of the grid, moves it under the trick root, resizes it and animates it to
	/// this seat's spot in the trick area.
	/// </summary>
	public void MoveCardToTrickAreaUI(Card card)
	{
		if (playerNo == Constants.USER_PLAYER_NO)
		{
			// The fewer cards remain, the wider the spacing gets. Example: with 10 cards still in
			// the grid before removal, 8 is added; the result is clamped between the default width
			// and the card's width.
			cardsGrid.cellWidth += 13 - cardsGrid.GetChildList().Count + 5;
			cardsGrid.cellWidth = Mathf.Clamp(cardsGrid.cellWidth, Constants.MINIMUM_CARD_GRID_CELL_WIDTH, Constants.CARD_SIZE_WIDTH);
		}
		cardsGrid.RemoveChild(card.transform);
		// Removes any SpringPosition on the card so it does not compete with the animation that
		// follows.
		Destroy(card.GetComponent<SpringPosition>());
		card.transform.parent = trickManager.root.transform;
		card.setCardSize (true);
		card.AnimateCard (Constants.trickAreaPositions [playerNo], Constants.TIME_TO_MOVE_CARD_TO_TRICK_AREA, true);
		SoundController.SharedController ().PlayFX (SoundController.SharedController ().CardPlaySound);
	}
	
	/// <summary>
	/// The card travels under the trick root and joins the receiving grid only when the tween ends.
	/// </summary>
	public void MoveCardToAnotherPlayer(Card card, int toPlayerNo, bool reposition)
	{
		cardsGrid.RemoveChild(card.transform);
		Destroy(card.GetComponent<SpringPosition>());
		card.transform.parent = trickManager.root.transform;
       
		TweenPosition tw =  TweenPosition.Begin(card.gameObject, Constants.TIME_TO_MOVE_CARD_TO_USER_AREA, Constants.cardGridPositions[toPlayerNo]);
		tw.method = UITweener.Method.EaseInOut; 
		// When the user gives or receives the card, it rotates edge-on, calls setupCardUI at that
		// point and then rotates back.
		if (playerNo == Constants.USER_PLAYER_NO || toPlayerNo == Constants.USER_PLAYER_NO)
		{
            TweenRotation twr = TweenRotation.Begin(card.gameObject, 0.4f, Quaternion.Euler(new Vector3(0, 90, 0)));
            EventDelegate ed = EventDelegate.Set(twr.onFinished, () =>
            {
                card.setupCardUI();
                TweenRotation.Begin(card.gameObject, 0.2f, Quaternion.Euler(Vector3.zero));
            });
			// oneShot removes each callback after it fires, so a later tween on the same card does
			// not rerun it.
			ed.oneShot = true;
		}
		// On arrival the card is parented to the target grid; for the last card, that grid
		// repositions and this object's tempOnRepositionComplete is set.
		EventDelegate eDelegate = EventDelegate.Set(tw.onFinished, () => {
			//setting back original card parent
			card.transform.parent = trickManager.players[toPlayerNo].cardsGrid.transform;
			if (reposition)
			{
				trickManager.players[toPlayerNo].cardsGrid.repositionNow = true;
				tempOnRepositionComplete = true;
			}
		});
		eDelegate.oneShot = true;
	}

	/// <summary>
	/// Adds the trick's points to this game's score and moves every card of the trick toward this
	/// player's position.
	/// </summary>
	public void RecieveTrick(Trick trick)
	{
		pointsGainedSoFarInCurrentGame += trick.pointsGainedSoFar;
		if (trick.pointsGainedSoFar > 0)
		{
			UILabel label = trickManager.pointsLabels[playerNo];
			label.text = string.Empty + pointsGainedSoFarInCurrentGame;
			TweenScale ts = TweenScale.Begin(label.gameObject, 0.3f, new Vector2(1.5f, 1.5f));
            // Pulses the score label by scaling it to 1.5 and playing the tween back when it
            // finishes.
            ts.SetOnFinished(new EventDelegate.Callback(() => { ts.PlayReverse(); }));
		}
		foreach(Card card in trick.cards) 
		{
			card.moveNdestroy (transform.position, 1);
		}
		SoundController.SharedController ().PlayFX (SoundController.SharedController ().CardReceiveSound);
	}
	
	#endregion
}
