// The host's part of the game: builds each scene in code with the fewest objects that let its
// scripts run. Blank placeholders, named so the output says which, stand for models, textures and
// sounds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Level builder handed to Engine.buildScene: each level string maps to a method that creates that
/// scene's objects through Make and sets their scripts' public fields by hand, and every object
/// made through Make is also recorded in named, which Status reads.
/// </summary>
public static class Scenes
{
	// The scene's objects by name, for the status line and the tests.
	public static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	/// <summary>
	/// Runs from Engine.Load after the previous scene's objects are destroyed, so it always starts
	/// from an empty scene; the string must match one of the three names exactly, and any other,
	/// such as a misspelt levelName on a clickable, prints a notice and leaves the scene with no
	/// objects.
	/// </summary>
	public static void Build(string level)
	{
		// Drops the previous scene's entries, which point at objects Engine.Load has just
		// destroyed.
		named.Clear();
		Console.WriteLine("== level " + level + " ==");
		if (level == "title") Title();
		else if (level == "levelPicker") LevelPicker();
		else if (level == "level1") Level1();
		else Console.WriteLine("no such level: " + level);
	}

	/// <summary>
	/// With a parent, position is an offset from the parent's current world position: "checkpoint
	/// count" at (0, 2.5, 0) under the checkpoint at (6, 2, 0) lands at (6, 4.5, 0). A later object
	/// with the same name replaces the earlier one in named, so Status reports only the last.
	/// </summary>
	static GameObject Make(string name, Vector3 position, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = parent ? parent.transform.position + position : position;
		named[name] = go;
		return go;
	}

	/// <summary>
	/// Typed shorthands over the Type-taking AddComponent and GetComponent. Player, Kitten and
	/// Flyer use Get for components they never Add to that object (CharacterController,
	/// PlayerAnimation, ModelSquisher and others), so those must already be attached when Get runs
	/// or the field sets after it fail.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }
	static T Get<T>(GameObject go) where T : Component { return (T)go.GetComponent(typeof(T)); }

	/// <summary>
	/// Size is the full box, centred on the object: the ground's 54 by 1 at (15, -0.5) spans x -12
	/// to 42 and its top is y 0. Solid by default; checkpoint, button, zones and level end pass
	/// true for a trigger.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false)
	{
		BoxCollider box = Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = isTrigger;
		return box;
	}

	/// <summary>
	/// The clip is an empty AudioClip carrying only a name, so the output can say which sound it
	/// stands for.
	/// </summary>
	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource source = Add<AudioSource>(go);
		source.clip = new AudioClip { name = clip };
		return source;
	}

	// A template for Instantiate that shrinks and vanishes after a while.
	static GameObject Effect(string name, float lifeSeconds = 0.5f)
	{
		// Each call builds a separate template; Level1 makes one "kitten poof" and hands that same
		// template to all three kittens.
		GameObject go = new GameObject(name) { isPrefab = true };
		SelfDestructor destructor = Add<SelfDestructor>(go);
		destructor.lifeSeconds = lifeSeconds;
		destructor.shouldShrink = true;
		return go;
	}

	/// <summary>
	/// Star i is a child offset (0.5 i, 1, 0) from the parent: under "level1 entry" at the origin,
	/// three stars sit at x 0.5, 1.0 and 1.5, y 1, and their renderers come back in that order.
	/// </summary>
	static Renderer[] Stars(GameObject parent, int count)
	{
		return Enumerable.Range(1, count).Select(i => Add<Renderer>(Make(parent.name + " star" + i, new Vector3(i * 0.5f, 1, 0), parent))).ToArray();
	}

	/// <summary>
	/// The title holds only a camera and the object running ClickToStart.
	/// </summary>
	static void Title()
	{
		Add<Camera>(Make("camera", new Vector3(0, 0, -10)));
		Add<ClickToStart>(Make("title cursor", Vector3.zero));
	}

	/// <summary>
	/// One entry: a trigger sphere whose own tinted renderer is its highlight target, and a
	/// clickable whose levelName must equal a name Build accepts.
	/// </summary>
	static void LevelPicker()
	{
		Add<Camera>(Make("camera", new Vector3(0, 0, -10)));
		Add<LevelLoaderCursor>(Make("picker cursor", Vector3.zero));
		GameObject entry = Make("level1 entry", Vector3.zero);
		Add<SphereCollider>(entry).isTrigger = true;
		Renderer look = Add<Renderer>(entry);
		look.material.color = new Color(0.4f, 0.4f, 0.8f);
		Add<Highlightable>(entry).highlightableRenderers = new[] { look };
		LevelLoaderClickable clickable = Add<LevelLoaderClickable>(entry);
		clickable.levelName = "level1";
		clickable.starRenderers = Stars(entry, 3);
	}

	static void Level1()
	{
		GameObject ground = Make("ground", new Vector3(15, -0.5f, 0));
		Box(ground, new Vector3(54, 1, 4));
		Add<Ground>(ground);
		// Walls at x -12 and 42 stand on the ground's two ends, 10 tall with centres at y 5, so
		// they rise from y 0 to 10. Their names come from the float, giving "wall-12" and
		// "wall42".
		foreach (float x in new[] { -12f, 42f })
		{
			GameObject wall = Make("wall" + x, new Vector3(x, 5, 0));
			Box(wall, new Vector3(1, 10, 4));
			Add<Ground>(wall);
		}
		Add<GameManagerUpdateHook>(Make("game manager", Vector3.zero));

		PlayerController player = Player(new Vector3(0, 0, 0));
		GameObject poof = Effect("kitten poof");
		// Kitten i starts at x = -4 + 1.2 i, so -4, -2.8 and -1.6 at y 0.5; only kitten2 has mass
		// 2, the others 1.
		for (int i = 0; i < 3; i++) Kitten("kitten" + i, new Vector3(-4 + 1.2f * i, 0.5f, 0), i == 2 ? 2 : 1, poof);

		GameObject checkpoint = Make("checkpoint", new Vector3(6, 2, 0));
		Box(checkpoint, new Vector3(2, 4, 4), true);
		Sound(checkpoint, "checkpoint chime");
		KittenCheckpoint counter = Add<KittenCheckpoint>(checkpoint);
		// Set to 3, the number of kittens built above.
		counter.maxKittens = 3;
		// Child markers 2.5, 3 and 4 above the checkpoint, giving world heights 4.5, 5 and 6 at x
		// 6.
		counter.kittenCountText = Add<TextMesh>(Make("checkpoint count", new Vector3(0, 2.5f, 0), checkpoint));
		counter.scaleOnCountObject = Make("checkpoint marker", new Vector3(0, 3, 0), checkpoint);
		counter.starRenderer = Add<Renderer>(Make("checkpoint star", new Vector3(0, 4, 0), checkpoint));

		GameObject gate = Make("gate", new Vector3(13, 1.5f, 0));
		Box(gate, new Vector3(1, 3, 4));
		// Once triggered, TriggeredMover lifts the gate by 4 at speed 2: each 0.02-second frame
		// moves it 0.04, so it goes from y 1.5 to 5.5 in about 100 frames and stops exactly there.
		TriggeredMover mover = Add<TriggeredMover>(gate);
		mover.goalOffset = new Vector3(0, 4, 0);
		mover.moveSpeed = 2;
		GameObject button = Make("button", new Vector3(10, 0.1f, 0));
		Box(button, new Vector3(1, 0.2f, 4), true);
		Sound(button, "button click");
		Button pressable = Add<Button>(button);
		pressable.buttonRenderer = Add<Renderer>(button);
		pressable.activatedColor = new Color(0, 1, 0);
		pressable.triggeredMovers = new[] { mover };

		GameObject zone = Make("cam zone", new Vector3(16, 3, 0));
		Box(zone, new Vector3(2, 6, 4), true);
		CamZone camZone = Add<CamZone>(zone);
		camZone.zoom = 1.5f;
		camZone.zoomSpeed = 2;
		camZone.xyOffset = new Vector2(0, 2);

		GameObject tank = Make("tank", new Vector3(24, 1, 0));
		Box(tank, new Vector3(2, 2, 2));
		// This template is what TankEnemyController.Die instantiates at the tank's position.
		Add<TankEnemyController>(tank).deathEffect = Effect("tank wreck");
		GameObject flyer = Flyer(new Vector3(26, 7, 0));
		GameObject spawner = Make("spawner", new Vector3(19, 3, 0));
		Box(spawner, new Vector3(2, 6, 4), true);
		Sound(spawner, "spawn horn");
		EnemySpawner enemySpawner = Add<EnemySpawner>(spawner);
		enemySpawner.enemySpawnEffect = Effect("spawn flash");
		enemySpawner.enemiesToSpawn = new[] { flyer, tank };

		GameObject door = Make("door", new Vector3(30, 3, 0));
		Box(door, new Vector3(1, 6, 4));
		Sound(door, "door rumble");
		EnemyCounterDoor counterDoor = Add<EnemyCounterDoor>(door);
		// The notifiers make both enemies count for the door: TankEnemyController.Die sends its
		// death note only when an EnemyDeathNotifier is on the tank.
		counterDoor.enemiesToWatch = new[] { Add<EnemyDeathNotifier>(flyer), Add<EnemyDeathNotifier>(tank) };
		counterDoor.enemyCountText = Add<TextMesh>(Make("door count", new Vector3(0, 4, 0), door));
		counterDoor.doorHeight = 7;
		counterDoor.doorSpeed = 10;

		// Lava sits between the left wall at x -12 and the first kitten at -4; its half-unit
		// trigger spans y 0 to 0.5, resting on the ground's top.
		GameObject lava = Make("lava", new Vector3(-9, 0.25f, 0));
		Box(lava, new Vector3(2, 0.5f, 4), true);
		Add<Lava>(lava);
		GameObject end = Make("level end", new Vector3(36, 2, 0));
		Box(end, new Vector3(2, 4, 4), true);
		Add<LevelEnder>(end);

		GameObject platform = Make("platform", new Vector3(6, 8, 0));
		Box(platform, new Vector3(2, 0.5f, 2));
		BackAndForthMover backAndForth = Add<BackAndForthMover>(platform);
		backAndForth.goalOffset = new Vector3(6, 0, 0);
		backAndForth.moveSpeed = 2;
		backAndForth.pauseLength = 0.5f;
		Add<Spinner>(Make("windmill", new Vector3(20, 9, 0)));
		Add<Animation>(Make("flag", new Vector3(36, 5, 0)));
		// Finds the flag Make registered one statement earlier, so Animation and AnimLooper land
		// on the same object.
		Add<AnimLooper>(named["flag"]);
		GameObject crate = Make("crate", new Vector3(-6, 6, 0));
		Box(crate, Vector3.one);
		// Frozen only in z position, keeping the crate in the plane the rest of the level uses.
		Add<Rigidbody>(crate).constraints = RigidbodyConstraints.FreezePositionZ;
		Add<FallFaster>(crate);
	}

	/// <summary>
	/// Builds the player with the fields its scripts read, plus the camera, aim-radius marker and
	/// cursor tied to it, and returns its PlayerController.
	/// </summary>
	static PlayerController Player(Vector3 at)
	{
		GameObject go = Make("player", at);
		PlayerController player = Add<PlayerController>(go);
		Get<CharacterController>(go).center = new Vector3(0, 1, 0);
		Add<PlayerTeamDamageable>(go);
		player.throwSound = new AudioClip { name = "whoosh" };
		player.grabSound = new AudioClip { name = "grab" };
		player.hurtSound = new AudioClip { name = "ouch" };
		player.jumpSound = new AudioClip { name = "jump" };
		player.starSound = new AudioClip { name = "star" };
		player.jumpSpeed = 12;
		// Hands and toss point are children 2.6 above the player's origin, the toss point also 1
		// unit ahead in x.
		player.kittenGrabbingTransform = Make("hands", new Vector3(0, 2.6f, 0), go).transform;
		player.kittenTossTransform = Make("toss point", new Vector3(1, 2.6f, 0), go).transform;
		player.groundDetector = Add<GroundDetector>(Make("feet", Vector3.zero, go));
		player.deathEffect = Effect("player poof");
		player.damageEffect = Effect("hit spark");

		GameObject model = Make("player model", Vector3.zero, go);
		Add<Animation>(model);
		player.playerModel = model;
		// Each path is walked one name at a time, reusing a child that Find returns and making it
		// otherwise, so the shared prefix is built once and the four paths give one tree of ten
		// bones, each also entered in named under its bare name.
		foreach (string path in new[] { "Armature/root/hip-L", "Armature/root/hip-R", "Armature/root/spine/spine_001/spine_002/head/shoulder-L", "Armature/root/spine/spine_001/spine_002/head/shoulder-R" })
		{
			GameObject bone = model;
			foreach (string part in path.Split('/'))
				bone = bone.transform.Find(part) ? bone.transform.Find(part).gameObject : Make(part, Vector3.zero, bone);
		}
		PlayerAnimation anims = Get<PlayerAnimation>(go);
		anims.playerModel = model;
		// This path resolves only because the loop above created head.
		anims.faceTransform = model.transform.Find("Armature/root/spine/spine_001/spine_002/head");
		anims.faceIdleAnimName = "face idle";
		anims.faceRunAnimName = "face run";
		anims.lookUpAnimName = "look up";
		anims.lookForwardAnimName = "look forward";
		anims.lookDownAnimName = "look down";
		anims.armEmptyIdleAnimName = "arms empty";
		anims.armCarryIdleAnimName = "arms carry";
		anims.armThrowAnimName = "arms throw";
		anims.runAnimName = "run";
		anims.idleAnimName = "idle";
		anims.jumpAnimName = "jump";
		anims.fallAnimName = "fall";
		anims.deadAnimName = "dead";

		// TextSpawner.DisplayText reads the TextMesh added here from each copy it instantiates.
		GameObject word = new GameObject("word") { isPrefab = true };
		Add<TextMesh>(word);
		Add<SelfDestructor>(word).shouldShrink = true;
		Get<TextSpawner>(go).textObject = word;
		GameObject dot = new GameObject("aim dot") { isPrefab = true };
		Add<Renderer>(dot);
		Get<AimPreviewArc>(go).aimDotObject = dot;
		PlayerHUD hud = Get<PlayerHUD>(go);
		hud.healthLabelGraphic = new Texture { name = "health" };
		hud.fullHealthPipGraphic = new Texture { name = "pip" };
		hud.emptyHealthPipGraphic = new Texture { name = "no-pip" };
		hud.fullStarGraphic = new Texture { name = "star" };
		hud.emptyStarGraphic = new Texture { name = "no-star" };
		hud.fullBigStarGraphic = new Texture { name = "STAR" };
		hud.emptyBigStarGraphic = new Texture { name = "NO-STAR" };
		hud.spacerGraphic = new Texture { name = "spacer" };
		hud.hudSkin = new GUISkin { name = "hud skin" };

		// Starts 3 up and 20 back from the player; CamController goes on the player, not the
		// camera, and reaches it through cam.
		GameObject camera = Make("camera", new Vector3(0, 3, -20), go);
		Add<Camera>(camera);
		Add<CamController>(go).cam = Get<Camera>(camera);
		GameObject aimRadius = Make("aim radius", new Vector3(0, 1, 0), go);
		Fader fader = Add<Fader>(aimRadius);
		fader.fadableRenderers = new[] { Add<Renderer>(aimRadius) };
		player.aimRadiusFader = fader;
		// The cursor is a root object, not a child of the player; the two are linked both ways
		// here.
		PlayerCursor cursor = Add<PlayerCursor>(Make("cursor", Vector3.zero));
		cursor.player = player;
		player.playerCursor = cursor;
		return player;
	}

	static void Kitten(string name, Vector3 at, float mass, GameObject poof)
	{
		GameObject go = Make(name, at);
		Rigidbody body = Add<Rigidbody>(go);
		body.mass = mass;
		body.drag = 0.5f;
		// Keeps the kitten in the z = 0 plane, turning only about z.
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		Add<SphereCollider>(go);
		// Non-static Ground: the kitten counts as ground that can move.
		Add<Ground>(go).isStatic = false;
		Add<PlayerTeamDamageable>(go);
		GameObject model = Make(name + " model", Vector3.zero, go);
		Add<Animation>(model);
		GameObject trail = Make(name + " trail", Vector3.zero, go);
		Add<ParticleEmitter>(trail);
		Kitten kitten = Add<Kitten>(go);
		kitten.thrownEffect = trail;
		kitten.catSounds = new[] { new AudioClip { name = "meow" }, new AudioClip { name = "mew" }, new AudioClip { name = "purr" } };
		kitten.damageColors = new[] { new Color(1, 0.3f, 0.3f) };
		kitten.deathEffect = poof;
		// ModelSquisher and Highlightable are read with Get, not added here, so they must already
		// be on the kitten.
		Get<ModelSquisher>(go).squishedModel = model;
		Renderer fur = Add<Renderer>(model);
		fur.material.color = new Color(1, 0.6f, 0.2f);
		Get<Highlightable>(go).highlightableRenderers = new[] { fur };
		KittenAnimations anims = Add<KittenAnimations>(go);
		anims.kittenModel = model;
		anims.idleAnimName = "kitten idle";
		anims.blinkAnimName = "blink";
		anims.damagedAnimName = "kitten hurt";
	}

	static GameObject Flyer(Vector3 at)
	{
		GameObject go = Make("flyer", at);
		Rigidbody body = Add<Rigidbody>(go);
		// Without gravity the flyer is held up only by what its controller does.
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezePositionZ;
		Add<SphereCollider>(go).radius = 1;
		Sound(go, "buzz");
		FlyingEnemyController flyer = Add<FlyingEnemyController>(go);
		GameObject model = Make("flyer model", Vector3.zero, go);
		Add<Animation>(model);
		flyer.enemyModel = model;
		flyer.speed = 4;
		flyer.desiredHeightAboveTarget = 6;
		flyer.bombingSound = new AudioClip { name = "bomb drop" };
		flyer.damagedSound = new AudioClip { name = "flyer hurt" };
		// The bay is 1.6 below the flyer's centre; with the flyer's radius 1 and the bomb's 0.3, a
		// bomb made at that point starts 0.3 clear of the flyer (1.6 - 1 - 0.3).
		flyer.bombingTransform = Make("bomb bay", new Vector3(0, -1.6f, 0), go).transform;
		flyer.bombSpawnEffect = Effect("bomb flash");
		flyer.deathEffect = Effect("flyer wreck");
		GameObject explosion = Effect("explosion");
		Add<EnemyExplosion>(explosion);
		Sound(explosion, "boom");
		// Template chain: the bomb's EnemyProjectile holds the explosion template, which carries
		// its own EnemyExplosion and sound.
		GameObject bomb = new GameObject("bomb") { isPrefab = true };
		Add<Rigidbody>(bomb).constraints = RigidbodyConstraints.FreezePositionZ;
		Add<SphereCollider>(bomb).radius = 0.3f;
		Add<EnemyProjectile>(bomb).explosionObject = explosion;
		flyer.bombObject = bomb;
		FlyingEnemyAnimations anims = Get<FlyingEnemyAnimations>(go);
		anims.enemyModel = model;
		anims.flightAnimName = "flap";
		anims.attackAnimName = "attack";
		anims.damagedAnimName = "flyer hurt";
		anims.health2AnimName = "health 2";
		anims.health1AnimName = "health 1";
		// One model transform stands for all three.
		anims.flightTransform = anims.healthTransform1 = anims.healthTransform2 = model.transform;
		return go;
	}

	// One short line: the player, each kitten, the enemies, the door and the movers.
	public static string Status()
	{
		// Game time to two places, e.g. t=0.50 after 25 frames of 0.02 seconds.
		var parts = new List<string> { "t=" + Time.time.ToString("F2") };
		foreach (var pair in named)
		{
			GameObject go = pair.Value;
			// Skips entries whose objects were destroyed since the scene was built, such as a dead
			// tank.
			if (!go) continue;
			PlayerController player = Get<PlayerController>(go);
			Kitten kitten = Get<Kitten>(go);
			Collider solid = Get<Collider>(go);
			// Kittens show held, frozen when kinematic, or free; other objects appear only with a
			// solid collider and no Ground, which in Level1 lists the gate, tank, flyer, door,
			// platform and crate but leaves out floor, walls, triggers and the camera.
			if (player)
				parts.Add(pair.Key + " " + go.transform.position + " hp " + player.Health() + " stars " + player.StarCount());
			else if (kitten)
				parts.Add(pair.Key + " " + go.transform.position + (kitten.IsGrabbed() ? " held" : kitten.rigidbody.isKinematic ? " frozen" : " free"));
			else if (solid && !solid.isTrigger && !Get<Ground>(go))
				parts.Add(pair.Key + " " + go.transform.position);
		}
		return string.Join(" | ", parts);
	}
}
