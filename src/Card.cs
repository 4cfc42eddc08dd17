/*
 * Represents one playing card as a UI object numbered 0 to 51, where the suit is the number
 * divided by 13 and the rank within the suit is the remainder. CreateCard instantiates the prefab,
 * sets the number and owner, then calls setupCardUI, which chooses size, clickability and sprite
 * from the owner. AnimateCard and moveNdestroy start iTween moves whose completion callbacks,
 * named by string, reach onCardAnimationCompleted or destroy; the first raises the static
 * onCardSelected event, the second starts the next turn for the user's cards. CardData is a
 * serializable copy of the number and owner.
 */
using UnityEngine;

[System.Serializable]
public class CardData
{
	public int cardNoInDeck;
	public int playerNo;

	public CardData (int cardNoInDeck, int playerNo)
	{
		this.cardNoInDeck = cardNoInDeck;
		this.playerNo = playerNo;
	}
}

public class Card : MonoBehaviour
{
	private UISprite sprite;
	private UIButton button;
	private Transform _t;
	
	public float weightage;

	/// <summary>
	/// -1 is the value until CreateCard assigns a real card number.
	/// </summary>
	public int cardNoInDeck = -1;
	public int suit {
		get {
			// Example: 36 / 13 = 2, which is SUIT.SPADES.
			return cardNoInDeck / Constants.TOTAL_CARDS_IN_A_SUIT;
		}
	}
	public int playerNo {
		get;
		set;
	}

	public delegate void OnCardSelected(Card card);
	public static event OnCardSelected onCardSelected;

	void Awake ()
	{
		sprite = GetComponent<UISprite>();
		button = GetComponent<UIButton>();
		_t = transform;
		playerNo = -1;
	}

	public bool isGreater(Card card) {
		if(card == null)
			return false;
		// cards are dependent first on suit then on the number.
		if(suit == card.suit)
		{
			return cardNoInDeck > card.cardNoInDeck;
		}
		// A card of another suit never counts as greater, so across suits both a.isGreater(b) and
		// b.isGreater(a) are false.
		return false;
	}

	public bool isEqual(Card card) {
		if(card == null)
			return false;
		return cardNoInDeck == card.cardNoInDeck;
	}

	public bool isEqual(int cardNo){
		return cardNoInDeck == cardNo;
	}
	/// <summary>
	/// Gets the card data.
	/// </summary>
	/// <returns>The card data.</returns>
	public CardData getCardData() {
		return new CardData(cardNoInDeck, playerNo);
	}

	public int getPoint() {
		// Each heart scores 1 and the queen of spades 13, so a full deck holds 26 points; every
		// other card scores 0.
		if(suit == Constants.SUIT.HEART) {
			return Constants.POINT_HEART;
		} else if(cardNoInDeck == Constants.QUEEN_OF_SPADE)
			return Constants.POINT_QUEEN_OF_SPADE_CONTAIN;
		return 0;
	}

	public int getCardNoInSuit() {
		// Example: 36 % 13 = 10, the queen's place in spades, with 0 as the two and 12 as the ace.
		return cardNoInDeck % Constants.TOTAL_CARDS_IN_A_SUIT;
	}

	public static Card CreateCard( int pCardNoInDeck, int pPlayerNo, Vector2 position, GameObject parent)
	{
		GameObject prefab = Resources.Load("Card_Prefab") as GameObject;
		GameObject cardObj = Constants.instantiate(prefab, position, parent);
		Card card = cardObj.GetComponent<Card>();
		card.cardNoInDeck = pCardNoInDeck;
		// playerNo must be set before setupCardUI, which reads it; these assignments override the
		// -1 that Awake set during instantiation.
		card.playerNo = pPlayerNo;
		card.setupCardUI();
		// Depth follows the card number, so higher-numbered cards draw above lower ones.
		card.sprite.depth = card.cardNoInDeck;
		return card;
	}

	public void setupCardUI() {
		bool isSmallCard = true;
		if(playerNo == Constants.USER_PLAYER_NO){
			isSmallCard = false;
			// Only the user's cards get a click handler and can be tapped or dragged; a card passed away
			// loses them below.
			EventDelegate.Callback callback = new EventDelegate.Callback (TrickManager.SharedInstance ().players [Constants.USER_PLAYER_NO].onClickedCard);
			EventDelegate.Set (button.onClick, callback);
			GetComponent<BoxCollider>().enabled = true;
			button.enabled = true;
		}
		else{
			button.onClick.Clear ();
			button.enabled = false;
			GetComponent<BoxCollider>().enabled = false;
		}
		setCardSize (isSmallCard);
		// The sprite name is the card number as decimal text, e.g. "36".
		string cardName = string.Empty + cardNoInDeck;

		button.normalSprite = cardName;
		sprite.spriteName = cardName;
	}

	public void setCardSize(bool isSmall) {
		if(isSmall) {
			// Other players' cards are drawn at 120 by 150 instead of 150 by 188.
			sprite.width = Constants.CARD_SIZE_WIDTH - 30;
			sprite.height = Constants.CARD_SIZE_HEIGHT - 38;
		}  else {
			sprite.width = Constants.CARD_SIZE_WIDTH;
			sprite.height = Constants.CARD_SIZE_HEIGHT;
		}
	}

	public void setCardState(bool isNormal) {
		button.enabled = isNormal;
		if(isNormal)
			button.SetState (UIButtonColor.State.Normal,true);
		else 
			button.SetState (UIButtonColor.State.Disabled,true);
	}

	public void destroy() {
		iTween.Stop (gameObject);
		// Removing one of the user's cards starts the next turn before the object goes away.
		if(playerNo == Constants.USER_PLAYER_NO)
			TrickManager.SharedInstance().DoNextTurn();
		Destroy(gameObject);
	}

	public void AnimateCard( Vector2 position,  float timeToMove = 0, bool onComplete = false )
	{
		// A zero or negative time snaps the card into place with no tween and no completion event.
		if (timeToMove > 0) {
			iTween.Stop (gameObject);

			if (onComplete) 
			{
				iTween.MoveTo (gameObject, iTween.Hash ("x", position.x, "y", position.y, "easeType", 
					iTween.EaseType.easeOutQuart, "time", timeToMove, "onComplete", "onCardAnimationCompleted","islocal", true));
			}
			else 
			{
				iTween.MoveTo (gameObject, iTween.Hash ("x", position.x, "y", position.y, "easeType", 
					iTween.EaseType.easeInOutExpo, "time", timeToMove, "islocal", true));
			}
			
			if(onComplete)
			{
				// Flip: turn to 180 degrees over 10% of the move time, then in the finished
				// handler show the face sprite, turn back over 20% of the time and set depth to
				// the trick's current card count; oneShot keeps the handler from running again.
				TweenRotation trCard = TweenRotation.Begin (gameObject, timeToMove * 0.1f, Quaternion.Euler (new Vector3 (0, 180, 0)));
				EventDelegate.Set (trCard.onFinished, delegate () {
					sprite.spriteName = string.Empty + cardNoInDeck;
					TweenRotation.Begin (gameObject, timeToMove * 0.2f, Quaternion.Euler (Vector3.zero));
					sprite.depth = TrickManager.SharedInstance ().currentTrick.currentCards;
				}).oneShot = true;
			}
		}
		else
			_t.localPosition = position;
	}

	public void moveNdestroy( Vector2 position,  float timeToMove)
	{
		// iTween calls destroy by name when the move ends; unlike AnimateCard this omits islocal,
		// so the target is in world coordinates.
		iTween.MoveTo (gameObject, iTween.Hash ("x", position.x, "y", position.y, "easeType", iTween.EaseType.easeInOutExpo, "time", timeToMove, "onComplete", "destroy"));
	}

	public void onCardAnimationCompleted()
	{
		// The static event is null until a listener subscribes, hence the check.
		if(onCardSelected != null)
			onCardSelected (this);
	}
}
