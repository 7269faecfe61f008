/*
 * Builds the game world for the host out of blank named textures, sounds and fonts with
 * inspector-like values. Start registers MakePrefabs and one builder per scene, builds the objects
 * kept for the whole run, registers the achievements and then loads the asked scene. The static
 * prefab fields are filled by MakePrefabs and read later: Kept reads modelPrefab, Level reads
 * playerPrefab and TrainingGrounds reads infoboxes and stonePrefab, so MakePrefabs must have run
 * before any of them. Level also looks up the "Main Camera" object made by Kept, so the kept
 * objects must exist before a level scene is built.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: the objects kept for the whole run, the prefabs and the scenes in build order, made of the
/// game's components with their inspector values. Art is blank placeholders with names.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must match the scene names registered in Start; index 0 becomes Levels.TheTrainingGrounds
	/// and index 1 becomes Levels.ArenaPark.
	/// </summary>
	public static readonly string[] Levels = { "The Training Grounds", "Arena Park" };
	/// <summary>
	/// Null until MakePrefabs runs.
	/// </summary>
	static Transform playerPrefab, modelPrefab, ragdollPrefab, damageLabelPrefab, nameLabelPrefab, deathAudioPrefab, stonePrefab;
	static Transform[] tethers, infoboxes;
	/// <summary>
	/// Copied from Start so that every Escape menu built in a later scene gets the same setting.
	/// </summary>
	static bool advancedMode;

	/// <summary>
	/// Adds the components in the order they are given, so a later component's Awake can find an
	/// earlier one on the same object.
	/// </summary>
	static GameObject Make(string name, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (var type in components) go.AddComponent(type);
		return go;
	}
	/// <summary>
	/// Zeroes the local position after parenting, so the child starts on the parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var go = Make(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}
	static Texture2D Art(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }
	static AudioClip Sound(string name) { return new AudioClip { name = name }; }
	static Font Text(string name) { return new Font { name = name }; }

	/// <summary>
	/// Makes the kept objects and the prefabs, registers the scenes in build order, and arranges for the asked
	/// scene to load: a level through a QuickSceneLoader, which starts a server first, any other scene directly.
	/// </summary>
	public static void Start(string scene = "Main", bool advanced = false, string playerName = "Player")
	{
		// Sets both the local copy and the global UserStatus flag.
		advancedMode = UserStatus.isAdvancedModeEnabled = advanced;
		Host.Prefabs(MakePrefabs);
		// The Credits component is disabled straight after it is made, so the Main scene starts
		// without it running.
		Host.Scene("Main", () => { Menu("Main"); Make("Credits", typeof(Credits)).GetComponent<Credits>().enabled = false; Escape(); });
		Host.Scene("PlayerConfig", () => { Menu("PlayerConfig"); Escape(); });
		// Unlike Main and PlayerConfig, this scene gets no Escape menu.
		Host.Scene("NetworkConfig", () => { Menu("NetworkConfig"); Make("Network Config Menu", typeof(NetworkConfigMenu)); });
		Host.Scene("Tutorial", Tutorial);
		Host.Scene("The Training Grounds", TrainingGrounds);
		Host.Scene("Arena Park", ArenaPark);
		Host.Scene("ExitSplash", () => Menu("ExitSplash"));
		// The player name is captured by the callback and only used when the host runs it.
		Host.Build(() => Kept(playerName));
		// Relies on the "Game" object from Kept existing once Build returns; if it does not, Find
		// gives null and the next line throws.
		var achievements = GameObject.Find("Game").GetComponent<AchievementController>();
		achievements.InitializeAchievement("Welcome", "Started the game", 10, null);
		achievements.InitializeAchievement("Mover", "Moved a block with your mind", 20, null);
		achievements.InitializeAchievement("Zen", "Lifted a block by meditation", 30, null);
		// IndexOf gives -1 for any name not in Levels, so "Main" goes to LoadLevel and "Arena
		// Park" gives 1, which selects ArenaPark.
		int level = Array.IndexOf(Levels, scene);
		if (level >= 0) Make("Quick Scene Loader", typeof(QuickSceneLoader)).GetComponent<QuickSceneLoader>().level = level == 0 ? global::Levels.TheTrainingGrounds : global::Levels.ArenaPark;
		else Application.LoadLevel(scene);
	}

	static void Kept(string playerName)
	{
		// DataController and ConnectionController share one object because ConnectionController
		// looks up its DataController on its own game object.
		Make("ThinkGear", typeof(DataController), typeof(ConnectionController), typeof(DontDestroyOnLoad));

		var local = Make("Local Attributes", typeof(PlayerAttributes), typeof(DontDestroyOnLoad)).GetComponent<PlayerAttributes>();
		local.playerName = playerName;
		local.playerColor = new Color(0.2f, 0.6f, 1);
		local.modelPrefab = modelPrefab;

		var game = Make("Game", typeof(NetworkView), typeof(NetworkController), typeof(Chat), typeof(AchievementController), typeof(AchievementGUI),
			typeof(AcceptUserInput), typeof(DebugModeNotify), typeof(MusicController), typeof(SignalQualityMeter), typeof(DontDestroyOnLoad));
		game.GetComponent<Chat>().messageBoxFont = Text("chat");
		var gui = game.GetComponent<AchievementGUI>();
		gui.backgroundTexture = Art("achievement-background", 655, 100);
		gui.headerFontEn = Text("header");
		gui.descriptionFontEn = Text("description");
		gui.achievementSound = Sound("achievement");
		var music = game.GetComponent<MusicController>();
		music.numMenus = 3;
		game.audio.loop = true;
		music.menuMusic = Sound("menu-music");
		music.tutorialMusic = Sound("tutorial-music");
		// The second entry of the game music list is left null.
		music.gameMusic = new[] { Sound("arena-music"), null };
		// Makes six textures named "signal0" to "signal5".
		game.GetComponent<SignalQualityMeter>().signalTextures = Enumerable.Range(0, 6).Select(i => (Texture)Art("signal" + i)).ToArray();

		var camera = Make("Main Camera", typeof(Camera), typeof(GUILayer), typeof(RevisedOrbitCamera), typeof(DontDestroyOnLoad));
		// The tag lets Camera.main find this camera, which ThirdPersonController reads every
		// frame.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 3, -6);
	}

	/// <summary>
	/// Each menu scene's background is named after the scene and sized 1024 by 768.
	/// </summary>
	static void Menu(string name) { Make("Background", typeof(MenuBackground)).GetComponent<MenuBackground>().background = Art(name + "-background", 1024, 768); }

	static void Escape()
	{
		var menu = Make("Escape Menu", typeof(EscapeMenu)).GetComponent<EscapeMenu>();
		menu.overlay = Art("overlay");
		menu.overlayColor = new Color(0, 0, 0, 0.5f);
		// Reads the mode saved by Start, so all escape menus agree.
		menu.enableAdvancedMode = advancedMode;
	}

	/// <summary>
	/// The slide's texture and help sound both use the key in their names.
	/// </summary>
	static Slide Slide(string key) { return new Slide { key = key, image = Art("slide-" + key), helpAudio = Sound("help-" + key) }; }
	static void Tutorial()
	{
		var display = Make("Headset Tutorial", typeof(HeadsetTutorialDisplay)).GetComponent<HeadsetTutorialDisplay>();
		display.introSlide = Slide("intro");
		display.contentSlides = new[] { Slide("headband"), Slide("sensor"), Slide("earclip") };
		display.verificationSlide = Slide("verify");
		display.successSlide = Slide("success");
		display.failureSlide = Slide("failure");
	}

	/// <summary>
	/// A movable block on layer 9, the layer the player can select.
	/// </summary>
	public static GameObject Block(string name, Vector3 position, float size = 1)
	{
		var block = Make(name, typeof(BoxCollider), typeof(MeshRenderer), typeof(KnockBack));
		block.layer = 9;
		block.transform.position = position;
		block.transform.localScale = Vector3.one * size;
		return block;
	}

	/// <summary>
	/// Reuses a BoxCollider already among the components when there is one, else adds one; either
	/// way it becomes a trigger of the given size, centred on the position.
	/// </summary>
	static GameObject Zone(string name, Vector3 position, Vector3 size, params Type[] components)
	{
		var zone = Make(name, components);
		zone.transform.position = position;
		var box = zone.GetComponent<BoxCollider>() ?? (BoxCollider)zone.AddComponent(typeof(BoxCollider));
		box.isTrigger = true;
		box.size = size;
		return zone;
	}

	/// <summary>
	/// The parts both levels share: terrain, a spawn point, the spawner, the server force
	/// controller, the HUD and an Escape menu.
	/// </summary>
	static void Level()
	{
		Make("Terrain", typeof(Terrain));
		var spawn = Make("Respawn");
		// The spawn point is a bare object tagged "Respawn" at the origin.
		spawn.tag = "Respawn";
		var spawner = Make("Player Spawn Controller", typeof(PlayerSpawnController)).GetComponent<PlayerSpawnController>();
		spawner.playerPrefab = playerPrefab;
		// Finds the camera made by Kept, which is kept across scene loads.
		spawner.followCamera = GameObject.Find("Main Camera").GetComponent<RevisedOrbitCamera>();
		Make("Server Force Controller", typeof(NetworkServerForceController));

		var hud = Make("HUD", typeof(CartoonForceMeter), typeof(CartoonHealthMeter), typeof(ForceDock), typeof(PowIndicator));
		var padding = new RectOffset(10, 10, 10, 10);
		var force = hud.GetComponent<CartoonForceMeter>();
		force.meters = new[] { Meter("attention", MeterType.Attention), Meter("meditation", MeterType.Meditation) };
		force.padding = padding;
		var health = hud.GetComponent<CartoonHealthMeter>();
		// The health meter reuses MeterType.Attention as its type.
		health.meter = Meter("health", MeterType.Attention);
		health.padding = padding;
		var dock = hud.GetComponent<ForceDock>();
		dock.skin = new GUISkin { name = "dock" };
		dock.padding = padding;
		// A button's WeaponStates value is its index plus one: pull gives 1 (PULL), kick 2 (PUNT),
		// lift 3 (LIFT), burn 4 (BURN) and push 5 (PUSH).
		dock.buttons = new[] { "pull", "kick", "lift", "burn", "push" }.Select((n, i) => new DockButton { force = (PlayerAttributes.WeaponStates)(i + 1), inactive = Art("dock-" + n), active = Art("dock-" + n + "-active") }).ToArray();
		var pow = hud.GetComponent<PowIndicator>();
		pow.powTexture = Art("pow", 402, 256);
		pow.fillTexture = Art("pow-fill", 300, 300);
		Escape();
	}

	static MeterAsset Meter(string name, MeterType type)
	{
		// The bar texture is one pixel high, 40 wide.
		return new MeterAsset { background = Art(name + "-meter", 200, 600), bottom = Art(name + "-meter-bottom", 40, 20), bar = Art(name + "-meter-bar", 40, 1), type = type };
	}

	static void TrainingGrounds()
	{
		Level();
		var controller = Make("Tutorial Infobox Controller", typeof(TutorialInfoboxController)).GetComponent<TutorialInfoboxController>();
		// The infobox prefabs come from MakePrefabs.
		controller.infoboxes = infoboxes;

		var block = Block("Push Block", new Vector3(0, 0.5f, 6));
		block.tag = "TutorialTrigger";
		var barrier = Block("Barrier", new Vector3(0, 1, 20), 2);
		var stonePoint = Make("Stone Point");
		stonePoint.transform.position = new Vector3(0, 0.5f, 24);
		// The entry zone at z 14 lies between the push block at z 6 and the barrier at z 20; it
		// removes the barrier and spawns a stepping stone at the stone point at z 24.
		var entry = Zone("Entry Zone", new Vector3(0, 1, 14), new Vector3(4, 2, 4), typeof(MeshRenderer), typeof(TutorialEntryTrigger)).GetComponent<TutorialEntryTrigger>();
		entry.destroyObjects = new[] { barrier };
		entry.spawnObjects = new[] { new SpawnObject { @object = stonePrefab, objectTransform = stonePoint.transform } };
		entry.achievementSound = Sound("step-complete");

		var crate = Block("Crate", new Vector3(6, 0.5f, 6));
		crate.AddComponent(typeof(TutorialBurnTrigger));
		// Burning the crate removes a second barrier at x 6, z 12.
		crate.GetComponent<TutorialBurnTrigger>().destroyObjects = new[] { Block("Burn Barrier", new Vector3(6, 1, 12), 2) };

		Zone("Post Flight", new Vector3(0, 1, -10), new Vector3(4, 2, 4), typeof(TutorialPostFlight)).GetComponent<TutorialPostFlight>().skin = new GUISkin { name = "postflight" };
	}

	static void ArenaPark()
	{
		Level();
		// Four blocks at x -6, -2, 2 and 6, all at z 8.
		for (int i = 0; i < 4; i++) Block("Block " + i, new Vector3(-6 + 4 * i, 0.5f, 8));
		var platform = Make("Platform", typeof(BoxCollider), typeof(MeshRenderer), typeof(Oscillate));
		platform.transform.position = new Vector3(0, 3, 16);
		platform.transform.localScale = new Vector3(4, 0.5f, 4);
	}

	/// <summary>
	/// Fifteen joint names; Joints nests each one under the one before it, making a single chain.
	/// </summary>
	static readonly string[] arm = { "neuroboy_Skeleton_grp", "neuroboy_spine_low_jnt", "neuroboy_spine_mid_jnt", "neuroboy_spine_hi_jnt", "neuroboy_spine_end_jnt",
		"neuroboy_rt_clavicle_jnt", "neuroboy_rt_upArm_jnt", "neuroboy_rt_upArmSplit1_jnt", "neuroboy_rt_upArmSplit2_jnt", "neuroboy_rt_elbow_jnt",
		"neuroboy_rt_foreArmSplit1_jnt", "neuroboy_rt_foreArmSplit2_jnt", "neuroboy_rt_wrist_jnt", "neuroboy_rt_hand_jnt", "neuroboy_rt_middle_a_jnt" };
	/// <summary>
	/// The model and the ragdoll both get this same named chain, so CopyPose in
	/// SpawnRagdollOnDeath, which matches children by name one level at a time, finds a joint for
	/// every ragdoll joint.
	/// </summary>
	static void Joints(GameObject root, Type part)
	{
		var joint = root;
		foreach (var name in arm)
		{
			joint = part == null ? Child(joint, name) : Child(joint, name, part);
			// Overrides the zero position set by Child, stacking each joint 0.1 above its parent.
			joint.transform.localPosition = new Vector3(0, 0.1f, 0);
		}
	}

	/// <summary>
	/// The order matters: the model needs the death sound, name label and ragdoll made above it,
	/// and the player needs the damage label and the tethers.
	/// </summary>
	static void MakePrefabs()
	{
		// The order lift, push, kick, pull, burn is the order the indexes on the lasso line assign
		// them in.
		tethers = new[] { "lift", "push", "kick", "pull", "burn" }.Select(n => Make(n + " tether", typeof(MeshRenderer), typeof(Lasso)).transform).ToArray();
		infoboxes = new[] { "push", "burn", "exit" }.Select(key =>
		{
			var box = Zone(key + " infobox", Vector3.zero, new Vector3(6, 4, 6), typeof(Infobox));
			box.GetComponent<Infobox>().key = key;
			box.GetComponent<Infobox>().helpImage = Art("info-" + key);
			return box.transform;
		}).ToArray();
		stonePrefab = Block("Stepping Stone", Vector3.zero).transform;

		var label = Make("Damage Label", typeof(MeshRenderer), typeof(TextMesh), typeof(DamageLabel));
		label.GetComponent<TextMesh>().font = Text("damage");
		damageLabelPrefab = label.transform;
		var nameLabel = Make("Name Label", typeof(MeshRenderer), typeof(TextMesh));
		nameLabel.GetComponent<TextMesh>().font = Text("name");
		nameLabelPrefab = nameLabel.transform;
		deathAudioPrefab = Make("Death Sound", typeof(AudioSource), typeof(OneShotAudioDestructor)).transform;

		var ragdoll = Make("Ragdoll", typeof(NetworkRemoveAfterDelay));
		ragdoll.GetComponent<NetworkRemoveAfterDelay>().enableFade = true;
		Joints(ragdoll, typeof(MeshRenderer));
		ragdollPrefab = ragdoll.transform;

		var model = Make("Character", typeof(CharacterController), typeof(ThirdPersonController), typeof(Animation), typeof(PlayerAnimation), typeof(AudioSource),
			typeof(PlayerSounds), typeof(NetworkView), typeof(NetworkInitModel), typeof(FindModelParent), typeof(NetworkKinematicController),
			typeof(KinematicsAttributes), typeof(ShowPlayerName), typeof(SpawnRagdollOnDeath));
		model.tag = "Player";
		model.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
		// Eleven clips, each added under its own name.
		foreach (var clip in new[] { "idle1", "walk", "run", "jump", "jumpfall", "jumpland", "ledgefall", "push", "pull", "lift", "shoot" })
			model.GetComponent<Animation>().AddClip(new AnimationClip { name = clip }, clip);
		var sounds = model.GetComponent<PlayerSounds>();
		sounds.walk = Sound("walk"); sounds.run = Sound("run"); sounds.jump = Sound("jump"); sounds.damage = Sound("damage"); sounds.die = Sound("die");
		sounds.deathAudio = deathAudioPrefab;
		model.GetComponent<ShowPlayerName>().playerNamePrefab = nameLabelPrefab;
		model.GetComponent<SpawnRagdollOnDeath>().ragdoll = ragdollPrefab;
		// With no component type the model's joints are bare transforms.
		Joints(model, null);
		modelPrefab = model.transform;

		var player = Make("Player", typeof(NetworkView), typeof(PlayerAttributes), typeof(AttributeController), typeof(PlayerStateController),
			typeof(HealthChangeController), typeof(LassoController), typeof(TargetHighlight), typeof(NetworkInitPlayer));
		player.GetComponent<HealthChangeController>().damageDisplayPrefab = damageLabelPrefab;
		var lasso = player.GetComponent<LassoController>();
		lasso.liftLasso = tethers[0]; lasso.pushLasso = tethers[1]; lasso.puntLasso = tethers[2]; lasso.pullLasso = tethers[3]; lasso.burnLasso = tethers[4];
		var plane = Child(player, "Selection Plane", typeof(MeshFilter), typeof(MeshRenderer), typeof(DeformSelection));
		// Four corners of a 10 by 10 square in the XZ plane, centred on the player.
		plane.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-5, 0, -5), new Vector3(5, 0, -5), new Vector3(-5, 0, 5), new Vector3(5, 0, 5) };
		plane.GetComponent<MeshRenderer>().enabled = false;
		var highlight = player.GetComponent<TargetHighlight>();
		highlight.selectionPlane = plane;
		highlight.highlightColor = Color.white;
		playerPrefab = player.transform;
	}
}
