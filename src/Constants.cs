/*
 * Holds shared values for a four-player, 52-card game and one helper that parents a new object and
 * resets its local transform. Card numbers run in suit blocks of 13: clubs 0–12, diamonds 13–25,
 * spades 26–38, hearts 39–51, each from two up to ace, which is why ACE_OF_SPADE is 38 and
 * TWO_OF_CLUB is 0.
 */
using UnityEngine;

public static class Constants
{
	public struct SUIT
	{
		public const int NONE = -1;
		public const int CLUB = 0;
		public const int DIAMOND = 1;
		public const int SPADES = 2;
		public const int HEART = 3;
	}
	public struct PASS_CARDS
	{
		public const int NONE = -1;
		public const int LEFT = 0;
		public const int RIGHT = 1;
		public const int ACROSS = 2;
		public const int NO_EXCHANGE = 3;
	}

	/// <summary>
	/// Player 0 is the user; both position arrays are indexed by player number, with the user's
	/// entry at the bottom of the screen.
	/// </summary>
	public const int USER_PLAYER_NO = 0;

	public const int TOTAL_PASSING_OF_CARDS = 4;
	public const int TOTAL_PLAYERS = 4;
	public const int TOTAL_CARDS = 52;
	public const int TOTAL_SUITS = 4;
	public const int TOTAL_CARDS_IN_A_SUIT = 13;
	public const int TOTAL_TRICKS = TOTAL_CARDS_IN_A_SUIT;

	public const float TIME_TO_MOVE_CARD_TO_TRICK_AREA = 0.85f;
	public const float TIME_TO_MOVE_CARD_TO_USER_AREA = 1f;
	public const float TIME_TO_START_GAME_AFTER_PASSING_CARDS = 1.5f;
	public const float TIME_TO_ANIMATE_SELECTED_CARD = 0.3f;
	public const float TIME_Delay_TO_DEAL_CARDS = 0.5f;
	public const float TIME_TO_DEAL_CARDS = 0.05f;


	/// <summary>
	/// Unlike the others this is a mutable static field, so code can change it at run time.
	/// </summary>
	public static int TOTAL_POINTS = 100;
	public const int POINT_HEART = 1;
	public const int POINT_QUEEN_OF_SPADE_CONTAIN = 13;

	public const string PREFS_KEY_IS_GAME_SAVED= "IsGameSaved";
	public const int ACE_OF_SPADE = 38;
	public const int KING_OF_SPADE = 37;
	public const int QUEEN_OF_SPADE = 36;
	public const int JACK_OF_SPADE = 35;
	public const int TWO_OF_CLUB = 0;
	public const int CARD_SIZE_WIDTH = 150;
	public const int CARD_SIZE_HEIGHT = 188;
	public const int MINIMUM_CARD_GRID_CELL_WIDTH = 45;
	public const int selectedCardPosDif = 30;

	public static Vector2[] cardGridPositions = new Vector2[] {
		new Vector2( 0f, -350f),
		new Vector2( -750f, 0f),
		new Vector2( 0f, 900f),
		new Vector2( 750f, 0f)  };


	public static Vector2[] trickAreaPositions = new Vector2[] {
		new Vector2( 0.0f, -75.2f), 
		new Vector2( -60f, 0.0f),
		new Vector2( 0.0f,  75.2f), 
		new Vector2(  60f, 0.0f)
	};

	public static string getNameOfSuit( int suit)
	{
		switch (suit) {
		case SUIT.CLUB: return "Club";
		case SUIT.DIAMOND: return "Diamond";
		case SUIT.SPADES: return "Spades";
		// Any unmatched value, including SUIT.NONE, yields "Heart".
		default: return "Heart";
		}
	}

	static public GameObject instantiate(GameObject prefab, Vector3 position, GameObject parent) {		
		GameObject go = GameObject.Instantiate (prefab);
		Transform _t = go.transform;
		_t.parent = parent.transform;
		// Card passes a Vector2 here, which converts to a Vector3 with z of 0.
		_t.localPosition = position;
		_t.localRotation = Quaternion.identity;
		_t.localScale = Vector3.one;
		return go;
	}
}
