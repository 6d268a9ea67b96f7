// The host: plays Unity's part. It registers the scenes in build order, builds their objects and
// sets their public fields as the inspector would (art is blank), loads the scene named by the
// first argument and runs the commands typed on stdin: wait, drag, key, send, screen.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		// When SEED is set, Unity's Random is reseeded with it, so the same commands replay the
		// same random choices.
		var seed = Environment.GetEnvironmentVariable("SEED");
		if (seed != null)
			UnityEngine.Random.InitState(int.Parse(seed));
		// The order here is the build order, so Application.LoadLevel by index counts from Login
		// at 0 to NetworkTest at 3.
		Engine.scenes.Add(new("Login", Login));
		Engine.scenes.Add(new("Main Menu", MainMenu));
		Engine.scenes.Add(new("Scene", Scene));
		Engine.scenes.Add(new("NetworkTest", () => Make<NetworkTest>("NetworkTest", null)));
		// Load runs the builder while Engine holds off Awake, then wakes the new roots, so every
		// field set by these builders is in place before Awake and OnEnable run; with no argument,
		// Login loads.
		Engine.Load(Engine.scenes.FindIndex(s => s.Key == (args.Length > 0 ? args[0] : "Login")));
		string line;
		while ((line = Console.ReadLine()) != null)
			Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>
	/// Carries out one typed command: wait, drag and key advance frames, send calls a method at
	/// once, and screen only prints.
	/// </summary>
	static void Run(string[] words)
	{
		switch (words.FirstOrDefault())
		{
		// Lines are split on spaces with empty entries dropped, so a blank line has no first word
		// and does nothing.
		case null:
			break;
		case "wait":
			// Runs frames until game time has moved on by the given seconds; the 0.001 slack keeps
			// float rounding from adding a frame, so wait 1 at 30 frames a second runs 30 frames.
			for (float end = Time.time + float.Parse(words[1]) - 0.001f; Time.time < end; )
				Engine.Frame();
			break;
		case "drag":
			// Every word must name a cell that Find can see, which means an active one, before any
			// input is sent.
			var cells = words.Skip(1).Select(GameObject.Find).ToArray();
			if (cells.Length == 0 || cells.Contains(null))
			{
				Console.WriteLine("no such cell");
				break;
			}
			// mouseDown holds only for the first cell's frame, while mouseHeld lasts over every
			// cell; one last frame with the button up ends the drag, so drag A B C runs four
			// frames.
			Input.mouseDown = Input.mouseHeld = true;
			foreach (var cell in cells)
			{
				// The UI camera maps the world position to the screen, e.g. a cell at (10, 20) is
				// pressed at (410, 420) with the camera at the origin on the 800 by 800 screen.
				Input.mousePosition = UICamera.mainCamera.WorldToScreenPoint(cell.transform.position);
				Engine.Frame();
				Input.mouseDown = false;
			}
			Input.mouseHeld = false;
			Engine.Frame();
			break;
		case "key":
			KeyCode key;
			// Enum.TryParse also accepts a number, so key 0 presses Escape.
			if (!Enum.TryParse(words[1], out key))
			{
				Console.WriteLine("no such key: " + words[1]);
				break;
			}
			// The key counts as down for exactly one frame, so GetKeyDown does not fire again on
			// later frames.
			Input.keyDown = key;
			Engine.Frame();
			Input.keyDown = null;
			break;
		case "send":
			var target = GameObject.Find(words[1]);
			// Components are tried in order until one has a method of that name taking as many
			// arguments as words remain, each word converted to its parameter type, e.g. send
			// MessageBox OK calls HLMessageBox.OK.
			if (!target || !target.GetComponents<Component>().Any(c => Engine.Call(c, words[2], words.Skip(3).ToArray<object>())))
				Console.WriteLine("nothing answers: " + string.Join(" ", words.Skip(1)));
			break;
		case "screen":
			Show();
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	static void Show()
	{
		var cells = UnityEngine.Object.FindObjectsOfType<HLCell>();
		// Rows print from the highest y down to 0, with cells in x order padded to six characters;
		// with no cells the loop starts at -1 and prints no rows.
		for (int j = cells.Length > 0 ? cells.Max(c => c.y) : -1; j >= 0; j--)
			Console.WriteLine(j + " | " + string.Join(" ", cells.Where(c => c.y == j).OrderBy(c => c.x).Select(c => string.Format("{0,-6}", Tile(c.onCellTile)))));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string path = t.name;
			bool hidden = false;
			// The walk starts at t itself, so t is hidden if it or any ancestor is a tile, already
			// shown in the board rows, or has x scale 0, like the chain counter before it appears.
			for (var p = t; p; p = p.parent)
			{
				hidden |= p.GetComponent<HLTile>() != null || p.localScale.x == 0f;
				if (p != t)
					path = p.name + "/" + path;
			}
			var label = t.GetComponent<UILabel>();
			var sprite = t.GetComponent<UISprite>();
			if (!hidden && label)
				Console.WriteLine(path + ": " + label.text.Replace("\n", " / "));
			if (!hidden && sprite)
				Console.WriteLine(path + " [" + sprite.spriteName + "]");
		}
		var ui = GameObject.Find("UI");
		Console.WriteLine("open: " + string.Join(", ", ui.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name)));
		if (HLSoundManager.Instance)
			Console.WriteLine("music: " + (HLSoundManager.Instance.audio.clip ? HLSoundManager.Instance.audio.clip.name : "none") + " at " + HLSoundManager.Instance.audio.volume.ToString("0.00"));
	}

	/// <summary>
	/// The kind is the sprite name up to its first dash, so red-1 prints red; a freeze tile adds *,
	/// a bomb tile adds !, and an empty cell prints -.
	/// </summary>
	static string Tile(HLTile tile)
	{
		if (!tile)
			return "-";
		return tile.GetComponent<UISprite>().spriteName.Split('-')[0] + (tile.type == HLTile.TileType.Freeze ? "*" : tile.type == HLTile.TileType.Bomb ? "!" : "");
	}

	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		var o = new GameObject(name);
		if (parent)
			o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	// A component with its public arrays and strings empty, not null, as Unity's serialiser leaves them.
	static T Add<T>(GameObject o) where T : Component
	{
		var c = o.AddComponent<T>();
		// Only fields still null are filled, so a value from an initialiser stays; an unset
		// HLSpriteAnimation.frames, for one, becomes a zero-length string array.
		foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType == typeof(string)))
				f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : "");
		return c;
	}

	static T Make<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Add<T>(Obj(name, parent, active));
	}

	static UILabel Label(string name, GameObject parent, string text = "", bool active = true)
	{
		var label = Make<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	static T Figure<T>(string name, GameObject parent) where T : HLDynamicFigure
	{
		var figure = Make<T>(name, parent);
		figure.label = Add<UILabel>(figure.gameObject);
		return figure;
	}

	static T Box<T>(string name, GameObject ui) where T : HLMessageBox
	{
		// Boxes start inactive until ShowMessage; once one is shown, send with the box's name and
		// OK closes it, e.g. send ResultBox OK.
		var box = Make<T>(name, ui, false);
		box.label = Label("Text", box.gameObject);
		box.okButton = Label("OK", box.gameObject, "OK").gameObject;
		return box;
	}

	// What every scene has: its curtain, its sound manager, the UI camera and the UI root.
	static GameObject Common(string bgmName)
	{
		Make<HLCurtain>("Curtain", null);
		var sound = Make<HLSoundManager>("Sound", null);
		sound.bgmName = bgmName;
		sound.bgm = new[] { new AudioClip { name = "title" }, new AudioClip { name = "game" } };
		// UICamera goes beside a Camera, since UICamera.mainCamera reads the Camera on the same
		// object as each UICamera.
		Add<UICamera>(Make<Camera>("UI Camera", null).gameObject);
		return Obj("UI", null);
	}

	static void Login()
	{
		var ui = Common("title");
		var panel = Obj("LoginPanel", ui);
		Label("Title", panel, "Sign in with Weibo");
		var login = Make<HLLoginManager>("Login", null);
		login.panels = new[] { panel };
		login.messageBox = Box<HLMessageBox>("MessageBox", ui);
		login.key = "YOUR_WEIBO_APP_KEY";
		login.secret = "YOUR_WEIBO_APP_SECRET";
		login.weiboURL = "https://api.weibo.com/oauth2/authorize";
	}

	static void MainMenu()
	{
		var ui = Common("title");
		var menu = Obj("Menu", ui);
		var set = Add<HLGameSet>(menu);
		set.skills = new[] { new HLGameSet.SkillSet { skill = "time", cost = 100 }, new HLGameSet.SkillSet { skill = "blade", cost = 150 } };
		set.moneyLabel = Figure<HLDynamicFigure>("Money", menu);
		set.costLabel = Figure<HLDynamicFigure>("Cost", menu);
		Add<HLHighscoreInspector>(menu).highscore = Label("Record", menu);
		Add<HLCloudSet>(menu).tweens = new[] { Make<TweenPosition>("Cloud", menu) };
		var announcement = Make<HLAnnouncement>("Announcement", ui);
		announcement.label = Label("Text", announcement.gameObject);
		// The listener sits on the OK label, so send AnnouncementOK OnClick fires onClick with
		// that label's object.
		announcement.button = Add<UIEventListener>(Label("AnnouncementOK", announcement.gameObject, "OK").gameObject);
		announcement.activations = new[] { menu };
	}

	static void Scene()
	{
		var ui = Common("game");
		// Prefabs stays inactive, so its tiles, cells and effects never wake or show; Instantiate
		// copies are roots with the prefab's own activeSelf, so they wake at once outside
		// building.
		var prefabs = Obj("Prefabs", null, false);
		var fx = Obj("Fx", prefabs);
		var game = Make<HLGame>("Game", null);
		game.width = game.height = 6;
		game.maxTime = 60;
		// Each kind gets a sprite starting at kind-0 that HLSpriteAnimation flips to kind-1 and
		// back, which Tile trims back to the kind.
		game.tilePrefabs = new[] { "red", "blue", "green", "gold" }.Select(kind =>
		{
			var tile = Make<HLTile>(kind, prefabs);
			Add<UISprite>(tile.gameObject).spriteName = kind + "-0";
			tile.positionTween = Add<TweenPosition>(tile.gameObject);
			tile.positionTween.duration = 0.2f;
			Add<HLSpriteAnimation>(tile.gameObject).frames = new[] { kind + "-0", kind + "-1" };
			tile.effect = fx;
			tile.timeIcon = Make<UISprite>("TimeIcon", prefabs).gameObject;
			tile.bombIcon = Make<UISprite>("BombIcon", prefabs).gameObject;
			return tile;
		}).ToArray();
		game.darkGrid = Make<HLCell>("DarkCell", prefabs).gameObject;
		game.lightGrid = Make<HLCell>("LightCell", prefabs).gameObject;
		game.tickPrefab = Make<HLTickAndLine>("Tick", prefabs);
		game.tickPrefab.tickTween = Add<TweenScale>(game.tickPrefab.gameObject);
		game.tickPrefab.lineTween = Make<TweenScale>("Line", game.tickPrefab.gameObject, false);
		game.countingDownFx = game.soundFx = fx;
		game.effectCamera = Make<Camera>("Effect Camera", null);

		game.scoreBoard = Figure<HLScoreBoard>("Score", ui);
		game.countingBar = Make<HLCountingBar>("Timer", ui);
		game.countingBar.size = 500;
		game.countingBar.label = Add<UILabel>(game.countingBar.gameObject);
		game.countingBar.barSprite = Make<UISprite>("Bar", game.countingBar.gameObject);
		game.countingBar.barSprite.spriteName = "bar";
		game.countingDownLabel = Label("Countdown", ui, "", false);
		Add<TweenScale>(game.countingDownLabel.gameObject).duration = 0.5f;
		game.combo = Make<HLComboCounter>("Combo", ui);
		game.combo.scaleTween = Make<TweenScale>("Pop", game.combo.gameObject, false);
		game.combo.numberLabel = Label("Number", game.combo.scaleTween.gameObject);
		game.combo.ring = Make<UISprite>("Ring", game.combo.gameObject);
		game.combo.ring.spriteName = "ring";
		game.chain = Make<HLChainCounter>("Chain", ui);
		// Starting at scale zero hides the counter's label from screen; appearTween runs from zero
		// to one and disappearTween from one back to zero.
		game.chain.transform.localScale = Vector3.zero;
		game.chain.figureLabel = Label("Number", game.chain.gameObject);
		game.chain.appearTween = Add<TweenScale>(game.chain.gameObject);
		game.chain.appearTween.from = Vector3.zero;
		game.chain.disappearTween = Add<TweenScale>(game.chain.gameObject);
		game.chain.disappearTween.to = Vector3.zero;
		game.freezingTag = Label("Freezing", ui, "FREEZE", false).gameObject;
		game.pauseMenu = Make<HLPauseMenu>("PauseMenu", ui, false);
		Label("Text", game.pauseMenu.gameObject, "Paused");

		// The result box serves as both game.messageBox and normal mode's box, while rush mode and
		// the highscore panel share the plain MessageBox.
		var resultBox = game.messageBox = Box<HLResultBox>("ResultBox", ui);
		resultBox.score = Figure<HLDynamicFigure>("Score", resultBox.gameObject);
		resultBox.maxChain = Figure<HLDynamicFigure>("MaxChain", resultBox.gameObject);
		resultBox.maxCombo = Figure<HLDynamicFigure>("MaxCombo", resultBox.gameObject);
		var messageBox = Box<HLMessageBox>("MessageBox", ui);
		var panel = game.highscorePanel = Make<HLHighscorePanel>("HighscorePanel", ui, false);
		panel.messageBox = messageBox;
		panel.promotionText = "I scored {0} points!";
		panel.figureLabel = Label("Score", panel.gameObject);
		panel.panel = Obj("Share", panel.gameObject);
		panel.shareButton = Add<UIButton>(Label("ShareButton", panel.panel, "Share").gameObject);
		var indicator = Make<HLLevelIndicator>("LevelIndicator", ui, false);
		indicator.content = Label("Target", indicator.gameObject);
		indicator.clearMark = Label("Clear", indicator.gameObject, "CLEAR", false).gameObject;

		var modes = Make<HLModeManager>("Modes", null);
		modes.game = game;
		modes.normal = Make<HLNormalMode>("NormalMode", modes.gameObject);
		modes.normal.messageBox = resultBox;
		modes.normal.highscorePanel = panel;
		modes.rush = Make<HLRushMode>("RushMode", modes.gameObject);
		modes.rush.game = game;
		modes.rush.messageBox = messageBox;
		modes.rush.indicator = indicator;
		modes.rush.levels = new[] { Level(HLRushMode.Level.Type.Score, 20, false), Level(HLRushMode.Level.Type.Combo, 3, true),
			Level(HLRushMode.Level.Type.Score, 20, false), Level(HLRushMode.Level.Type.Chain, 6, true) };
	}

	static HLRushMode.Level Level(HLRushMode.Level.Type type, int target, bool bonus)
	{
		return new HLRushMode.Level { type = type, target = target, bonus = bonus };
	}
}
