/*
 * Builds the Play scene's pick-up and power-up objects in code and drives them through races to
 * check coins, the magnet, free spins, the doubler, apple charges and ghost records. Parts are
 * made under an inactive holder and wired with Host.Set before the holder is activated, so their
 * startup code finds every field filled. Each test sets S to a new RaceScene first. Powerups must
 * then run before SpinTo or Activate, because it fills Rig, Wheel, Spin, PButton and the renderers
 * those helpers read. Probes are attached before the events they record, and the finish trigger
 * releases the end-of-race stats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
	/// <summary>
	/// The running test's race scene: Rider, Pick and Powerups read it, so every test assigns it
	/// before anything else.
	/// </summary>
	RaceScene S;
	/// <summary>
	/// Holder of all power-up parts; the free-spin test destroys it and calls Powerups again to get
	/// a fresh wheel and button.
	/// </summary>
	GameObject Rig;
	Rigidbody2D Wheel;
	SpinButton Spin;
	ClickButton PButton;
	/// <summary>
	/// Their enabled flags show whether the spin prompt and the sequence overlay are on screen.
	/// </summary>
	Renderer SpinText, Overlay;

	/// <summary>
	/// The collider that pick-ups are triggered with, as if the rider had touched them.
	/// </summary>
	Collider2D Rider { get { return S.Rider.GetComponent<Collider2D>(); } }

	/// <summary>An inactive holder: its parts wake when it is activated.</summary>
	static GameObject Holder()
	{
		var h = new GameObject("Holder");
		// Deactivated while still empty, so no part added later runs its startup until the caller
		// activates the holder.
		h.SetActive(false);
		return h;
	}

	/// <summary>
	/// Makes a named component under the holder at (x, y) with a 50 by 50 box collider, so it can
	/// be tapped or can take a trigger.
	/// </summary>
	static T Part<T>(GameObject holder, string name, float x = 0, float y = 0) where T : Component
	{
		T c = Make<T>(name, holder);
		c.transform.position = new Vector3(x, y, 0);
		c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
		return c;
	}

	/// <summary>The power-up wheel, sequence and button as the Play scene holds them.</summary>
	void Powerups()
	{
		Rig = Holder();
		var wheel = Part<PowerupWheelController>(Rig, "WheelController");
		var text = Part<FlashingText>(Rig, "SpinText");
		var seq = Part<PowerupSequenceController>(Rig, "Sequence");
		var overlay = Part<tk2dTiledSprite>(Rig, "Overlay");
		var button = Part<PowerupButton>(Rig, "PowerupButton");
		// The wheel body, the spin button and the power-up button's ClickButton are kept in
		// fields, because SpinTo and Activate act on them.
		Host.Set(wheel, "WheelBody", Wheel = Part<Rigidbody2D>(Rig, "Wheel"));
		Host.Set(wheel, "Pointer", Part<PowerupPointer>(Rig, "Pointer"));
		Host.Set(wheel, "Button", Spin = Part<SpinButton>(Rig, "Spin", 300, 300));
		Host.Set(wheel, "SpinText", text);
		Host.Set(wheel, "SpineMan", Part<SkeletonAnimation>(Rig, "Man").gameObject.AddComponent<SpineSkinController>());
		Host.Set(seq, "Overlay", overlay);
		// Host.Set answers its target, so the animator, already given its default clip, becomes
		// the sequence's field in one expression.
		Host.Set(seq, "Explosion", Host.Set(Part<tk2dSpriteAnimator>(Rig, "E"), "m_DefaultClip", "PowerupExplosion"));
		Host.Set(seq, "Lightning", Host.Set(Part<tk2dSpriteAnimator>(Rig, "L"), "m_DefaultClip", "PowerupLightening"));
		Host.Set(seq, "IconSprite", Part<tk2dSprite>(Rig, "Icon"));
		// The sequence centres on the scene's rider, which is why S must exist before this runs.
		Host.Set(seq, "PlayerCenterPoint", S.Rider.transform);
		// The ClickButton is a child of the power-up button; the tests read its parent's active
		// flag to see whether the power-up button is shown.
		Host.Set(button, "Button", PButton = Part<ClickButton>(button.gameObject, "Button", -300, 300));
		// The clipped sprite carries the icon that Activate checks by name.
		PButton.gameObject.AddComponent<tk2dClippedSprite>();
		Host.Set(Host.Set(Part<PlayerPowerupController>(Rig, "Powerups"), "Sequence", seq), "Button", button);
		SpinText = text.GetComponent<Renderer>();
		Overlay = overlay.GetComponent<Renderer>();
		// Activated last, after every field above is set.
		Rig.SetActive(true);
	}

	/// <summary>Spins the wheel, then stops it as physics would, with the item under the pointer.</summary>
	void SpinTo(PowerupType type)
	{
		// The item is parented to the wheel body and typed with the wanted power-up, so it is what
		// the pointer meets.
		var item = Host.Set(Part<PowerupWheelItem>(Wheel.gameObject, type.ToString()), "Type", type);
		Host.Tap(Spin.gameObject);
		// A tap on the spin button must set the wheel turning at 600 or more.
		Assert.True(Wheel.angularVelocity >= 600);
		// The wheel is stopped by hand and the pointer is given the item's collider, as a wheel
		// coming to rest under the pointer would do.
		Wheel.angularVelocity = 0;
		Host.Trigger(GameObject.Find("Pointer"), item.GetComponent<Collider2D>());
		Host.Step();
	}

	/// <summary>From the spin to the active power-up, through its button and sequence.</summary>
	void Activate(PowerupType type)
	{
		SpinTo(type);
		// After a second the button must show the icon "icons_" plus the type in lower case, for
		// example "icons_magnet" for Magnet.
		Host.StepSeconds(1f);
		Assert.Equal("icons_" + type.ToString().ToLower(), PButton.GetComponent<tk2dClippedSprite>().CurrentSprite.name);
		Host.Tap(PButton.gameObject);
		// Tapping the button pauses time and shows the overlay; the sequence must then bring
		// timeScale back to 1 within 3 s and hide the overlay.
		Assert.True(Time.timeScale == 0f && Overlay.enabled);
		Assert.True(Host.StepUntil(() => Time.timeScale == 1f, 3f));
		Assert.False(Overlay.enabled);
		Assert.Equal(type, PlayerPowerupController.ActivePowerup);
	}

	static T Pickup<T>(float x, float y = 0) where T : Component
	{
		// Each pick-up gets a holder of its own, so it starts only once its position is set.
		var h = Holder();
		T c = Part<T>(h, typeof(T).Name, x, y);
		h.SetActive(true);
		return c;
	}

	/// <summary>A pick-up touched by the rider after its first frame.</summary>
	void Pick<T>() where T : Component
	{
		T c = Pickup<T>(0);
		// One step first, so the trigger reaches a pick-up that has already run its first frame.
		Host.Step();
		Host.Trigger(c.gameObject, Rider);
	}

	[Fact]
	public void CoinsArePulledByTheMagnetCollectedAndCountedAtTheFinish()
	{
		S = new RaceScene();
		S.Root.AddComponent<CoinCounter>();
		// The near coin starts about 212 from the rider at (0, 30), since the square root of 200²
		// + 70² is about 211.9; the far one is 2000 out.
		CoinCollectable near = Pickup<CoinCollectable>(200, 100), far = Pickup<CoinCollectable>(2000);
		// Attached before the race, so the finish's stats land in this probe.
		Probe stats = Probe.On(CoinCounter.ON_COIN_STATS_UPDATED);
		Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));
		Powerups();
		Activate(PowerupType.Magnet);
		Host.StepSeconds(1f);
		// After a second of magnet the near coin must be 171 to 173 from the rider, while the far
		// coin must keep its x.
		Assert.InRange(Vector3.Distance(near.transform.position, S.Rider.transform.position), 171f, 173f);
		Assert.Equal(2000f, far.transform.position.x);
		Host.Trigger(near.gameObject, Rider);
		// Touching the coin counts it at once: the new racer goes from 0 to 1 coin.
		Assert.Equal(1, PlayerModel.coins);
		Host.StepSeconds(0.6f);
		// 0.6 s after collection the coin's collider must be off.
		Assert.False(near.GetComponent<Collider2D>().enabled);
		Host.Trigger(S.Rider.gameObject, S.Level("Finish"));
		var st = (CoinCounter.Stats)Assert.Single(stats.Got);
		// One of the scene's two coins was collected.
		Assert.Equal((1, 2), (st.collected, st.total));
	}

	[Fact]
	public void AFreeSpinRearmsTheWheelAndThePowerupRunsToItsEnd()
	{
		S = new RaceScene();
		S.Root.AddComponent<CoinCounter>();
		Powerups();
		// A coin at x 0, where the rider starts, collected later to see the doubler at work.
		CoinCollectable coin = Pickup<CoinCollectable>(0);
		Probe ended = Probe.On(PlayerPowerupController.ON_POWERUP_DEACTIVATED), stats = Probe.On(CoinCounter.ON_COIN_STATS_UPDATED);
		SpinTo(PowerupType.FreeSpin);
		// A free spin must bring back the spin prompt and leave the wheel kinematic, ready to spin
		// again.
		Assert.True(SpinText.enabled && Wheel.isKinematic);
		// The game's 60 frames a second, faster than the fixed step: the power-up still lasts 30 s.
		Host.FrameTime = 1f / 60;
		Activate(PowerupType.Doubler);
		Assert.False(SpinText.enabled);
		Host.Trigger(coin.gameObject, Rider);
		// Under the doubler one coin counts as 2.
		Assert.Equal(2, PlayerModel.coins);
		// 29 s in, the power-up is still on; 1.1 s later it must have ended exactly once, as
		// Doubler, with its button hidden.
		Host.StepSeconds(29f);
		Assert.Empty(ended.Got);
		Host.StepSeconds(1.1f);
		Assert.Equal(PowerupType.Doubler, Assert.Single(ended.Got));
		Assert.False(PButton.transform.parent.gameObject.activeSelf);

		// A fresh rig, so the next spin starts from a new wheel and a new button.
		Object.Destroy(Rig);
		Powerups();
		SpinTo(PowerupType.Coins);
		// A Coins result pays COINS_REWARD at once and shows no power-up button.
		Assert.Equal(2 + PlayerPowerupController.COINS_REWARD, PlayerModel.coins);
		Assert.False(PButton.transform.parent.gameObject.activeSelf);
		// The wheel is not rearmed after a Coins result, so a tap on the spin button leaves it
		// still.
		Host.Tap(Spin.gameObject);
		Assert.Equal(0f, Wheel.angularVelocity);
		Host.Trigger(S.Rider.gameObject, S.Level("Finish"));
		var st = (CoinCounter.Stats)Assert.Single(stats.Got);
		// The scene's only coin was the one collected.
		Assert.Equal((1, 1), (st.collected, st.total));
	}

	[Fact]
	public void ADashOnAnAppleChargeBreaksABreakableAndItsNeighboursAndAHitWithoutOneKills()
	{
		S = new RaceScene();
		S.Root.AddComponent<Charge>();
		S.Root.AddComponent<AnalyticsService>();
		var level = Holder();
		var boxes = new List<GameObject>();
		// Boxes go into the list in this order: [0] at 1000, [1] at 1020, [2] at 1010, [3] at
		// 2000.
		foreach(float x in new[] { 1000f, 1020f, 1010f, 2000f })
		{
			var b = Part<Rigidbody2D>(level, "Box", x);
			b.isKinematic = true;
			// Only the box at 1010 is tagged NonDestructable and given no charge parts.
			b.tag = x == 1010f ? "NonDestructable" : "Destructable";
			// Each breakable box gets a ChargeableObject with an explosion prefab, and a
			// Destructable beside it.
			if(x != 1010f) Host.Set(b.gameObject.AddComponent<ChargeableObject>(), "ExplosionPrefab", Host.Prefab(new GameObject("Explosion"))).gameObject.AddComponent<Destructable>();
			boxes.Add(b.gameObject);
		}
		level.SetActive(true);
		Probe deaths = Probe.On(GameController.ON_DEATH_SIGNAL);
		Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));

		// Two apples enable the charge, and a bad apple takes it away again.
		Pick<AppleCollectable>();
		Pick<AppleCollectable>();
		Assert.True(Charge.ChargeEnabled);
		Pick<BadAppleCollectable>();
		Assert.False(Charge.ChargeEnabled);
		// A disco apple and a tap start a dash that keeps the charge on until it ends, within 7.2
		// s.
		Pick<DiscoAppleCollectable>();
		S.Tap();
		Assert.True(S.Rider.IsCharging && Charge.ChargeEnabled);
		Host.StepSeconds(7.2f);
		Assert.False(Charge.ChargeEnabled);

		// One more apple and a tap: the charge must be spent at once.
		Pick<AppleCollectable>();
		S.Tap();
		Assert.False(Charge.ChargeEnabled);
		Host.Trigger(boxes[0], Rider);
		// Hitting box [0] while dashing destroys it and its breakable neighbour [1]; both then
		// compare equal to null.
		Assert.True(boxes[0] == null && boxes[1] == null);
		var rock = boxes[2].GetComponent<Rigidbody2D>();
		// The unbreakable box [2] is not destroyed: it becomes dynamic and is pushed forward, and
		// nobody dies.
		Assert.True(!rock.isKinematic && rock.velocity.x > 0);
		Assert.Empty(deaths.Got);

		Host.StepSeconds(0.5f);
		// Half a second later, with no charge left, hitting box [3] kills once with BoxCollision
		// and sends the analytics hit for a box collision without apples.
		Host.Trigger(boxes[3], Rider);
		Assert.Equal(Death.BoxCollision, Assert.Single(deaths.Got));
		Assert.Contains(GoogleAnalytics.Hits, h => h.Action == "PlayerDeath: Box Collide (No Apples)");
	}

	/// <summary>
	/// The component as its scene holds it: for each serialized field of an object type, a Spine part
	/// named after it with the field's component (two for an array), the parts 100 apart.
	/// </summary>
	public static T Parts<T>(GameObject h) where T : Component
	{
		T c = Part<T>(h, typeof(T).Name);
		float x = 0;
		// Only non-public instance fields are visited, so public fields are never filled here.
		foreach(FieldInfo f in typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
		{
			// Arrays are judged by their element type.
			System.Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			// Only fields marked SerializeField whose type is a UnityEngine.Object, or an array of
			// one, are filled.
			if(!f.IsDefined(typeof(SerializeField)) || !typeof(Object).IsAssignableFrom(t)) continue;
			var parts = new List<Object>();
			// Two parts for an array field, one for any other.
			for(int n = f.FieldType.IsArray ? 2 : 1; n > 0; n--)
			{
				// x grows by 100 before each part, so the parts sit at 100, 200 and so on, all at
				// y 1000.
				var go = Part<SkeletonAnimation>(h, f.Name, x += 100, 1000).gameObject;
				// A GameObject field gets the part's object itself; any other field gets a new
				// component of its type on that object.
				parts.Add(t == typeof(GameObject) ? go : go.AddComponent(t));
			}
			// An array field is given the whole list, any other field its single part.
			Host.Set(c, f.Name, f.FieldType.IsArray ? parts : parts[0]);
		}
		return c;
	}

	/// <summary>The finish place's counter with its heads' prefab and their container ("Heads").</summary>
	public static PositionalCounter Place(GameObject h)
	{
		// The head is made without a parent and then turned into the counter's prefab.
		var head = Make<PositionalBubbleHead>("Head");
		head.gameObject.AddComponent<tk2dSprite>();
		Host.Set(head, "SpineHead", Make<SkeletonAnimation>("Face", head.gameObject).gameObject.AddComponent<SpineSkinController>());
		Host.Set(head, "MedalController", Parts<PositionalBubbleMedal>(head.gameObject));
		var place = Make<PositionalCounter>("Place", h);
		Host.Set(place, "HeadPrefab", Host.Prefab(head.gameObject).GetComponent<PositionalBubbleHead>());
		// The container is a child of the counter named "Heads", which the record test finds by
		// that name.
		var heads = new GameObject("Heads").transform;
		heads.parent = place.transform;
		return Host.Set(place, "HeadContainer", heads);
	}

	[Fact]
	public void ARecordRunSavesAndUploadsItsGhostAndASlowerOneDoesNotWithTheirPlacesAmongTheGhosts()
	{
		Boot();
		ProgressModel.CurrentMountain = Mountain.Tutorial;
		NewRacer();
		// Two other racers on the server: both pass x 200 at 0.5 s; they finish at 1 s and 3 s.
		int fast = ServerTests.Rival(Mountain.Tutorial, 1f, new[] { 0f, 200f, 400f });
		int slow = ServerTests.Rival(Mountain.Tutorial, 3f, new[] { 0f, 200f, 200f, 200f, 200f, 200f, 200f });
		// Filled by Scene on each visit, so the asserts after each race read that race's objects
		// and probes.
		Probe record = null, place = null;
		Transform heads = null;
		tk2dTextMesh message = null;
		SkeletonAnimation spine = null;
		// From the Leaderboard, whose pre-race loads the rivals' ghosts, to the Play scene, whose racer
		// is a new one unless the racer is given; the finish panel listens first: it stores the new
		// best before the ghosts hear of the finish.
		void Scene(int racer = 0)
		{
			// When the Leaderboard loads, its scene is built so its pre-race can run and move on
			// to Play.
			Host.LevelLoaded = level => { if(level == "Leaderboard") ServerTests.LeaderboardScene(); };
			SceneManager.ChangeScene("Leaderboard");
			Until(() => Application.loadedLevelName == "Leaderboard");
			Until(() => Application.loadedLevelName == "Play");
			S = new RaceScene();
			// The second visit races as the stored racer instead of a new one.
			if(racer != 0) PlayerService.SelectPlayer(racer);
			var h = Holder();
			Parts<FinishPanelController>(h);
			var modal = Part<UploadingModal>(h, "Modal");
			Host.Set(modal, "LoadingMessage", message = Part<tk2dTextMesh>(modal.gameObject, "Message"));
			Host.Set(modal, "BackToLeaderboardButton", Part<ClickButton>(h, "Back"));
			Host.Set(modal, "BackButton", Part<ClickButton>(h, "Back"));
			var prefab = Make<SpineSkinController>("Ghost");
			prefab.gameObject.AddComponent<SkeletonAnimation>();
			var ghosts = Host.Set(Part<GhostController>(h, "Ghosts"), "GhostPrefab", Host.Prefab(prefab.gameObject));
			// The ghost controller records from the rider's Spine, whose animation the test sets
			// below.
			Host.Set(ghosts, "PlayerSpine", spine = S.RiderSpine);
			heads = Place(h).transform.Find("Heads");
			h.SetActive(true);
			// New probes after each scene load, so each race's Got holds only that race's events.
			record = Probe.On(GhostController.ON_NEW_RECORD_SET);
			place = Probe.On(PositionalCounter.ON_FINISH_POSITION_UPDATED);
			Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));
		}

		Scene();
		Host.StepSeconds(0.5f);
		// At 0.5 s both rivals' ghosts are at x 200, so the check holds whichever clone Find
		// answers; a precision of 0 compares to the nearest whole number.
		Assert.Equal(200f, GameObject.Find("Ghost(Clone)").transform.position.x, 0);
		// The animation and position set here must be what the ghost's snapshot at the finish
		// holds.
		spine.AnimationName = "ride";
		S.Rider.transform.position = new Vector3(100, 30, 0);
		// Finishing at about 2 s puts the racer between the 1 s and 3 s rivals: a new record, and
		// place 2.
		Host.StepSeconds(1.5f);
		Host.Trigger(S.Rider.gameObject, S.Level("Finish"));
		Assert.Equal(true, Assert.Single(record.Got));
		Assert.Equal(2, Assert.Single(place.Got));
		// The upload message is empty at the finish and must later read that the upload is done.
		Assert.Equal("", message.text);
		Until(() => message.text == "Race data uploaded!");
		int id = PlayerModel.id;
		float best = PlayerModel.GetRecord(Mountain.Tutorial);
		Assert.Equal(best, PlayerProfileService.GetRecord(id, Mountain.Tutorial));
		// The server's ghost, decoded into snapshots keyed by time, has at the record time the
		// position and animation set above.
		Snapshot end = GhostService.ProcessUncompressedData(PlayerProfileService.GetGhost(id, Mountain.Tutorial).print(false))[best];
		Assert.Equal((100f, 30f, "ride"), (end.posX, end.posY, end.spineAnimation));

		// The next race, the racer's own entry left out of its rivals, runs slower than the gold flag bearer.
		Scene(id);
		// About 48 s is slower than the first run, so no record, and it comes after both rivals
		// and the gold post: place 4.
		Host.StepSeconds(48f);
		Host.Trigger(S.Rider.gameObject, S.Level("Finish"));
		Assert.Equal(false, Assert.Single(record.Got));
		Assert.Equal(4, Assert.Single(place.Got));
		// The rivals, the gold post, the rider, the silver and bronze posts.
		Assert.Equal(new[] { fast, slow, -1, id, -2, -3 }, heads.GetComponentsInChildren<PositionalBubbleHead>().Select(b => b.id));
		// The modal then shows the racer's finish.
		Assert.StartsWith("You finished", message.text);
	}
}
