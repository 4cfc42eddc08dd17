// The host example: plays Unity's part for the game in src/ on the stand-ins of stubs/. It builds
// the scenes and prefabs in code from the game's own classes, with blank placeholders for art and
// sound (named sprites and clips), runs the frames on game time, passes typed taps and drags as
// NGUI's camera would, and prints the screen as text. The tests build the game through it too.
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Every scene and prefab builder here runs later, inside Engine.Build, when a level loads or a
/// prefab is instantiated. Start must therefore run before anything else so that the static prefab
/// references are set by the time the builders read them.
/// </summary>
public static class Host
{
	/// <summary>
	/// Program passes this to Engine.Run after Start and after each accepted command. Run steps
	/// Math.Round(10 / Time.deltaTime) frames, which is 300 when deltaTime is 1/30 s. That is well
	/// past the 0.5 s a Dialog tween takes.
	/// </summary>
	public const float SecondsPerCommand = 10f;
	/// <summary>
	/// Hidden dialogs rest at this local height and tween down to zero. Whether they count as
	/// visible depends on OnScreen, which maps world positions through
	/// Camera.main.WorldToScreenPoint.
	/// </summary>
	const float OffScreen = 2000f;

	/// <summary>
	/// These are kept from Start because BuildGameScene hands gameScenePrefab to MainMenuScene and
	/// BuildGame hands playerPrefab to TrickManager. Both stay null until Start has run.
	/// </summary>
	static GameObject gameScenePrefab, playerPrefab;

	/// <summary>Registers the scenes and prefabs and loads the first scene, "Splash".</summary>
	public static void Start()
	{
		// This is set before any scene is built, so each camera's orthographicSize comes out as
		// 2000 / 2 = 1000. OnScreen also accepts screen points from 0 to 2000 on both axes.
		Screen.width = Screen.height = 2000;
		Engine.AddScene("Splash", BuildSplash);
		Engine.AddScene("GameScene", BuildGameScene);
		// AddPrefab takes the prefab object out of Engine's roots. That keeps it out of Find and
		// ScreenText; only its clones appear there.
		gameScenePrefab = Engine.AddPrefab("GameScenePrefab", BuildGame);
		playerPrefab = Engine.AddPrefab("Player_Prefab", BuildPlayer);
		Engine.AddPrefab("Card_Prefab", BuildCard);
		Engine.AddPrefab("Button", BuildPassButton);
		Application.LoadLevel("Splash");
	}

	/// <summary>Runs one typed command; returns the line to print when it names nothing or is unknown.</summary>
	public static string Command(string line)
	{
		// Empty entries are dropped, so "tap   Play" still gives two words. A blank line gives an
		// empty verb and falls through to the unknown-command message.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : string.Empty;
		// Nothing is done here. The caller still runs SecondsPerCommand of frames, so "wait" only
		// lets game time pass.
		if (verb == "wait" && words.Length == 1) return null;
		if (verb == "back" && words.Length == 1)
		{
			// The Escape key is queued and one frame is stepped at once, so scripts see the key in
			// that frame's Update, before Step calls Input.EndFrame.
			Input.keysUp.Add(KeyCode.Escape);
			Engine.Step();
			return null;
		}
		// "tap" takes exactly one name and "drag" exactly two. Any other word count, even with a
		// known verb, is reported as an unknown command.
		if ((verb == "tap" && words.Length == 2) || (verb == "drag" && words.Length == 3))
		{
			foreach (string name in words)
				if (name != verb && !OnScreen(Find(name))) return "no object named " + name + " on the screen";
			// Find runs again here and yields the same first match. Tap does nothing for an object
			// without a UIButton. Drag does nothing unless the first object has an enabled
			// UIDragDropItem.
			if (verb == "tap") UICamera.Tap(Find(words[1]));
			else UICamera.Drag(Find(words[1]), Find(words[2]));
			return null;
		}
		return "unknown command: " + line;
	}

	/// <summary>The active object of that name, or for a number the card with that number.</summary>
	public static GameObject Find(string name)
	{
		int cardNo;
		// A numeric word is looked up only as a card. For example, "7" finds the first active card
		// whose cardNoInDeck is 7, and an object literally named "7" cannot be reached by name.
		bool isCard = int.TryParse(name, out cardNo);
		// Roots are searched in Engine's order and each tree depth-first. The first match wins, so
		// duplicate names resolve to the earliest one.
		foreach (Transform root in Engine.Roots)
		{
			GameObject found = Find(root, go => isCard ? go.GetComponent<Card>() != null && go.GetComponent<Card>().cardNoInDeck == cardNo : go.name == name);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject Find(Transform t, Func<GameObject, bool> match)
	{
		// An inactive object hides its whole subtree, even children that are themselves active.
		if (!t.gameObject.activeSelf) return null;
		if (match(t.gameObject)) return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject found = Find(t.GetChild(i), match);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>Each active object on the screen with a label or a sprite, indented by its depth.</summary>
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		foreach (Transform root in Engine.Roots) Print(root, 0, text);
		return text.ToString();
	}

	/// <summary>
	/// Objects with no label or sprite, or off the screen, are not printed. Their children are
	/// still visited at depth + 1, so indentation follows tree depth, not the depth of printed
	/// lines.
	/// </summary>
	static void Print(Transform t, int depth, StringBuilder text)
	{
		GameObject go = t.gameObject;
		if (!go.activeSelf) return;
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		UIButton button = go.GetComponent<UIButton>();
		if ((label != null || sprite != null) && OnScreen(go))
		{
			text.Append(' ', 2 * depth).Append(go.name).Append(": ");
			// A label shows its text in quotes, followed by its colour only when that colour is
			// not white. A sprite shows its sprite name instead.
			if (label != null) text.Append('"').Append(label.text).Append('"').Append(label.color == Color.white ? string.Empty : " " + label.color);
			else text.Append(sprite.spriteName);
			// The world position is printed with no decimals, so an x of 12.6 prints as 13.
			text.AppendFormat(" at ({0:0}, {1:0})", t.position.x, t.position.y);
			// UIButton.isEnabled is false for a disabled button, an inactive object or a disabled
			// collider. Any of these marks the line as disabled.
			text.AppendLine(button != null && !button.isEnabled ? " (disabled)" : string.Empty);
		}
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, text);
	}

	/// <summary>
	/// The bounds are inclusive, so a point exactly on the edge, such as x = 2000, still counts as
	/// on the screen.
	/// </summary>
	static bool OnScreen(GameObject go)
	{
		if (go == null) return false;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		return p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
	}

	static GameObject New(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// A new GameObject starts as a root. Parenting moves it under the parent, and only then is
		// localPosition set, so x and y are relative to the parent.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	static UILabel Label(string name, GameObject parent, float x, float y, string text)
	{
		UILabel label = New(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(string name, GameObject parent, float x, float y, string spriteName)
	{
		UISprite sprite = New(name, parent, x, y).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>A button with a collider and its caption as a label.</summary>
	static UILabel Button(string name, GameObject parent, float x, float y, string caption, EventDelegate.Callback onClick)
	{
		UILabel label = Label(name, parent, x, y, caption);
		// The collider lets UIButton.isEnabled also depend on it. EventDelegate.Set clears onClick
		// first, so each button ends up with exactly one callback.
		label.gameObject.AddComponent<BoxCollider>();
		EventDelegate.Set(label.gameObject.AddComponent<UIButton>().onClick, onClick);
		return label;
	}

	/// <summary>A dialog resting off the screen; its TweenPosition slides it on and off.</summary>
	static GameObject Dialog(string name, GameObject parent, bool shown = false)
	{
		// Position and tweenFactor start in agreement: shown means y 0 and factor 1, hidden means
		// y OffScreen and factor 0. This keeps PlayForward and PlayReverse moving the dialog in
		// the right direction, or not at all when it is already there.
		GameObject dialog = New(name, parent, 0, shown ? 0 : OffScreen);
		TweenPosition tween = dialog.AddComponent<TweenPosition>();
		tween.from = new Vector3(0, OffScreen);
		tween.to = Vector3.zero;
		tween.duration = 0.5f;
		tween.tweenFactor = shown ? 1 : 0;
		// UITweener.Update would otherwise advance the tween from the first frame. The tween stays
		// still until the game calls PlayForward or PlayReverse.
		tween.enabled = false;
		return dialog;
	}

	static void BuildSplash()
	{
		GameObject splash = New("Splash", null);
		New("Camera", splash).AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		Sprite("Logo", splash, 0, 0, "splash");
		splash.AddComponent<Splash>();
	}

	/// <summary>
	/// Fields such as menu.GameScenePrefab are assigned after AddComponent. This still works
	/// because the scene builder runs inside Engine.Build, which holds back every Awake until the
	/// whole scene exists.
	/// </summary>
	static void BuildGameScene()
	{
		GameObject uiRoot = New("UI Root", null);
		Camera camera = New("Camera", uiRoot).AddComponent<Camera>();
		camera.orthographicSize = Screen.height / 2f;

		GameObject menuObject = Dialog("MainMenu", uiRoot, true);
		menuObject.AddComponent<UIStretch>();
		MainMenuScene menu = menuObject.AddComponent<MainMenuScene>();
		menu.GameScenePrefab = gameScenePrefab;
		menu.uicamera = camera;
		Label("Title", menuObject, 0, 300, "Hearts");
		Button("PlayButton", menuObject, 0, 100, "Play", menu.OnClickPlay);
		Button("StatsButton", menuObject, 0, 0, "Stats", menu.OnClickStats);
		Button("RulesButton", menuObject, 0, -100, "Rules", menu.OnClickRules);
		Button("SettingsButton", menuObject, 0, -200, "Settings", menu.OnClickSettings);

		SettingsDialogue settings = Dialog("Settings", uiRoot).AddComponent<SettingsDialogue>();
		GameObject s = settings.gameObject;
		// All three points buttons share one callback. UIButton.Click sets UIButton.current to the
		// tapped button for the duration of that call.
		settings.Points_50_Label = Button("50Points", s, -200, 200, "50 Points", settings.OnClickTotalPointsChange);
		settings.Points_100_Label = Button("100Points", s, 0, 200, "100 Points", settings.OnClickTotalPointsChange);
		settings.Points_150_Label = Button("150Points", s, 200, 200, "150 Points", settings.OnClickTotalPointsChange);
		settings.musicOnLabel = Button("MusicOnButton", s, -100, 100, "Music On", settings.OnClickMusicButton);
		settings.musicOffLabel = Button("MusicOffButton", s, 100, 100, "Music Off", settings.OnClickMusicButton);
		settings.soundOnLabel = Button("SoundOnButton", s, -100, 0, "Sound On", settings.OnClickSoundButton);
		settings.soundOffLabel = Button("SoundOffButton", s, 100, 0, "Sound Off", settings.OnClickSoundButton);
		Button("SettingsBackButton", s, 0, -200, "Back", settings.Hide);

		StatsDialogue stats = Dialog("Stats", uiRoot).AddComponent<StatsDialogue>();
		stats.totalGamesLabel = Label("GamesPlayed", stats.gameObject, 0, 200, "0");
		stats.winGamesLabel = Label("GamesWon", stats.gameObject, 0, 150, "0");
		stats.winPercentageLabel = Label("WinPercentage", stats.gameObject, 0, 100, "0.00%");
		stats.longestWinStreakLabel = Label("LongestWinStreak", stats.gameObject, 0, 50, "0");
		stats.longestLoseStreakLabel = Label("LongestLoseStreak", stats.gameObject, 0, 0, "0");
		Button("StatsBackButton", stats.gameObject, 0, -200, "Back", stats.Hide);

		RulesDialogue rules = Dialog("Rules", uiRoot).AddComponent<RulesDialogue>();
		Label("RulesText", rules.gameObject, 0, 100, "Pass three cards, follow suit, avoid hearts (1 point) and the queen of spades (13); the lowest score wins.");
		Button("RulesBackButton", rules.gameObject, 0, -200, "Back", rules.Hide);

		GameObject soundObject = New("SoundController", uiRoot);
		SoundController sound = soundObject.AddComponent<SoundController>();
		sound.MainMenuBgMusic = new AudioClip("MainMenuBgMusic");
		sound.ButtonSound = new AudioClip("ButtonSound");
		sound.CardPlaySound = new AudioClip("CardPlaySound");
		sound.CardPickSound = new AudioClip("CardPickSound");
		sound.CardReceiveSound = new AudioClip("CardReceiveSound");
		sound.HeartsBrokenSound = new AudioClip("HeartsBrokenSound");
		sound.SpadeBrokenSound = new AudioClip("SpadeBrokenSound");
		sound.DealingCardsSound = new AudioClip("DealingCardsSound");
		// Three AudioSources sit on one object, so GetComponent<AudioSource> would only ever
		// return the first. Each one is therefore assigned to its field directly.
		sound.musicAudioSource = soundObject.AddComponent<AudioSource>();
		sound.soundAudioSource = soundObject.AddComponent<AudioSource>();
		sound.soundAudioSourceLoop = soundObject.AddComponent<AudioSource>();

		New("GameController", uiRoot).AddComponent<GameController>();
		New("NotificationsController", uiRoot).AddComponent<NotificationsController>();
		New("TouchController", uiRoot).AddComponent<TouchController>();
	}

	/// <summary>
	/// Each Instantiate of the registered prefab calls this for a fresh tree. Engine.Copy then
	/// renames the root to "GameScenePrefab(Clone)" and places it.
	/// </summary>
	static GameObject BuildGame()
	{
		GameObject game = New("GameScenePrefab", null);
		GameObject table = New("Table", game);
		UISprite invisible = Sprite("InvisibleTouchToPlayCards", game, 0, 0, "table");
		invisible.gameObject.AddComponent<BoxCollider>();
		// The UIButton gets no onClick, so tapping this object through UICamera.Tap runs no
		// callback.
		invisible.gameObject.AddComponent<UIButton>();

		TrickManager manager = New("TrickManager", game).AddComponent<TrickManager>();
		manager.root = table;
		manager.Player_Prefab = playerPrefab;
		manager.positionOfPlayerCards = New("PositionOfPlayerCards", table, Constants.cardGridPositions[0].x, Constants.cardGridPositions[0].y).transform;
		manager.avatars = new UISprite[Constants.TOTAL_PLAYERS];
		manager.pointsLabels = new UILabel[Constants.TOTAL_PLAYERS];
		for (int i = 0; i < Constants.TOTAL_PLAYERS; i++)
		{
			Vector2 seat = Constants.cardGridPositions[i];
			// Even seats shift the avatar 150 to the left and odd seats shift it 150 up. For a
			// seat at (sx, sy), seat 1 gets (sx, sy + 150). Its points label sits 60 below the
			// avatar.
			float x = seat.x + (i % 2 == 0 ? -150 : 0), y = seat.y + (i % 2 == 0 ? 0 : 150);
			manager.avatars[i] = Sprite("Avatar" + (i + 1), table, x, y, string.Empty);
			manager.pointsLabels[i] = Label("Points" + (i + 1), table, x, y - 60, "0");
		}
		Button("OptionsButton", game, 800, 950, "Options", manager.OnClickOptionsButton);

		GameObject options = Dialog("OptionsMenu", game);
		manager.optionsMenu = options.transform;
		Button("ScorecardButton", options, 0, 250, "Scorecard", manager.OnClickShowScorecard);
		Button("OptionsRulesButton", options, 0, 150, "Rules", manager.OnClickOptionsRules);
		Button("OptionsStatsButton", options, 0, 50, "Stats", manager.OnClickOptionsStats);
		Button("SaveAndExitButton", options, 0, -50, "Save & Exit", manager.OnClickOptionsSaveAndExit);
		Button("RestartButton", options, 0, -150, "Restart", manager.OnClickOptionsRestart);
		Button("OptionsBackButton", options, 0, -250, "Back", manager.OnClickOptionsBack);

		Scoreboard scoreboard = Dialog("Scoreboard", game).AddComponent<Scoreboard>();
		GameObject b = scoreboard.gameObject;
		scoreboard.roundNameLabel = Label("RoundName", b, 0, 250, string.Empty);
		scoreboard.nameLabels = new UILabel[Constants.TOTAL_PLAYERS];
		scoreboard.roundScoreLabels = new UILabel[Constants.TOTAL_PLAYERS];
		scoreboard.overallScoreLabels = new UILabel[Constants.TOTAL_PLAYERS];
		for (int i = 0; i < Constants.TOTAL_PLAYERS; i++)
		{
			// Rows step down 60 per player, at y 150, 90, 30 and onward, with name, round and
			// total columns at x -200, 0 and 200.
			scoreboard.nameLabels[i] = Label("Name" + (i + 1), b, -200, 150 - 60 * i, string.Empty);
			scoreboard.roundScoreLabels[i] = Label("Round" + (i + 1), b, 0, 150 - 60 * i, string.Empty);
			scoreboard.overallScoreLabels[i] = Label("Total" + (i + 1), b, 200, 150 - 60 * i, string.Empty);
		}
		Button("ContinueButton", b, 0, -200, "Continue", scoreboard.Hide);

		GameObject result = Dialog("GameResult", game);
		manager.gameResultDialogue = result.transform;
		manager.titleOfResultDialogue = Label("ResultTitle", result, 0, 200, string.Empty);
		Button("HomeButton", result, -200, -100, "Home", manager.OnClickGameResultHome);
		Button("ResultRestartButton", result, 0, -100, "Restart", manager.OnClickGameResultRestart);
		Button("ShareButton", result, 200, -100, "Share", manager.OnClickGameResultShare);

		manager.fireworksParticles = new GameObject[3];
		for (int i = 0; i < manager.fireworksParticles.Length; i++)
		{
			manager.fireworksParticles[i] = Sprite("Fireworks" + (i + 1), game, -400 + 400 * i, 500, "fireworks").gameObject;
			// The fireworks are deactivated while still inside Engine.Build, so Engine.Wake skips
			// them. They wake only when SetActive(true) reaches Engine.ActiveChanged, and until
			// then Find and ScreenText skip them.
			manager.fireworksParticles[i].SetActive(false);
		}
		return game;
	}

	static GameObject BuildPlayer()
	{
		GameObject player = New("Player_Prefab", null);
		// The grid's cell width is set straight after AddComponent. That is before the grid wakes,
		// because prefab builds run inside Engine.Build.
		New("Cards_Grid", player).AddComponent<UIGrid>().cellWidth = Constants.MINIMUM_CARD_GRID_CELL_WIDTH;
		player.AddComponent<Player>();
		return player;
	}

	static GameObject BuildCard()
	{
		GameObject card = New("Card_Prefab", null);
		card.AddComponent<UISprite>();
		card.AddComponent<UIButton>();
		card.AddComponent<BoxCollider>();
		card.AddComponent<Card>();
		// It is disabled before waking, so the enabled setter sends no OnDisable and Wake sends
		// Awake but no OnEnable. UICamera.Drag also ignores an item whose UIDragDropItem is
		// disabled.
		card.AddComponent<CardDragNdrop>().enabled = false;
		return card;
	}

	static GameObject BuildPassButton()
	{
		// There is no parent and no collider, so this button's isEnabled depends only on its own
		// enabled flag and whether it is active.
		GameObject button = Sprite("Button", null, 0, 0, "pass").gameObject;
		button.AddComponent<UIButton>();
		return button;
	}
}
