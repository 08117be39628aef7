/*
 * Drives the game through Program's text commands (press, release, wait, click, slide) and checks
 * the resulting engine state: the loaded level, which named objects exist or are active, component
 * fields, and the lines written to the console. The constructor redirects console output into a
 * per-test writer, starts the program and lets 100 frames pass, so every test begins on the
 * faded-in menu. Small helpers turn key taps, key holds and frame waits into command sequences and
 * find objects by name in Engine.objects. Many wait lengths are tied to fade, slide and replay
 * timings in the game code, so changing those timings means retuning these waits.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's own scenes as a player would: keys, clicks and frames.</summary>
public class GameTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so this writer holds only the lines logged since
	/// this test's constructor ran.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		// Output is redirected before Program.Start so that lines logged during start-up are
		// counted too.
		Console.SetOut(output);
		Program.Start();
		Do("wait 100");
	}

	static void Do(params string[] commands) {
		foreach (string command in commands)
			Program.Run(command);
	}

	/// <summary>
	/// A tap issues press and release before a single frame wait. Hold instead keeps the key down
	/// for the given number of frames.
	/// </summary>
	static void Key(string key) => Do("press " + key, "release " + key, "wait 1");
	static void Hold(string key, int frames) => Do("press " + key, "wait " + frames, "release " + key);
	/// <summary>
	/// Returns null when no object has the name, and the first match wins when several share it.
	/// Get and X throw on a missing name.
	/// </summary>
	static GameObject Obj(string name) => Engine.objects.FirstOrDefault(g => g.name == name);
	static T Get<T>(string name) where T : class => Obj(name).GetComponent<T>();
	static float X(string name) => Obj(name).transform.position.x;
	/// <summary>
	/// Matches line prefixes, so "SFX pJump" also counts a longer line such as "SFX pJump at volume
	/// 0.50". Lines are split on '\n' only.
	/// </summary>
	int Count(string text) => output.ToString().Split('\n').Count(line => line.StartsWith(text));

	/// <summary>
	/// Returns the number of single-frame waits needed, which is 0 if the condition already holds.
	/// It never returns if the condition never becomes true.
	/// </summary>
	static int FramesUntil(Func<bool> done) {
		int frames = 0;
		for (; !done(); frames++)
			Do("wait 1");
		return frames;
	}

	/// <summary>
	/// Waits 80 frames after opening the level select, as the other screen changes in these tests
	/// do, then 30 frames after picking Level 1.
	/// </summary>
	static void EnterLevel1() => Do("click Play", "wait 80", "click Level 1", "wait 30");

	/// <summary>A ghost left on the plate holds the wall open while the player walks to the exit.</summary>
	static void SolveLevel1() {
		// Walks onto the plate. The plate test shows that the wall collider is off after this same
		// 100-frame hold.
		Hold("RightArrow", 100);
		Do("wait 200");
		Key("Space");
		Do("wait 145");
		Hold("RightArrow", 170);
	}

	[Fact]
	public void StartFadesTheMenuInOnTheMainScreen() {
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Obj("Main Screen").activeSelf);
		Assert.False(Obj("Fade").activeSelf);
	}

	[Fact]
	public void MenuButtonsLeadToEachScreenAndBackAndQuit() {
		// Each tuple gives a button, the screen it opens, and that screen's back button. The
		// 80-frame waits let each change finish before the active flags are read.
		foreach (var (button, screen, back) in new[] { ("Play", "Level Select Screen", "Levels Back"), ("Options", "Options Screen", "Options Back"), ("Credits", "Credits Screen", "Credits Back") }) {
			Do("click " + button, "wait 80");
			Assert.True(Obj(screen).activeSelf);
			Assert.False(Obj("Main Screen").activeSelf);
			Do("click " + back, "wait 80");
			Assert.True(Obj("Main Screen").activeSelf);
			Assert.False(Obj(screen).activeSelf);
		}
		Do("click Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PagesSlideWithTheirButtonsOffUntilTheSlideEnds() {
		Do("click Play", "wait 80");
		UIButton prev = Get<UIButton>("Prev Page"), next = Get<UIButton>("Next Page");
		Assert.False(prev.isEnabled);
		Assert.True(next.isEnabled);
		Do("click Next Page", "wait 1");
		// Both page buttons are off one frame into the slide. After 50 more frames, page 1 sits
		// one 800-unit page width to the left.
		Assert.False(prev.isEnabled || next.isEnabled);
		Do("wait 50");
		Assert.Equal(-800, X("Page 1"));
		Assert.Equal(0, X("Page 2"));
		Assert.True(prev.isEnabled);
		Assert.False(next.isEnabled);
		Do("click Prev Page", "wait 50");
		Assert.Equal(0, X("Page 1"));
		Assert.Equal(800, X("Page 2"));
		Assert.False(prev.isEnabled);
		Assert.True(next.isEnabled);
		// Leaves the level select while page 2 is showing and comes back. Page 2 still at x 0
		// shows that the page position survives the round trip.
		Do("click Next Page", "wait 50", "click Levels Back", "wait 80", "click Play", "wait 80", "click Next Page", "wait 50");
		Assert.Equal(0, X("Page 2"));
	}

	[Fact]
	public void ALockedLevelStaysShutAndAFinishedOneShowsItsStarsAndUnlocksTheNext() {
		// Level 2 starts locked, so 60 frames after the click the Menu scene is still loaded.
		Do("click Play", "wait 80", "click Level 2", "wait 60");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Get<GUILevelScript>("Level 2").levelLock.activeSelf);
		Assert.All(Get<GUILevelScript>("Level 1").score, star => Assert.Equal(0, star.color.r));
		Do("click Level 1", "wait 30");
		SolveLevel1();
		// Every star's red channel goes from 0 to 1 once Level 1 is solved.
		Assert.All(Get<GUILevelScript>("Level 1").score, star => Assert.Equal(1, star.color.r));
		Assert.False(Get<GUILevelScript>("Level 2").IsLocked());
		Assert.True(Get<UIButton>("Level 2").isEnabled);
	}

	[Fact]
	public void EnteringALevelFadesAndShowsItsNameTipAndLives() {
		Do("click Play", "wait 80", "click Level 1", "wait 5");
		// Five frames after the click the fade is showing. By frame 60 the level is loaded and the
		// fade is off again.
		Assert.True(Obj("Fade").activeSelf);
		Do("wait 55");
		Assert.Equal("Level 1", Application.loadedLevelName);
		Assert.False(Obj("Fade").activeSelf);
		Assert.True(Obj("Play Screen").activeSelf);
		Assert.Equal("Level 1", Get<UILabel>("Level Name").text);
		Assert.Equal(Get<LevelBehaviour>("Main Camera").levelText, Get<UILabel>("Tip Text").text);
		Assert.True(Obj("Tips").activeInHierarchy);
		// "x 3" is the label before any ghost has been used.
		Assert.Equal("x 3", Get<UILabel>("Ghost Count").text);
	}

	[Fact]
	public void ArrowsMoveAndStopUpJumpsFromTheGroundAndEveryActionIsRecorded() {
		EnterLevel1();
		Hold("RightArrow", 10);
		Do("wait 1");
		float x = X("Player");
		// X is read one frame after release, and ten more frames leave it unchanged, so releasing
		// stops the player outright.
		Assert.True(x > 0.5f);
		Do("wait 10");
		Assert.Equal(x, X("Player"));
		Key("UpArrow");
		Key("UpArrow");
		// The second tap comes while the player is in the air, so only one pJump line is logged
		// and the vertical speed is exactly 10.
		Assert.Equal(10, Get<Rigidbody2D>("Player").velocity.y);
		Assert.Equal(1, Count("SFX pJump"));
		Key("Space");
		Do("wait 1");
		// Distinct keeps the first occurrence of each recorded action, so the expected array is
		// also the order in which they first appeared.
		var actions = Get<Loader>("Loader").getGhosts()[0].getActions().Cast<byte>().Distinct();
		Assert.Equal(new[] { GhostRecord.RIGHT, GhostRecord.STOPLR, GhostRecord.JUMP, GhostRecord.KILL }, actions);
	}

	[Fact]
	public void DeathWithALifeLeftRestartsWithAGhostThatReplaysTheRunOnTheSameFrames() {
		Do("click Play", "wait 80", "click Level 1");
		// Level index 2 is Level 1 here. The frames counted until pDie measure how long the run
		// lasted after the left key went down.
		FramesUntil(() => Application.loadedLevel == 2);
		Do("press LeftArrow");
		int died = FramesUntil(() => Count("SFX pDie") == 1);
		Do("release LeftArrow", "wait 1");
		Assert.NotNull(Obj("Corpse(Clone)"));
		Assert.Null(Obj("Player"));
		Assert.Equal("x 2", Get<UILabel>("Ghost Count").text);
		FramesUntil(() => Obj("Player") != null);
		// The ghost's gDie comes after as many frames from the respawn as the player's death took,
		// so the replay keeps the recorded timing.
		Assert.Equal(died, FramesUntil(() => Count("SFX gDie") == 1));
		Assert.NotNull(Obj("Ghost Trail(Clone)"));
		Do("wait 1");
		// Exactly eight objects carry a GhostFade with a non-zero move one frame after the ghost
		// dies.
		Assert.Equal(8, Engine.objects.Count(g => g.GetComponent<GhostFade>() is GhostFade f && (f.move.x != 0 || f.move.y != 0)));
		Assert.NotNull(Obj("Corpse(Clone)"));
	}

	[Fact]
	public void SpaceTurnsThePlayerIntoAGhostAndRRestartsWithoutGhosts() {
		EnterLevel1();
		Key("Space");
		Do("wait 1");
		// Space uses one life, stored as one ghost. The later R restart empties the list and
		// restores "x 3" within 11 frames.
		Assert.Single(Get<Loader>("Loader").getGhosts());
		Assert.Equal("x 2", Get<UILabel>("Ghost Count").text);
		Do("wait 45");
		Key("R");
		Do("wait 11");
		Assert.Empty(Get<Loader>("Loader").getGhosts());
		Assert.Equal("x 3", Get<UILabel>("Ghost Count").text);
		Assert.NotNull(Obj("Player"));
	}

	[Fact]
	public void TheExitSparklesWinsAndLeadsToTheNextLevelThenTheMenu() {
		EnterLevel1();
		Assert.NotNull(Obj("Exit Particle(Clone)"));
		SolveLevel1();
		Assert.Equal(1, Count("SFX Win"));
		Assert.Equal("Level 2", Application.loadedLevelName);
		// Walking right for 60 frames in Level 2 returns to the Menu scene. Escape on the main
		// screen then neither pauses nor shows the pause screen.
		Hold("RightArrow", 60);
		Assert.Equal("Menu", Application.loadedLevelName);
		Do("wait 100");
		Assert.True(Obj("Main Screen").activeSelf);
		Key("Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Obj("Pause Screen").activeSelf);
		// A level started without the menu plays through its ghosts to the next level.
		UnityEngine.Object.Destroy(Obj("UI Root"));
		UnityEngine.Object.Destroy(Obj("Loader"));
		Application.LoadLevel("Level 1");
		Do("wait 6");
		SolveLevel1();
		Assert.Equal("Level 2", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", output.ToString());
	}

	[Fact]
	public void ThePowerupOrbitsAndGivesOneAirJumpAfterLanding() {
		EnterLevel1();
		Vector3 centre = Obj("Powerup").transform.position, a = Obj("Orbit 1").transform.position, b = Obj("Orbit 2").transform.position;
		// Orbit 1 sits 0.3 units from the powerup centre, and the two orbiters are mirrored
		// through it, so their x values add to twice the centre's.
		Assert.Equal(0.3f, (float)Math.Sqrt((a.x - centre.x) * (a.x - centre.x) + (a.y - centre.y) * (a.y - centre.y)), 3);
		Assert.Equal(centre.x * 2, a.x + b.x, 3);
		Hold("RightArrow", 35);
		Assert.Equal(1, Count("SFX powerup"));
		Assert.Null(Obj("Powerup"));
		Assert.Null(Obj("Orbit 1"));
		Key("UpArrow");
		Key("UpArrow");
		Key("UpArrow");
		// Of three taps after the pickup, the ground jump and one air jump log pJump. The third
		// tap logs nothing.
		Assert.Equal(2, Count("SFX pJump"));
	}

	[Fact]
	public void ThePlateHoldsItsTargetsUntilFiveStepsAfterItIsLeftAndTheWireTripsOnce() {
		EnterLevel1();
		Hold("RightArrow", 100);
		Assert.Null(Obj("Trip Wire"));
		Assert.False(Obj("Gate").collider2D.enabled);
		Collider2D wall = Obj("Wall").collider2D;
		Assert.False(wall.enabled);
		// With the plate held, the wall takes the plate's red channel and an alpha of 0.05.
		Assert.Equal(new Color(0.6392157f, 0.2156863f, 0.2156863f, 0.05f), Get<SpriteRenderer>("Wall").color);
		Assert.Equal(Get<SpriteRenderer>("Plate").color.r, Get<SpriteRenderer>("Wall").color.r);
		GameObject shut = new GameObject("Shut");
		shut.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1);
		shut.AddComponent<Collider2D>();
		shut.AddComponent<ToggleObject>();
		GameObject plate = new GameObject("Red Plate");
		plate.AddComponent<SpriteRenderer>();
		PressureSwitch red = plate.AddComponent<PressureSwitch>();
		red.red = true;
		red.targets = new[] { shut };
		// One frame after being created, a red PressureSwitch gives its new ToggleObject target
		// the same open colour as the level's wall.
		Do("wait 1");
		Assert.Equal(new Color(0.6392157f, 0.2156863f, 0.2156863f, 0.05f), shut.GetComponent<SpriteRenderer>().color);
		Key("Space");
		// After Space frees the plate, the wall stays open for five frames and closes on the sixth
		// with full alpha. The Gate stays open and the Trip Wire is already gone.
		Do("wait 5");
		Assert.False(wall.enabled);
		Do("wait 1");
		Assert.True(wall.enabled);
		Assert.Equal(1, Get<SpriteRenderer>("Wall").color.a);
		Assert.False(Obj("Gate").collider2D.enabled);
	}

	[Fact]
	public void EscapePausesAndResumesWithOptionsBetweenAndQuitsToMain() {
		EnterLevel1();
		Key("Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Obj("Pause Screen").activeSelf);
		Hold("RightArrow", 10);
		// Time.timeScale is 0, so the 10-frame hold leaves the player at its starting x of 0.
		Assert.Equal(0, X("Player"));
		Do("click Pause Options", "wait 1");
		Assert.True(Obj("Options Screen").activeSelf);
		Assert.False(Obj("Play Screen").activeSelf);
		Do("click Options Back", "wait 1");
		Assert.True(Obj("Pause Screen").activeSelf);
		Do("click Pause Options", "wait 1");
		// Escape from the options opened during a pause closes both screens and resumes play in
		// one step.
		Key("Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Obj("Options Screen").activeSelf || Obj("Pause Screen").activeSelf);
		Assert.True(Obj("Play Screen").activeSelf);
		Key("Escape");
		Do("click Quit To Main", "wait 100");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Obj("Main Screen").activeSelf);
	}

	[Fact]
	public void SlidersSetTheVolumesEffectsPlayAndTheCrossFadeIsResetASecondAfterEntering() {
		// The slide commands set the slider values, and the sound manager's volumes follow them.
		Do("click Options", "wait 80", "slide SFX Volume 0.5", "slide Music Volume 0.25");
		Assert.Equal(0.5f, SoundManager.sfxVolume);
		Assert.Equal(0.25f, SoundManager.musicVolume);
		Do("click Options Back", "wait 80", "click Play", "wait 80", "click Level 1");
		Assert.Equal(1, SoundManager.crossDuration);
		FramesUntil(() => Application.loadedLevel == 2);
		// crossDuration is still 1 at 48 frames after the load and 0 at 50.
		Do("wait 48");
		Assert.Equal(1, SoundManager.crossDuration);
		Do("wait 2");
		Assert.Equal(0, SoundManager.crossDuration);
		Key("UpArrow");
		Do("wait 1");
		// The logged line carries the SFX volume with two decimals, showing that the slider value
		// reaches effect playback.
		Assert.Equal(1, Count("SFX pJump at volume 0.50"));
	}

	[Fact]
	public void TheCameraFollowsInsideItsBoundsAndFadesInAndOut() {
		Do("click Play", "wait 80", "click Level 1");
		FramesUntil(() => Application.loadedLevel == 2);
		Do("wait 1");
		SpriteRenderer fade = Get<SpriteRenderer>("Camera Fade(Clone)");
		// The camera fade starts at alpha 0.9 and reaches 0 by the tenth frame.
		Assert.Equal(0.9f, fade.color.a, 3);
		Do("wait 9");
		Assert.Equal(0, fade.color.a);
		Vector3 camera = Obj("Main Camera").transform.position;
		// The expected start is x = -6 + 20/3 ≈ 0.667 and y = -2 + 5 = 3. After 50 frames of
		// walking, the camera's x matches the player's.
		Assert.Equal(-6 + 5 * 4 / 3f, camera.x, 3);
		Assert.Equal(-2 + 5, camera.y);
		Hold("RightArrow", 50);
		Assert.Equal(X("Player"), X("Main Camera"));
		Key("R");
		// A restart with R brings the fade back to 0.9 within eight frames.
		Do("wait 8");
		Assert.Equal(0.9f, fade.color.a, 3);
	}

	[Fact]
	public void ThirtyGreyShapesFadeInAndOutInsideTheBounds() {
		// The thirty shapes already exist on the menu. Their alphas are sampled so the loop can
		// check that each one changes within 10 frames.
		var shapes = Engine.objects.Where(g => g.name == "Background(Clone)").ToList();
		Assert.Equal(30, shapes.Count);
		float[] before = shapes.Select(s => s.GetComponent<BackgroundScript>().img.GetComponent<SpriteRenderer>().color.a).ToArray();
		Do("wait 10");
		for (int i = 0; i < 30; i++) {
			Vector3 p = shapes[i].transform.position;
			Color c = shapes[i].GetComponent<BackgroundScript>().img.GetComponent<SpriteRenderer>().color;
			Assert.InRange(p.x, -10, 10);
			Assert.InRange(p.y, -7.5f, 7.5f);
			Assert.True(c.r == c.g && c.g == c.b);
			Assert.InRange(c.a, 0, 0.25f);
			Assert.NotEqual(before[i], c.a);
		}
	}

	[Fact]
	public void TheViewportCameraFitsBetweenItsCorners() {
		Camera camera = Get<Camera>("Viewport Camera");
		// The rect is compared as printed text rather than by exact float equality of each field.
		Assert.Equal(new Rect(0.2f, 0.2f, 0.6f, 0.6f).ToString(), camera.rect.ToString());
		Assert.Equal(0.6f, camera.orthographicSize, 3);
	}

	[Fact]
	public void GhostSpawnerSkipSceneAndTheClock() {
		EnterLevel1();
		Key("Space");
		Do("wait 45");
		var spawner = new GameObject("Spawner");
		spawner.transform.position = new Vector3(5, 5, 0);
		// The spawner reuses the player's ghost prefab. One frame later a Ghost clone stands at
		// the spawner's position (5, 5).
		spawner.AddComponent<GhostSpawner>().ghostPrefab = Get<PlayerMovement>("Player").ghostPrefab;
		Do("wait 1");
		Assert.Contains(Engine.objects, g => g.name == "Ghost(Clone)" && g.transform.position.x == 5 && g.transform.position.y == 5);
		GameGUI gui = Get<GameGUI>("UI Root");
		gui.updateClock(0.5f);
		Assert.Equal(0.5f, gui.cdSlider.value);
		// A SkipScene object moves on to the next level within one frame.
		new GameObject("Skip").AddComponent<SkipScene>();
		Do("wait 1");
		Assert.Equal("Level 2", Application.loadedLevelName);
		Key("Escape");
		Do("click Quit To Main", "wait 1");
		// Once the game has quit to the main menu, updateClock no longer changes the slider, which
		// keeps 0.5.
		gui.updateClock(0.25f);
		Assert.Equal(0.5f, gui.cdSlider.value);
	}

	[Fact]
	public void Rules_LivesCountTheGhostsUsedAndTheListGrowsPastFive() {
		EnterLevel1();
		Loader loader = Get<Loader>("Loader");
		for (int i = 0; i < 6; i++)
			loader.addGhost(new GhostRecord());
		Assert.Equal(6, loader.getGhosts().Length);
		Assert.Equal(3 - 6, loader.getLives());
	}

	[Fact]
	public void Rules_WithNoLifeLeftSpaceDoesNothingAndDeathClearsTheGhosts() {
		EnterLevel1();
		for (int i = 0; i < 3; i++) {
			Key("Space");
			Do("wait 45");
		}
		// After three Space presses the count label is a single space.
		Assert.Equal(" ", Get<UILabel>("Ghost Count").text);
		Key("Space");
		Do("wait 5");
		Assert.NotNull(Obj("Player"));
		Hold("LeftArrow", 40);
		// The four pDie lines counted here are all those logged in this test, including the three
		// runs ended with Space.
		Assert.Equal(4, Count("SFX pDie"));
		Do("wait 15");
		Assert.NotNull(Obj("Player"));
		Assert.Empty(Get<Loader>("Loader").getGhosts());
		Assert.Null(Obj("Ghost(Clone)"));
		Assert.Equal("x 3", Get<UILabel>("Ghost Count").text);
	}

	[Fact]
	public void Rules_ScoresCapAtThreeBlackenAtZeroAndUnlockTakesTheGivenLevel() {
		Do("click Play", "wait 80");
		GUILevelScript level = Get<GUILevelScript>("Level 1");
		// A score of 5 lights every star just as 3 would, and a score of 0 blackens them all.
		level.setScore(5);
		Assert.All(level.score, star => Assert.Equal(1, star.color.g));
		level.setScore(0);
		Assert.All(level.score, star => Assert.Equal(0, star.color.g));
		Get<GameGUI>("UI Root").UnlockLevel(0);
		Assert.True(Get<GUILevelScript>("Level 2").IsLocked());
		// UnlockLevel(1) unlocks Level 2, while UnlockLevel(0) left it locked.
		Get<GameGUI>("UI Root").UnlockLevel(1);
		Assert.False(Get<GUILevelScript>("Level 2").IsLocked());
		Assert.False(Get<GUILevelScript>("Level 2").levelLock.activeSelf);
	}

	[Fact]
	public void Rules_EscapeGoesBackOnlyFromOptionsCreditsAndLevelSelectAndPausesOnlyWhilePlaying() {
		// On the main screen, Escape neither starts a fade nor opens the pause screen. From each
		// of the three sub-screens, Escape returns to the main screen within 80 frames.
		Key("Escape");
		Assert.False(Obj("Fade").activeSelf);
		Assert.False(Obj("Pause Screen").activeSelf);
		foreach (string button in new[] { "Play", "Options", "Credits" }) {
			Do("click " + button, "wait 80");
			Key("Escape");
			Do("wait 80");
			Assert.True(Obj("Main Screen").activeSelf);
		}
		Assert.Equal(1, Time.timeScale);
	}
}
