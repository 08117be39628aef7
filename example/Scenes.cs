// The game's scenes in build order, built in code as the editor would hold them, with the prefabs
// that their scripts instantiate and every GUI field and button wired as NGUI's inspector would.
using UnityEngine;

/// <summary>
/// Each builder runs inside Engine.Load while loading is flagged, so AddComponent sends no Awake
/// here; Load wakes every object once the builder returns.
/// </summary>
public static class Scenes {
	public static void Register() {
		// Clearing first lets Program.Start run again without listing scenes twice; a scene's
		// index here is its build index, and Engine.Start loads index 0, Boot.
		Engine.scenes.Clear();
		Engine.scenes.Add(("Boot", Boot));
		Engine.scenes.Add(("Menu", Menu));
		Engine.scenes.Add(("Level 1", Level1));
		Engine.scenes.Add(("Level 2", Level2));
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float w = 1, float h = 1) {
		var go = new GameObject(name);
		// The parent is set before localPosition, so x and y are offsets from the parent: Page 2
		// at x 800 under a screen at the origin ends at world x 800.
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(w, h, 1);
		return go;
	}

	static GameObject Sprite(string name, float x, float y, float w, float h, Color color, string tag = "Untagged", GameObject parent = null) {
		GameObject go = Obj(name, parent, x, y, w, h);
		go.tag = tag;
		go.AddComponent<SpriteRenderer>().color = color;
		return go;
	}

	/// <summary>A sprite with a box collider.</summary>
	static GameObject Box(string name, float x, float y, float w, float h, Color color, string tag = "Untagged", bool trigger = false) {
		GameObject go = Sprite(name, x, y, w, h, color, tag);
		// With isTrigger set, overlaps send OnTriggerEnter2D and OnTriggerStay2D instead of
		// OnCollisionEnter2D.
		go.AddComponent<Collider2D>().isTrigger = trigger;
		return go;
	}

	static UIButton Button(string name, GameObject parent, System.Action click) {
		UIButton button = Obj(name, parent).AddComponent<UIButton>();
		button.onClick = click;
		return button;
	}

	static UISlider Slider(string name, GameObject parent, System.Action change) {
		UISlider slider = Obj(name, parent).AddComponent<UISlider>();
		// The value is set while onChange is still null, so the starting 1 calls no handler.
		slider.value = 1;
		slider.onChange = change;
		return slider;
	}

	/// <summary>
	/// All screens and the fade hang under one UI Root carrying GameGUI, whose fields are wired
	/// here; Loader is added last, on its own root.
	/// </summary>
	static void Boot() {
		GameGUI gui = Obj("UI Root").AddComponent<GameGUI>();
		GameObject root = gui.gameObject;
		gui.tx_Fade = Obj("Fade", root);
		// TweenAlpha.Begin reads the UISprite of the object it fades, so Fade carries one,
		// starting as fully transparent black.
		gui.tx_Fade.AddComponent<UISprite>().color = new Color(0, 0, 0, 0);

		GameObject main = gui.scrn_Main = Obj("Main Screen", root);
		Button("Play", main, gui.GoToLevelSelect);
		Button("Options", main, gui.GOTOOPTIONS);
		Button("Credits", main, gui.GoToCredits);
		Button("Quit", main, gui.QUITOUT);

		GameObject select = gui.scrn_LevelSelect = Obj("Level Select Screen", root);
		gui.levelSelectPages = new[] { Obj("Page 1", select), Obj("Page 2", select, 800) };
		// The levels array follows page order, and only Level 1 is open at start.
		gui.levels = new[] { LevelButton("Level 1", gui.levelSelectPages[0], true, gui), LevelButton("Level 2", gui.levelSelectPages[1], false, gui) };
		gui.lastPage = Button("Prev Page", select, gui.PrevLevels);
		gui.nextPage = Button("Next Page", select, gui.nextLevels);
		Button("Levels Back", select, gui.GoToMain);

		GameObject options = gui.scrn_Options = Obj("Options Screen", root);
		gui.sfxSlider = Slider("SFX Volume", options, gui.SoundUpdate);
		gui.musicSlider = Slider("Music Volume", options, gui.SoundUpdate);
		Button("Options Back", options, gui.BackOptions);

		gui.scrn_Credits = Obj("Credits Screen", root);
		Button("Credits Back", gui.scrn_Credits, gui.GoToMain);

		GameObject pause = gui.scrn_Pause = Obj("Pause Screen", root);
		Button("Resume", pause, gui.Resume);
		Button("Pause Options", pause, gui.GOTOOPTIONS);
		Button("Quit To Main", pause, gui.QuitToMain);

		GameObject play = gui.scrn_Play = Obj("Play Screen", root);
		gui.levelDisplay = Obj("Level Name", play).AddComponent<UILabel>();
		gui.GhostDisplay = Obj("Ghost Count", play).AddComponent<UILabel>();
		gui.cdSlider = Slider("Clock", play, null);
		gui.TipsGO = Obj("Tips", play);
		gui.tipDisplay = Obj("Tip Text", gui.TipsGO).AddComponent<UILabel>();

		Obj("Loader").AddComponent<Loader>();
	}

	/// <summary>A level button: named as its scene, with three stars, a lock and a title.</summary>
	static GUILevelScript LevelButton(string name, GameObject page, bool open, GameGUI gui) {
		UIButton button = Button(name, page, null);
		// The handler captures button, so it is wired only after Button returns; GoToLevel gets
		// the button's GameObject, whose name is the scene's.
		button.onClick = () => gui.GoToLevel(button.gameObject);
		GUILevelScript level = button.gameObject.AddComponent<GUILevelScript>();
		level.button = button;
		level.AvailAtStart = open;
		level.levelLock = Obj("Lock", button.gameObject);
		level.title = Obj("Title", button.gameObject).AddComponent<UILabel>();
		level.score = new UISprite[3];
		for (int i = 0; i < 3; i++)
			level.score[i] = Obj("Star " + (i + 1), button.gameObject).AddComponent<UISprite>();
		return level;
	}

	static void Menu() {
		MainCamera(null, -10, 10, -7.5f, 7.5f);
		GameObject view = Obj("Viewport Camera");
		view.AddComponent<Camera>();
		UIViewport viewport = view.AddComponent<UIViewport>();
		// The corners have no parent, so (-4, 3) and (4, -3) are world positions.
		viewport.topLeft = Obj("Top Left", null, -4, 3).transform;
		viewport.bottomRight = Obj("Bottom Right", null, 4, -3).transform;
	}

	static GameObject MainCamera(GameObject target, float left, float right, float down, float up) {
		GameObject go = Obj("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		go.AddComponent<Camera>();
		CameraMovement movement = go.AddComponent<CameraMovement>();
		movement.target = target;
		movement.leftBound = left;
		movement.rightBound = right;
		movement.lowerBound = down;
		movement.upperBound = up;
		// Engine.Prefab takes each built hierarchy out of Engine.objects, so it gets no frames
		// until it is instantiated.
		movement.fadePrefab = Engine.Prefab(Sprite("Camera Fade", 0, 0, 30, 30, new Color(0, 0, 0)));
		BackgroundScript shape = Obj("Background").AddComponent<BackgroundScript>();
		shape.transform.position = new Vector3(0, 0, 10);
		shape.colorMin = new Vector3(0.2f, 0.2f, 0.2f);
		shape.colorMax = new Vector3(0.5f, 0.5f, 0.5f);
		// Shape is a child of Background, so prefabbing Background takes Shape with it, and
		// Engine.Clone points each copy's img at that copy's own Shape.
		shape.img = Sprite("Shape", 0, 0, 1, 1, new Color(1, 1, 1, 0), parent: shape.gameObject);
		movement.backPrefab = Engine.Prefab(shape.gameObject);
		return go;
	}

	/// <summary>The player and its prefabs, the camera that follows it, and the level's lives and tip.</summary>
	static void Level(int lives, string tip, float right) {
		var black = new Color(0, 0, 0);
		GameObject player = Box("Player", 0, 1, 1, 1, new Color(1, 1, 1), "Player");
		player.AddComponent<Rigidbody2D>();
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		movement.speed = 5;
		movement.jump = 10;
		movement.corpsePrefab = Engine.Prefab(Sprite("Corpse", 0, 0, 1, 1, new Color(0.3f, 0.3f, 0.3f)));
		movement.fadePrefab = Engine.Prefab(Sprite("Ghost Trail", 0, 0, 0.3f, 0.3f, black));
		// Components added after Prefab don't wake, since Engine.Wake skips objects that aren't
		// live; Engine.Clone wakes them in each copy.
		movement.fadePrefab.AddComponent<GhostFade>().fade = 0.05f;
		movement.loaderPrefab = Engine.Prefab(Obj("Loader"));
		movement.loaderPrefab.AddComponent<Loader>();
		GameObject ghost = Box("Ghost", 0, 0, 1, 1, new Color(0.6f, 0.8f, 1, 0.5f), "Ghost");
		ghost.transform.position = new Vector3(0, 0, 0.5f);
		ghost.AddComponent<Rigidbody2D>();
		GhostMovement ghostMovement = ghost.AddComponent<GhostMovement>();
		ghostMovement.speed = movement.speed;
		ghostMovement.jump = movement.jump;
		// The ghost shares the player's corpse and fade prefabs; Engine.Clone keeps references
		// outside the copied hierarchy as they are, so ghost copies use these same prefabs.
		ghostMovement.corpsePrefab = movement.corpsePrefab;
		ghostMovement.fadePrefab = movement.fadePrefab;
		movement.ghostPrefab = Engine.Prefab(ghost);

		LevelBehaviour level = MainCamera(player, -6, right, -2, 8).AddComponent<LevelBehaviour>();
		level.lives = lives;
		level.levelText = tip;
		// Blocks 2 wide are placed every 2 from x -4 to right - 2: with right 20 that is 12 blocks
		// covering x -5 to 19, and with 10 it is 7 covering -5 to 9.
		for (float x = -4; x <= right - 2; x += 2) {
			// Block tops are at y 0.5, where the player's and the walls' bottoms start; the stub's
			// contact test counts boxes that only touch.
			GameObject block = Box("Block", x, 0, 2, 1, new Color(0.5f, 0.5f, 0.5f), "Block");
			block.layer = LayerMask.NameToLayer("Structure");
		}
		// The exit is a trigger placed 4 left of the right bound: x 16 in Level 1, 6 in Level 2.
		GameObject exit = Box("Exit", right - 4, 1, 1, 1, new Color(1, 1, 1), "Exit", true);
		ExitScript exitScript = exit.AddComponent<ExitScript>();
		exitScript.particlePrefab = Engine.Prefab(Sprite("Exit Particle", 0, 0, 0.2f, 0.2f, new Color(1, 1, 1)));
		exitScript.particlePrefab.AddComponent<ExitParticle>();
	}

	/// <summary>A Death wall that a switch turns off.</summary>
	static GameObject Wall(string name, float x) {
		// A wall spans y 0.5 to 2.5, standing on the blocks.
		GameObject wall = Box(name, x, 1.5f, 0.5f, 2, new Color(1, 1, 1), "Death");
		wall.AddComponent<ToggleObject>().start = true;
		return wall;
	}

	static void Level1() {
		Level(3, "Leave a ghost on the plate to open the wall", 20);
		Box("Spikes", -4, 1, 1, 1, new Color(1, 0, 0), "Death");

		GameObject powerup = Box("Powerup", 3, 1, 0.5f, 0.5f, new Color(1, 1, 0), "Powerup", true);
		for (int i = 0; i < 2; i++) {
			PowerUpAnimation orbit = Sprite("Orbit " + (i + 1), 0, 0, 0.1f, 0.1f, new Color(1, 1, 0), parent: powerup).AddComponent<PowerUpAnimation>();
			orbit.parent = powerup;
			orbit.rev = i == 1;
		}

		TripSwitch wire = Box("Trip Wire", 5, 1.5f, 0.2f, 2, new Color(1, 1, 1), trigger: true).AddComponent<TripSwitch>();
		PressureSwitch plate = Box("Plate", 10, 0.6f, 1, 0.2f, new Color(1, 1, 1), trigger: true).AddComponent<PressureSwitch>();
		plate.red = true;
		// The trip wire at x 5 holds the Gate at 7, and the plate at 10 holds the Wall at 13.
		wire.targets = new[] { Wall("Gate", 7) };
		plate.targets = new[] { Wall("Wall", 13) };
	}

	static void Level2() {
		// One life, and only blocks between the player and the exit.
		Level(1, "Reach the exit", 10);
	}
}
