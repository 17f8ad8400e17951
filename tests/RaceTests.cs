/*
 * Builds the Play scene in code and checks the count-in, jumps, flips and steering, deaths and
 * respawns, finish timing with pauses, and drags. RaceScene first resets the static state a race
 * reads: mountain, racer and charge. It then stores a terrain prefab and a background among the
 * resources, before creating the scene objects and wiring their fields. Its public fields give the
 * tests the objects they read. Started waits out the count-in, and Touch and Tap send screen
 * input, one step per touch phase.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The Play scene's race objects, built inactive, fields set, then activated; LevelLoader last. The
/// terrain prefab ("Grass_1") holds the ground, a breakable "Box", a "Deathpoint" and the "Finish".
/// </summary>
public class RaceScene
{
	/// <summary>
	/// Default parent for Add; it is deactivated in the constructor before any child is added and
	/// activated at the end.
	/// </summary>
	public GameObject Root = new GameObject("Play");
	public PlayerPhysicsController Rider;
	public DeathAnimationController Crash;
	public SkeletonAnimation CountInMan, Gate, Grassman, Text, RiderSpine;
	public Renderer Overlay, Hint, Flash;
	public Transform Top, Bottom;
	public PauseButton Pause;

	public T Add<T>(string name, GameObject parent = null) where T : Component
	{
		var go = new GameObject(name);
		// With no parent given, the object goes under Root.
		go.transform.parent = (parent ?? Root).transform;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// An empty transform at a local height: the rider's head and ground checks 25 above and below
	/// its centre, and the UI's top and bottom anchors.
	/// </summary>
	static Transform Point(GameObject parent, string name, float y)
	{
		var t = new GameObject(name).transform;
		t.parent = parent.transform;
		t.localPosition = new Vector3(0, y, 0);
		return t;
	}

	/// <summary>
	/// A tagged object at (x, 0) with a collider width wide and 20 high.
	/// </summary>
	static GameObject Box(GameObject parent, string name, string tag, float x, float width = 20)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, 20);
		return go;
	}

	/// <summary>
	/// The Spine object with the animation and skin controllers that StartSequence reads.
	/// </summary>
	SkeletonAnimation Spine(string name)
	{
		var s = Add<SkeletonAnimation>(name);
		s.gameObject.AddComponent<SpineAnimationController>();
		s.gameObject.AddComponent<SpineSkinController>();
		return s;
	}

	public RaceScene()
	{
		// Statics carry over between tests, so each scene starts on the Tutorial with a new racer
		// and no charge.
		ProgressModel.CurrentMountain = Mountain.Tutorial;
		GameTest.NewRacer();
		Charge.ChargeEnabled = false;
		// The background is stored before LevelLoader starts; the count-in test finds its clone at
		// z -10.
		Host.Resources["GrassBackground"] = Host.Prefab(new GameObject("GrassBackground"));
		var terrain = new GameObject("Terrain");
		terrain.SetActive(false);
		terrain.AddComponent<PhysicalObjectManager>();
		// The ground is 100000 wide around x 0 on the Ground layer, so its top is at y 10 and
		// spans the box at 3000, the death point at 4000 and the finish at 5000.
		Box(terrain, "Ground", "Untagged", 0, 100000).layer = LayerMask.NameToLayer("Ground");
		GameObject box = Box(terrain, "Box", "Destructable", 3000);
		box.AddComponent<Rigidbody2D>();
		box.AddComponent<ChargeableObject>();
		Box(terrain, "Deathpoint", "Deathpoint", 4000);
		Box(terrain, "Finish", "Finish", 5000);
		// The terrain is turned into a prefab while still inactive, and the level loader spawns it
		// as "Grass_1".
		Host.Resources["Grass_1"] = Host.Prefab(terrain);

		Root.SetActive(false);
		Camera cam = Add<Camera>("Camera");
		cam.gameObject.AddComponent<PlayCamera>();
		InputManager input = Add<InputManager>("InputManager");
		Host.Set(input, "cam", cam);
		// A mask of -1 takes every layer.
		Host.Set(input, "Layer", (LayerMask)(-1));

		Rider = Add<PlayerPhysicsController>("Rider");
		GameObject r = Rider.gameObject;
		r.tag = "Player";
		// At y 30 the ground check, 25 lower, sits at y 5, inside the ground, so the rider starts
		// grounded.
		r.transform.position = new Vector3(0, 30, 0);
		r.AddComponent<Rigidbody2D>();
		r.AddComponent<BoxCollider2D>();
		r.AddComponent<CountRotations>();
		Host.Set(r.AddComponent<YakController>(), "HeadCheck", Point(r, "HeadCheck", 25));
		Host.Set(Rider, "GroundCheck", Point(r, "GroundCheck", -25));
		Host.Set(Rider, "wheels", new[] { Add<Rigidbody2D>("Wheel", r), Add<Rigidbody2D>("Wheel", r) });
		RiderSpine = Add<SkeletonAnimation>("Spine", r);
		RiderSpine.gameObject.AddComponent<SpineSkinController>();
		Host.Set(Rider, "FrontWheelJoint", r.AddComponent<WheelJoint2D>());
		Host.Set(Rider, "RearWheelJoint", r.AddComponent<WheelJoint2D>());

		Crash = Add<DeathAnimationController>("DeathAnimation");
		// The crash has a Player and a Yak body with hidden renderers, shown only when the rider
		// dies.
		foreach(string part in new[] { "Player", "Yak" })
		{
			Rigidbody2D b = Add<Rigidbody2D>(part, Crash.gameObject);
			b.gameObject.AddComponent<SkeletonAnimation>().GetComponent<Renderer>().enabled = false;
			b.gameObject.AddComponent<SpineSkinController>();
			Host.Set(Crash, part, b.gameObject);
		}
		GameController game = Add<GameController>("GameController");
		Host.Set(game, "Player", Rider);
		Host.Set(game, "DeathAnimation", Crash);
		Add<CountIn>("CountIn");
		Add<Timer>("Timer");

		StartSequence start = Add<StartSequence>("StartSequence");
		CountInMan = Spine("CountInMan");
		Gate = Spine("Gate");
		Host.Set(start, "CountInAnimation", CountInMan.GetComponent<SpineAnimationController>());
		Host.Set(start, "GateAnimation", Gate.GetComponent<SpineAnimationController>());
		Host.Set(start, "ManSkinController", CountInMan.GetComponent<SpineSkinController>());
		Host.Set(start, "GateManSkinController", Gate.GetComponent<SpineSkinController>());
		Grassman = Spine("Grassman");
		Grassman.gameObject.AddComponent<CountinGrassman>();

		RespawnController respawn = Add<RespawnController>("Respawn");
		Host.Set(respawn, "Background", respawn.gameObject.AddComponent<tk2dTiledSprite>());
		Host.Set(respawn, "Skull", Add<tk2dSpriteAnimator>("Skull", respawn.gameObject));
		Host.Set(respawn, "Tap", Add<tk2dSpriteAnimator>("Tap", respawn.gameObject));
		// The respawn background's renderer: the tests read its enabled flag to tell whether the
		// respawn screen is up.
		Overlay = respawn.GetComponent<Renderer>();
		Text = Add<SkeletonAnimation>("TextFeedback");
		Text.gameObject.AddComponent<TextFeedbackController>();
		TouchFeedbackController touch = Add<TouchFeedbackController>("TouchFeedback");
		Host.Set(touch, "Animator", Add<tk2dSpriteAnimator>("Hint", touch.gameObject));
		Hint = touch.transform.Find("Hint").GetComponent<Renderer>();
		Flash = Add<tk2dTiledSprite>("Flash").GetComponent<Renderer>();
		Flash.gameObject.AddComponent<ScreenFlash>();
		// Hidden at the start, so the tests can see them come on.
		Hint.enabled = Flash.enabled = Text.GetComponent<Renderer>().enabled = false;

		UIController ui = Add<UIController>("UI");
		Top = Point(ui.gameObject, "Top", 0);
		Bottom = Point(ui.gameObject, "Bottom", 0);
		// The finish moves these anchors off screen, Top to y 350 and Bottom to y -350.
		Host.Set(ui, "TOP_UI_ELEMENTS", new[] { Top.gameObject });
		Host.Set(ui, "BOTTOM_UI_ELEMENTS", new[] { Bottom.gameObject });
		Pause = Add<PauseButton>("Pause");
		// A collider at (400, 300), so Host.Tap reaches the pause button.
		Pause.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
		Pause.transform.position = new Vector3(400, 300, 0);
		Host.Set(Add<EveryplayController>("Everyplay"), "ReplayButton", Add<ClickButton>("Replay"));
		Add<LevelLoader>("LevelLoader");
		Root.SetActive(true);
	}

	/// <summary>The scene after its count-in: the race is on.</summary>
	public static RaceScene Started()
	{
		var s = new RaceScene();
		// The count-in takes about 3 s, so 4 s is enough.
		Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));
		return s;
	}

	public Collider2D Level(string name) { return GameObject.Find(name).GetComponent<Collider2D>(); }

	/// <summary>A touch, by default in the sky: on no object, so it is the rider's.</summary>
	public void Touch(float x, TouchPhase phase, float y = 600)
	{
		Host.Touch(new Vector2(x, y), phase);
		Host.Step();
	}

	public void Tap()
	{
		Touch(512, TouchPhase.Began);
		Touch(512, TouchPhase.Ended);
	}
}

public class RaceTests : GameTest
{
	[Fact]
	public void LoadedLevelDressesTheRiderSkinsTheWorldsMenCountsInThenStartsTheRace()
	{
		// Both flags are set first, so the test can see the new scene clear them.
		GameController.IsPlaying = GameController.HasFinished = true;
		var s = new RaceScene();
		// The racer is replaced after the scene is built; one step then applies the mohawk, with
		// black hair giving a red of 0.
		NewRacer(skin: new() { YakSkinItem.PlayerHead_Mohawk }, hair: Color.black);
		Host.Step();
		Spine.Slot hair = s.RiderSpine.skeleton.FindSlot("slot_rider_hair");
		// The count-in man and the gate wear the grass skin.
		Assert.Equal(("mohawk_hair", 0f, "grass", "grass"), (hair.attachment.Name, hair.R, s.CountInMan.skeleton.SkinName, s.Gate.skeleton.SkinName));

		Assert.Equal(-10f, GameObject.Find("GrassBackground(Clone)").transform.position.z);
		Assert.Equal("countdown", s.CountInMan.AnimationName);
		Assert.Equal("countdown", s.Grassman.AnimationName);
		Assert.Equal("open", s.Gate.AnimationName);
		Assert.False(GameController.IsPlaying);
		Assert.False(GameController.HasFinished);
		Assert.True(s.Rider.IsGrounded);
		// At the start the camera shows the rider but not the finish at x 5000.
		Assert.True(PlayCamera.IsObjectOnCamera(s.Rider.transform));
		Assert.False(PlayCamera.IsObjectOnCamera(GameObject.Find("Finish").transform));

		// The race must start between 2.9 s and 3.1 s, with recording begun and the gate and
		// count-in man idle.
		Host.StepSeconds(2.9f);
		Assert.False(GameController.IsPlaying);
		Host.StepSeconds(0.2f);
		Assert.True(GameController.IsPlaying);
		Assert.True(Everyplay.IsRecording());
		Assert.Equal("idleopen", s.Gate.AnimationName);
		Assert.Equal("idle", s.CountInMan.AnimationName);
	}

	[Fact]
	public void JumpFlipAndSteerReachTheFeedbackAndTheStats()
	{
		var s = RaceScene.Started();
		Probe stats = Probe.On(YakController.ON_STATS_UPDATED), air = Probe.On(YakController.ON_YAK_AIRTIME_UPDATED);

		// A touch in the sky is a jump: the rider rises at once.
		s.Touch(512, TouchPhase.Began);
		Assert.True(s.Rider.body.velocity.y > 0);
		s.Touch(512, TouchPhase.Ended);

		// Lifted to y 500, the rider is airborne; a touch at x 900 shows the hint mirrored, at x
		// 388.
		s.Rider.transform.position = new Vector3(0, 500, 0);
		Host.Step();
		s.Touch(900, TouchPhase.Began);
		Assert.True(s.Hint.enabled);
		Assert.Equal(-1f, s.Hint.transform.localScale.x);
		Assert.Equal(388f, s.Hint.transform.position.x);
		// The rider turns 90 degrees a step up to 360; no feedback shows during the turn, and one
		// step after the full turn shows the text and the flash.
		for(int a = 90; a <= 360; a += 90)
		{
			Assert.False(s.Text.GetComponent<Renderer>().enabled);
			s.Rider.transform.eulerAngles = new Vector3(0, 0, a);
			Host.Step();
		}
		Host.Step();
		Assert.True(s.Text.GetComponent<Renderer>().enabled);
		Assert.True(s.Flash.enabled);

		Host.StepSeconds(0.5f);
		// Back on the ground, one airtime update is sent.
		s.Rider.transform.position = new Vector3(0, 30, 0);
		Host.Step();
		Assert.Single(air.Got);
		Host.Trigger(s.Rider.gameObject, s.Level("Finish"));
		var st = (YakController.Stats)Assert.Single(stats.Got);
		// The finish's stats: one jump, one flip, no wipeouts.
		Assert.Equal((1, 1, 0), (st.jumps, st.flips, st.wipeouts));
	}

	[Fact]
	public void BreakableHeadAndDeathpointKillAndATapRespawnsWhereTheRiderLastTouchedDown()
	{
		var s = RaceScene.Started();
		Probe stats = Probe.On(YakController.ON_STATS_UPDATED);
		// Airborne at (50, 500), landing at (100, 30), then riding on to (200, 30): the landing,
		// not the last ground position, is the respawn point.
		foreach(var (x, y) in new[] { (50, 500), (100, 30), (200, 30) })
		{
			s.Rider.transform.position = new Vector3(x, y, 0);
			Host.Step();
		}

		// The breakable box kills: the respawn screen shows, the rider is moved to y -100000, and
		// the crash rider appears at x 200, where it died.
		Host.Trigger(GameObject.Find("Box"), s.Rider.GetComponent<Collider2D>());
		Assert.True(s.Overlay.enabled);
		Assert.Equal(-100000f, s.Rider.transform.position.y);
		Assert.True(s.Crash.rider.GetComponent<Renderer>().enabled);
		Assert.Equal(200f, s.Crash.rider.transform.position.x);
		// An end of a touch alone does not respawn; a full tap does.
		s.Touch(512, TouchPhase.Ended);
		Assert.True(s.Overlay.enabled);
		s.Tap();
		Assert.False(s.Overlay.enabled);
		Assert.False(s.Hint.enabled);
		Assert.False(s.Crash.rider.GetComponent<Renderer>().enabled);
		// Respawned at the landing point (100, 30).
		Assert.Equal(new Vector3(100, 30, 0), s.Rider.transform.position);

		Host.Step();
		// Upside down at 180 degrees the rider hits its head; the tap respawns it upright.
		s.Rider.transform.eulerAngles = new Vector3(0, 0, 180);
		Host.Step();
		Assert.True(s.Overlay.enabled);
		s.Tap();
		Assert.False(s.Overlay.enabled);
		Assert.Equal(0f, s.Rider.transform.eulerAngles.z);

		Host.Trigger(s.Rider.gameObject, s.Level("Deathpoint"));
		Assert.True(s.Overlay.enabled);
		s.Tap();
		Host.Trigger(s.Rider.gameObject, s.Level("Finish"));
		// Three deaths: box, head and death point, each counted once.
		Assert.Equal(3, ((YakController.Stats)Assert.Single(stats.Got)).wipeouts);
		Assert.Equal((1, 1, 1, 3), (PlayerModel.PlayerDeaths(Death.BoxCollision), PlayerModel.PlayerDeaths(Death.HitHead), PlayerModel.PlayerDeaths(Death.Deathpoint), PlayerModel.TotalDeaths()));
	}

	[Fact]
	public void FinishGivesTheTimeWithoutPausesAndMovesTheUIOffAndPauseTapsAreNoJumps()
	{
		var s = RaceScene.Started();
		Probe time = Probe.On(Timer.OnTimerFinishSignal), stats = Probe.On(YakController.ON_STATS_UPDATED);
		// One second of racing, 2 s paused, 0.5 s more: the finish time must be 1.5 to 1.6 s, so
		// the paused time is not counted.
		Host.StepSeconds(1f);
		Host.Tap(s.Pause.gameObject);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Everyplay.IsPaused());
		Host.StepSeconds(2f);
		Host.Tap(s.Pause.gameObject);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Everyplay.IsPaused());
		Host.StepSeconds(0.5f);

		Host.Trigger(s.Rider.gameObject, s.Level("Finish"));
		// A second finish trigger sends no second time or stats.
		Host.Trigger(s.Rider.gameObject, s.Level("Finish"));
		float t = (float)Assert.Single(time.Got);
		Assert.InRange(t, 1.5f, 1.6f);
		// The taps on the pause button count no jumps.
		Assert.Equal(0, ((YakController.Stats)Assert.Single(stats.Got)).jumps);
		Assert.Equal(Helpers.FormatTimeStamp(t), Everyplay.Metadata["time"]);
		Assert.True(GameController.HasFinished);
		Assert.False(GameController.IsPlaying);
		// The finish moves the UI anchors off screen.
		Assert.Equal(350f, s.Top.localPosition.y);
		Assert.Equal(-350f, s.Bottom.localPosition.y);
	}

	[Fact]
	public void ADragIsNoClickAndEndsWithItsTouch()
	{
		// The scene is not started; only its input and camera matter here.
		var s = new RaceScene();
		ClickButton button = s.Add<ClickButton>("Draggable");
		button.gameObject.AddComponent<Draggable>();
		button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
		button.transform.position = new Vector3(-300, 200, 0);
		Probe clicks = Probe.On(button.ON_CLICK);

		// The touch begins on the button, moves 48 to the right and ends where it began; the move
		// makes it a drag, so no click is sent.
		s.Touch(212, TouchPhase.Began, 584);
		s.Touch(260, TouchPhase.Moved, 584);
		s.Touch(212, TouchPhase.Ended, 584);
		Assert.Empty(clicks.Got);
		// A plain tap then clicks once.
		Host.Tap(button.gameObject);
		Assert.Single(clicks.Got);
	}
}
