/*
 * Runs one table of the card game: it deals shuffled cards to players it creates itself, advances
 * turns as cards are played and hands each finished trick to its winner. Card selections arrive
 * through the static Card.onCardSelected event, which moves the turn on, while DoNextTurn and
 * OnGameComplete close each round of tricks. startGame then either ends the whole game or rotates
 * the card-passing mode and deals again. The flags, turn, trick and player states can be captured
 * into TrickManagerData and restored, which Start uses to resume a saved game instead of dealing.
 */
using System;
using UnityEngine;


public class TrickManager : MonoBehaviour {
	
	
	public UISprite[] avatars;
	/// <summary>
	/// Set in Awake to the latest instance; SharedInstance returns it, so it refers to whichever
	/// table woke most recently.
	/// </summary>
	static public TrickManager trickManager = null;
	/// <summary>
	/// Cycles through the values below TOTAL_PASSING_OF_CARDS; each new deal adds one and wraps, so
	/// Awake's NONE is never the mode used for the first fresh deal.
	/// </summary>
	public int passCards{get;private set;}
	public GameObject Player_Prefab;
	public Player[] players{get;private set;}
	public UILabel[] pointsLabels;
	public Transform gameResultDialogue;
	public Transform positionOfPlayerCards;
	public Transform optionsMenu;
	public UILabel titleOfResultDialogue;
	public GameObject[] fireworksParticles;
	
	public bool isHeartBroken=false,isQueenOfSpadeBroken = false,canAnybodyShotTheMoon = true;
	public Trick currentTrick; 
	/// <summary>
	/// Index of the player who must act next; -1 after OnGameStart if no hand starts with the two
	/// of clubs.
	/// </summary>
	private int currentTurn;
	public GameObject root;

	/// <summary>
	/// The deck as card numbers 0 to TOTAL_CARDS-1; after shuffling, each player owns one
	/// contiguous, sorted block of TOTAL_CARDS_IN_A_SUIT entries.
	/// </summary>
	private int[] rawCardNos;
	private int currentDealtCardIterator;
	private int currentParticlePlaying;


	public delegate void ActionDelegate (TrickManager manager);
	/// <summary>
	/// Static, so subscribers stay attached across table instances and fire for whichever table
	/// ends a game.
	/// </summary>
	public static event ActionDelegate OnGameEndAction;


	// Use this for initialization
	void Awake () {
		
		trickManager  = this;



		
		currentTrick = new Trick ();
		Constants.cardGridPositions [Constants.USER_PLAYER_NO] = positionOfPlayerCards.localPosition;

		
		string[] avatarsArray = new string[6]{"1","2","3","4","5","6"};
		// Shuffling the six names gives each seat a random, distinct avatar sprite.
		avatarsArray = ShuffleArray (avatarsArray);

		players = new Player[Constants.TOTAL_PLAYERS];
		for(int playerIterator = 0; playerIterator< Constants.TOTAL_PLAYERS; playerIterator++)
		{
			// Players are placed at their entries in Constants.cardGridPositions, so the user's
			// entry must be set from positionOfPlayerCards first.
			Player p = Constants.instantiate(Player_Prefab,Constants.cardGridPositions[playerIterator],root).GetComponent<Player>();

			// Only the first player is controlled by the user, the other 3 are AIs..
			bool isCPU = true;
			if(playerIterator==Constants.USER_PLAYER_NO)
			{
				isCPU=false;
			}
			
			p.initPlayer(playerIterator,isCPU);
			players[playerIterator] = p;

			if(avatars[playerIterator]!=null)
				avatars[playerIterator].spriteName = avatarsArray[playerIterator];
		}
		
		rawCardNos = new int[Constants.TOTAL_CARDS];

		for (int cardNoIterator = 0; cardNoIterator < Constants.TOTAL_CARDS; cardNoIterator++) {
			rawCardNos[cardNoIterator] = cardNoIterator;
		}

		passCards = Constants.PASS_CARDS.NONE;



	}

	public void Start(){
	
	
	
		TrickManagerData tmd = SaveLoad.Load ();

		
		
		if (tmd == null) {			
			// Advances the passing mode before the first deal of a new game; a restored game keeps
			// its saved mode instead.
			passCards ++;
			passCards %= Constants.TOTAL_PASSING_OF_CARDS;

			shuffleNdealCards ();	
		}
		
		else {
			loadTrickManagerData(tmd);
		}

	}

	void OnEnable()
	{
		Card.onCardSelected += Card_onCardSelected;
		GameController.SharedInstance().ShowBannerAd ();
	}


	void Update()
	{
		if(players[Constants.USER_PLAYER_NO]!=null)
		{
			// Runs every frame so the user's hand follows positionOfPlayerCards if the layout
			// moves it.
			Constants.cardGridPositions [Constants.USER_PLAYER_NO] = positionOfPlayerCards.localPosition;
			players[Constants.USER_PLAYER_NO].transform.localPosition = positionOfPlayerCards.localPosition;
		}
	}

	void OnDisable()
	{
		Card.onCardSelected -= Card_onCardSelected;
		GameController.SharedInstance().HideBannerAd ();
	}

	void Card_onCardSelected (Card card)
	{
		if(!card)
		{
			print("card is null");
		}

		// A trick is complete once it holds one card per player.
		currentTrick.AddCard (card);

		if(currentTrick.currentCards<Constants.TOTAL_PLAYERS){
			currentTurn++;
			currentTurn%=Constants.TOTAL_PLAYERS;
			// Turns go round in index order, wrapping from the last player to 0.
			players[currentTurn].PlayCard();
		}
		
		else{

			// The winner of a trick leads the next one, so the turn jumps to them rather than
			// advancing.
			currentTurn = currentTrick.trickWinner.playerNo;
			players[currentTurn].RecieveTrick(currentTrick);
			currentTrick.clearTrick();
			
		}
	
	}
	


	
	public static TrickManager SharedInstance()
	{

		return trickManager;
	}



	public TrickManagerData getTrickManagerData()
	{
		TrickManagerData tmd = new TrickManagerData ();

		tmd.isHeartBroken = isHeartBroken;
		tmd.isQueenOfSpadeBroken = isQueenOfSpadeBroken;
		tmd.canAnybodyShotTheMoon = canAnybodyShotTheMoon;
		tmd.passCards = passCards;
		tmd.currentTurn = currentTurn;
		tmd.scorecardData = Scoreboard.getScorecardData ();
		tmd.currentTrick = currentTrick.getTrickData ();
		// Entries line up by index with players, which loadTrickManagerData relies on when
		// restoring.
		tmd.players = new PlayerData[players.Length ];

		for(int playerIterator = 0; playerIterator<players.Length;playerIterator++){
			tmd.players[playerIterator] = players[playerIterator].getPlayerData();
		}


		return tmd;
	}

	public void loadTrickManagerData(TrickManagerData td)
	{
		isHeartBroken = td.isHeartBroken;
		isQueenOfSpadeBroken = td.isQueenOfSpadeBroken;
		canAnybodyShotTheMoon = td.canAnybodyShotTheMoon;
		passCards = td.passCards ;
		currentTurn = td.currentTurn ;
		currentTrick.loadTrickData(td.currentTrick);

		for(int playerIterator = 0; playerIterator<players.Length;playerIterator++){
			// Requires the saved data to hold at least players.Length entries in the same seat
			// order.
			players[playerIterator].loadPlayerData(td.players[playerIterator]);
		}
		Scoreboard.loadScorecardData (td.scorecardData);

	}
	

	
	public void startGame(){
		bool isGameEnded = false;
		foreach(Player p in players){
			// Only the first player found at or over TOTAL_POINTS triggers the ending, and the
			// loop stops there; the winner is still chosen by lowest score.
			if(p.pointsGainedSoFarInWholeGame >= Constants.TOTAL_POINTS){
				SaveLoad.DestroySavedGame();
				isGameEnded = true;
				
				StatsDialogue.OnGameComplete(this);
				
				
				if(OnGameEndAction!=null)
				{
					OnGameEndAction (this);
				}
				
				Player player = getWinningPlayer();
				
				
				titleOfResultDialogue.text = "Player "+(player.playerNo+1)+" Won!" ;
				gameResultDialogue.GetComponent<TweenPosition>().PlayForward();
				
				if(player.playerNo ==Constants.USER_PLAYER_NO){
					float invokeTime = 0.5f;
					// Schedules 9 bursts: the first at 0.5 s, each later one 0.3 to 1 s after the
					// previous.
					for(int i =1; i<10;i++)
					{
						Invoke("PlayFireworksParticles",invokeTime);
						invokeTime+=UnityEngine.Random.Range(0.3f,1f);
					}
					
					
					
				}
				break;
			}
			
		}
		
		
		if(!isGameEnded){
			passCards ++;
			passCards %= Constants.TOTAL_PASSING_OF_CARDS;
			shuffleNdealCards ();	
		}
	}

	public void PlayFireworksParticles()
	{
		// Turning the object off and on again restarts its particles; the index then wraps around
		// the array.
		fireworksParticles[currentParticlePlaying].SetActive (false);
		fireworksParticles[currentParticlePlaying].SetActive (true);
		currentParticlePlaying++;
		currentParticlePlaying%=fireworksParticles.Length;
	}

	public void DoNextTurn(){
	
		// After the last trick the round is scored instead of asking for another card.
		if(currentTrick.trickNo >= Constants.TOTAL_TRICKS){
			OnGameComplete();
		}
		
		else
			players [currentTurn].PlayCard ();
	}

	public void breakTheHeart(){

		isHeartBroken = true;

		SoundController.SharedController ().PlayFX (SoundController.SharedController ().HeartsBrokenSound);
	}

	public void breakTheQueenOfSpade(){
		isQueenOfSpadeBroken = true;
		
		SoundController.SharedController ().PlayFX (SoundController.SharedController ().SpadeBrokenSound);
	}

	public Player getWinningPlayer(){
		
		// Lowest whole-game score wins; the strict < keeps the earlier seat on a tie.
		Player playerWin = players [0];
		int minPoints = players [0].pointsGainedSoFarInWholeGame;
		for (int playerIterator = 1; playerIterator < players.Length; playerIterator++) {
			if(players[playerIterator].pointsGainedSoFarInWholeGame < minPoints){
				minPoints = players[playerIterator].pointsGainedSoFarInWholeGame;
				playerWin = players [playerIterator];
			}
			
		}
		
		return playerWin;
	}

	public Player getLosingPlayer(){
		
		Player playerLose = players [0];
		int maxPoints = players [0].pointsGainedSoFarInWholeGame;
		
		for (int playerIterator = 1; playerIterator < players.Length; playerIterator++) {
			// Highest whole-game score loses; on a tie the earlier seat is kept.
			if(players[playerIterator].pointsGainedSoFarInWholeGame > maxPoints){
				maxPoints = players[playerIterator].pointsGainedSoFarInWholeGame;
				playerLose = players [playerIterator];
			}
			
		}
		
		return playerLose;
	}


	//-------------------------------------------------------------------------------------------------------------

	public void shuffleNdealCards()
	{
		rawCardNos = ShuffleArray (rawCardNos);
		
		int distributedCardsLength = Constants.TOTAL_CARDS_IN_A_SUIT;

		for (int playerIterator = 0; playerIterator < Constants.TOTAL_PLAYERS; playerIterator++) {
			// Sorts each player's block in place, so every hand is dealt already in card-number
			// order.
			Array.Sort(rawCardNos,distributedCardsLength * playerIterator, distributedCardsLength);
		}

		currentDealtCardIterator = 0;


		// Deals one card per tick through InvokeDealCards until the deck is used up.
		InvokeRepeating("InvokeDealCards",Constants.TIME_Delay_TO_DEAL_CARDS,Constants.TIME_TO_DEAL_CARDS);

		SoundController.SharedController ().PlayFX (SoundController.SharedController ().DealingCardsSound);
	}
	

	public void OnClickOptionsButton()
	{
		SoundController.SharedController ().PlayButtonSound ();
		optionsMenu.GetComponent<TweenPosition>().PlayForward();

	}

	public void OnClickShowScorecard(){
		SoundController.SharedController ().PlayButtonSound ();
		Scoreboard.Show ();
	}

	public void OnClickOptionsBack(){
		SoundController.SharedController ().PlayButtonSound ();
		optionsMenu.GetComponent<TweenPosition> ().PlayReverse ();
			
	}

	public void OnClickOptionsRules(){
		SoundController.SharedController ().PlayButtonSound ();
		RulesDialogue.Show ();

	}

	public void OnClickOptionsStats(){
		SoundController.SharedController ().PlayButtonSound ();
		StatsDialogue.Show ();
	}

	public void OnClickOptionsSaveAndExit(){
		SoundController.SharedController ().PlayButtonSound ();
		// Destroys the whole table object tree and returns to the main menu.
		Destroy (transform.parent.gameObject);
		MainMenuScene.Show();

	}


	public void OnClickOptionsRestart(){
		SoundController.SharedController ().PlayButtonSound ();
		SaveLoad.DestroySavedGame ();		
		StatsDialogue.AbandomGame ();	
		// Disabled now, so this game hides the banner before the new one shows it.
		transform.parent.gameObject.SetActive (false);
		Destroy (transform.parent.gameObject);
		MainMenuScene.SharedInstance().OnClickPlay();
		
	}






	//----------------------------------------------------------
	
	public void OnClickGameResultHome(){
		SoundController.SharedController ().PlayButtonSound ();
		Destroy (transform.parent.gameObject);
		MainMenuScene.Show();
	}
	
	public void OnClickGameResultRestart(){
		transform.parent.gameObject.SetActive (false);
		Destroy (transform.parent.gameObject);
		MainMenuScene.SharedInstance().OnClickPlay();
	}
	
	public void OnClickGameResultShare(){
		GameController.Share ();
	}

	public void OnGameStart(){
		foreach (Player p in players) {
			p.resetAndUpdateTrumpCards();
		}

		currentTurn = -1;
		for (int playerIterator = 0; playerIterator < Constants.TOTAL_PLAYERS; playerIterator++) {
			// Relies on sorted hands putting the two of clubs first, so only the first card of
			// each grid is checked.
			Card firstCard = players[playerIterator].cardsGrid.GetChild(0).GetComponent<Card>();
			if(firstCard.isEqual(Constants.TWO_OF_CLUB)){
				currentTurn = firstCard.playerNo;
				break;
			}
		}
	}

	void CheckForShotTheMoon()
	{
		for(int playerIterator = 0; playerIterator<players.Length;playerIterator++)
		{
			// A player holding at least 26 points this round has all of them; they drop to 0 and
			// every other player gets 26.
			if(players[playerIterator].pointsGainedSoFarInCurrentGame>= 26)
			{
				for(int subPlayerIterator=0;subPlayerIterator<players.Length;subPlayerIterator++)
				{
					if(subPlayerIterator==playerIterator)
					{
						players[playerIterator].pointsGainedSoFarInCurrentGame=0;
					}
					else
					{
						players[subPlayerIterator].pointsGainedSoFarInCurrentGame = 26;
					}
				}

				break;
			}
		}
	}

	public void OnGameComplete(){
	
		// The moon adjustment must run before the points are copied to the scoreboard.
		CheckForShotTheMoon ();
		int [] pointsGained = new int[Constants.TOTAL_PLAYERS];
		for(int playerIterator = 0; playerIterator<pointsGained.Length;playerIterator++){
			pointsGained[playerIterator] = players[playerIterator].pointsGainedSoFarInCurrentGame;
		}
		Scoreboard.ConfigureAndShow (pointsGained);
		isHeartBroken = false;
		isQueenOfSpadeBroken = false;
		canAnybodyShotTheMoon = true;
		// Flags, trick and players are reset so the next deal starts a clean round.
		currentTrick.resetValues ();
		foreach (Player p in players) {
			p.OnGameComplete();
		}
		
	}

	void checkForShotTheMoon()
	{
		int playersWhoTookPoints = 0;
		
		foreach (Player p in players) {
			// Once two or more players have taken points this round, nobody can take them all.
			if(p.pointsGainedSoFarInCurrentGame>0){
				playersWhoTookPoints++;
				
			}
		}
		
		if(playersWhoTookPoints>1)
			canAnybodyShotTheMoon=false;
		
	}
	//-----------------------------------------------------------
	void InvokeDealCards()
	{
		if(currentDealtCardIterator>=Constants.TOTAL_CARDS)
		{
			CancelInvoke("InvokeDealCards");

			// With no exchange the holder of the two of clubs is found and leads after 2 s;
			// otherwise every player passes cards after 1.5 s.
			if(passCards==Constants.PASS_CARDS.NO_EXCHANGE){
				OnGameStart();
				Invoke("DoNextTurn",2f);
			}
			else
			{
				foreach (Player p in players) {
					p.Invoke ("PassCards",1.5f);
				}

			}

				return;
		}
		
		int distributedCardsLength = Constants.TOTAL_CARDS_IN_A_SUIT;

		// Deals round-robin from the sorted blocks: step k goes to player k mod P and takes entry
		// k/P of that player's block. With 4 players and block length L, step 5 gives player 1 the
		// card at index L+1.
		int playerIndex = currentDealtCardIterator % Constants.TOTAL_PLAYERS;
		int cardIndex = playerIndex * distributedCardsLength + currentDealtCardIterator / Constants.TOTAL_PLAYERS;
		
		

		players [playerIndex].AddCard (rawCardNos[cardIndex]);

		currentDealtCardIterator++;
		
	}

	T[] ShuffleArray<T>(T[] array)
	{
		System.Random rnd = new System.Random();
		// In-place Fisher-Yates shuffle: each pass swaps a random entry from the unshuffled front
		// into the last unshuffled slot; the same array is returned.
		for (int iterator = array.Length; iterator > 0; iterator--) {
			int rndIndex = rnd.Next(iterator);
			T tempVariable = array[rndIndex];
			array[rndIndex] = array[iterator-1];
			array[iterator-1] = tempVariable;
		}

		return array;
	}

	

	
	
}


/// <summary>
/// Plain serializable snapshot of the table; loadTrickManagerData expects players in seat order.
/// </summary>
[Serializable]
public class TrickManagerData{

	public bool isHeartBroken;
	public bool isQueenOfSpadeBroken;
	public bool canAnybodyShotTheMoon;
	public int passCards;
	public int currentTurn;
	public TrickData currentTrick;
	public ScorecardData scorecardData;
	public PlayerData[] players;
}
