// What each scene and prefab would hold in the engine: the objects the scripts find by name or tag or are
// handed in fields, with blank placeholder art, and the collision layers. No game rules live here.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Maps each scene name to a builder that SceneManager runs on load, and builds every scene object
/// with a few helpers. Go places and parents objects and copies the parent's layer at creation; Ui,
/// Img, Txt and Btn layer UI parts on top of it. Match builds a whole match in order: collision
/// rules, camera, field, sounds, GameManager and HUD, prefab templates, then the two Factions,
/// wiring references between them. Template roots come from Prefab, while scene objects use plain
/// Go. SnakeHead, at the end, drives the Snake scene's head from the arrow keys.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		SceneManager.Register("Splash", () => Go("Splash").AddComponent<Splash>());
		SceneManager.Register("Menu", Menu);
		// The flags are tutorial, playground and endless. Tutorial passes endless as true, so it
		// gets respawning enemy leaders and Faction2's standing soldiers, like the Endless maps.
		SceneManager.Register("Tutorial", () => Match(true, false, true));
		SceneManager.Register("1VSAI_OpenField", () => Match(false, false, false));
		SceneManager.Register("1VSAI_Playground", () => Match(false, true, false));
		SceneManager.Register("Endless_OpenField", () => Match(false, false, true));
		SceneManager.Register("Endless_Playground", () => Match(false, true, true));
		SceneManager.Register("Snake", Snake);
		SceneManager.Register("HighlightNearestFace", () =>
		{
			MainCamera();
			Go("Wanderer").AddComponent<HighlightNearestFace>();
		});
		SceneManager.Register("Benchmark03", () => Benchmark03(0));
		SceneManager.Register("Benchmark03_TextMesh", () => Benchmark03(1));
	}

	// The labels as TextMesh Pro (spawn type 0) or as TextMesh with a font (1).
	static void Benchmark03(int spawnType)
	{
		MainCamera();
		TMPro.Examples.Benchmark03 bench = Go("Benchmark03").AddComponent<TMPro.Examples.Benchmark03>();
		bench.SpawnType = spawnType;
		bench.TheFont = new Font("Placeholder") { material = new Material() };
	}

	// The camera looks straight down on the field (ground at y = 0) from 200 up: screen x runs along world x, screen y
	// along world z.
	public static Camera MainCamera()
	{
		GameObject cam = Go("Main Camera", null, 0, 200, 0);
		// The MainCamera tag is what Unity's Camera.main looks for.
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Letterboxing>();
		return cam.GetComponent<Camera>();
	}

	static void Menu()
	{
		MainCamera();
		// Menu and Match both tag their Music source "music", so a lookup by that tag finds it in
		// either scene.
		Sound("Music").tag = "music";
		// A sound of the menu's own, which the sound setting mutes.
		Sound("ButtonClick");
		GameObject canvas = Ui("Canvas", null);
		MainMenu m = Go("MainMenu").AddComponent<MainMenu>();
		m.MainMenuBackground = Img("MainMenuBackground", canvas).gameObject;
		Anim(m.MainMenuBackground, Controller("Background", Clip("expand", "expand", false)));

		m.MainMenuPanel = Ui("MainMenuPanel", canvas);
		m.ToggleMusic = Btn("ToggleMusic", m.MainMenuPanel, 1);
		m.ToggleSound = Btn("ToggleSound", m.MainMenuPanel, 2);
		// One button fills both the Login and Button_Login fields.
		m.Login = m.Button_Login = Btn("Login", m.MainMenuPanel);
		m.SinglePlayer = Btn("SinglePlayer", m.MainMenuPanel);
		m.Multiplayer = Btn("Multiplayer", m.MainMenuPanel);
		m.LeaderBoardsButton = Btn("LeaderBoards", m.MainMenuPanel);
		m.AchievementsButton = Btn("Achievements", m.MainMenuPanel);
		// Leaderboards, achievements and the username text start inactive.
		m.LeaderBoardsButton.gameObject.SetActive(false);
		m.AchievementsButton.gameObject.SetActive(false);
		m.Text_Username = Txt("Text_Username", canvas);
		m.Text_Username.gameObject.SetActive(false);

		m.SinglePlayerMenuPanel = Ui("SinglePlayerMenuPanel", canvas);
		m.SinglePlayerBack = Btn("SinglePlayerBack", m.SinglePlayerMenuPanel);
		m.SinglePlayerSurvival = Btn("SinglePlayerSurvival", m.SinglePlayerMenuPanel);
		m.SinglePlayerVSAI = Btn("SinglePlayerVSAI", m.SinglePlayerMenuPanel);

		m.SurvivalMaps = Ui("SurvivalMaps", canvas);
		// Each map button gets its own child named "Highscore", so the four share a name and a
		// find by name, as show does, reaches only the first one found.
		m.Text_Survival_OpenField_Highscore = Txt("Highscore", Btn("Survival_OpenField", m.SurvivalMaps).gameObject);
		m.Text_Survival_Playground_Highscore = Txt("Highscore", Btn("Survival_Playground", m.SurvivalMaps).gameObject);
		m.VSAIMaps = Ui("VSAIMaps", canvas);
		m.Text_1VSAI_OpenField_Highscore = Txt("Highscore", Btn("1VSAI_OpenField", m.VSAIMaps).gameObject);
		m.Text_1VSAI_Playground_Highscore = Txt("Highscore", Btn("1VSAI_Playground", m.VSAIMaps).gameObject);
		// The two map lists start inactive, while MainMenuPanel and SinglePlayerMenuPanel stay
		// active.
		m.SurvivalMaps.SetActive(false);
		m.VSAIMaps.SetActive(false);
	}

	static void Snake()
	{
		Snake snake = Go("Snake").AddComponent<Snake>();
		snake.head = Go("Head", snake.gameObject).transform;
		snake.head.gameObject.AddComponent<SnakeHead>();
		for (int i = 1; i <= 4; i++)
		{
			// Segments trail the head along -z at z = -2, -4, -6 and -8, matching the
			// segmentSpacing of 2 set below.
			snake.segments.Add(Go("Segment" + i, snake.gameObject, 0, 0, -2 * i).transform);
		}
		snake.segmentSpacing = 2;
	}

	// A match: the two sides, the HUD, the field (obstacles in the Playground maps) and the prefabs.
	static void Match(bool tutorial, bool playground, bool endless)
	{
		// Layer collision rules are global and are set before any collider of the field exists.
		Layers();
		MainCamera();
		Go("AITarget", null, 0, 1, 0);
		Go("FootPrintHolder");
		GameObject terrain = Go("Terrain");
		// The Terrain layer set here is the one whose bit becomes each soldier's GroundLayer mask.
		terrain.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider ground = terrain.AddComponent<BoxCollider>();
		// A box 10 high centred at y = -5 has its top face at y = 0, the ground; at 800 by 800 it
		// reaches well past the walls.
		ground.center = new Vector3(0, -5, 0);
		ground.size = new Vector3(800, 10, 800);
		// Banks round the field: running into one kills like any obstacle.
		Wall("Wall_North", 0, 112, 340, 4);
		Wall("Wall_South", 0, -112, 340, 4);
		// East and west walls at x = ±162 with width 4 have inner faces at x = ±160, and north and
		// south walls have theirs at z = ±110: 10 units beyond the playable area of ±150 by ±100
		// set in Side.
		Wall("Wall_East", 162, 0, 4, 220);
		Wall("Wall_West", -162, 0, 4, 220);
		if (playground)
		{
			// Read as (x, z) pairs: six trees at (-50, 10), (50, -10), (0, -75), (0, 75), (-90,
			// 60) and (90, -60), each mirrored through the origin.
			float[] spots = { -50, 10, 50, -10, 0, -75, 0, 75, -90, 60, 90, -60 };
			for (int i = 0; i < spots.Length; i += 2)
			{
				GameObject tree = Go("Tree", null, spots[i], 0, spots[i + 1]);
				tree.tag = "hazard";
				// On the Obstacles layer, a tree, like a wall, is kept by feelers, since
				// Feeler.Counts accepts non-soldiers only on that layer.
				tree.layer = LayerMask.NameToLayer("Obstacles");
				BoxCollider box = tree.AddComponent<BoxCollider>();
				// Centre 10 and height 20 make each trunk box stand from the ground up to y = 20.
				box.center = new Vector3(0, 10, 0);
				box.size = new Vector3(8, 20, 8);
			}
		}
		foreach (string s in new[] { "ButtonClick2", "ButtonClick3", "OverdriveSound", "SprintSound", "AdvanceTrumpetCall", "MedicSound" })
		{
			Sound(s);
		}
		Sound("Music").tag = "music";

		GameObject gmGO = Go("GameManager");
		// TutorialGameManager is a GameManager, so both branches fill the same field; the cast in
		// the tutorial block relies on this choice.
		GameManager gm = tutorial ? gmGO.AddComponent<TutorialGameManager>() : gmGO.AddComponent<GameManager>();
		gm.RespawningEnemyLeaders = endless || tutorial;

		// HUD
		GameObject ui = Ui("Canvas_UI", null);
		// The HUD canvas starts disabled, so show reports it as hidden until something enables it.
		gm.Canvas_UI = ui.AddComponent<Canvas>();
		gm.Canvas_UI.enabled = false;
		gm.Text_ResourcePoints = Txt("Text_ResourcePoints", ui);
		gm.Text_SoldierCount = Txt("Text_SoldierCount", ui);
		TMP_Text score = Txt("Score", ui);
		GameObject soldierButtons = Ui("SoldierButtons", ui);
		gm.Button_Hurler = Btn("Button_Hurler", soldierButtons);
		// Each meter is an Image child named "Meter" inside its button, and the manager receives
		// its RectTransform.
		gm.Button_Hurler_Meter = Meter(gm.Button_Hurler);
		gm.Button_Defender = Btn("Button_Defender", soldierButtons);
		gm.Button_Defender_Meter = Meter(gm.Button_Defender);
		gm.Button_Builder = Btn("Button_Builder", soldierButtons);
		gm.Button_Builder_Meter = Meter(gm.Button_Builder);
		GameObject actionButtons = Ui("ActionButtons", ui);
		gm.Button_Snowfort = Btn("Button_Snowfort", actionButtons);
		gm.Button_Snowman = Btn("Button_Snowman", actionButtons);
		gm.Button_Medic = Btn("Button_Medic", actionButtons);
		gm.Button_Medic_Meter = Meter(gm.Button_Medic);
		gm.Button_Sprint = Btn("Button_Sprint", actionButtons);
		gm.Button_Sprint_Meter = Meter(gm.Button_Sprint);
		gm.Button_Overdrive = Btn("Button_Overdrive", actionButtons);
		gm.Button_Overdrive_Meter = Meter(gm.Button_Overdrive);
		gm.Button_HoldPosition = Btn("Button_HoldPosition", ui);
		gm.HoldPositionMeterRectTransform = Meter(gm.Button_HoldPosition);
		GameObject scroll = Img("ScrollView_SoldierInfo", ui).gameObject;
		// Only the scroll view's own image is switched off; its SoldierInfos_Holder child becomes
		// each side's SoldierInfoHolder.
		scroll.GetComponent<Image>().enabled = false;
		GameObject infoHolder = Ui("SoldierInfos_Holder", scroll);

		GameObject upgrade = Ui("Canvas_UpgradeUI", null);
		gm.Canvas_UpgradeUI = upgrade.AddComponent<Canvas>();
		// Upgrade buttons carry a Description text and start inactive.
		gm.Button_Upgrade_IncreaseLoad = UpgradeButton("btn_IncreaseLoad", upgrade);
		gm.Button_Upgrade_IncreaseHealth = UpgradeButton("btn_IncreaseHealth", upgrade);
		gm.Button_Upgrade_IncreaseRange = UpgradeButton("btn_IncreaseRange", upgrade);

		GameObject over = Ui("Canvas_GameOver", null);
		gm.Canvas_GameOver = over.AddComponent<Canvas>();
		gm.Canvas_GameOver.enabled = false;
		GameObject finalScore = Txt("FinalScore", over).gameObject;
		GameObject highScore = Txt("HighScore", over).gameObject;

		GameObject menu = Ui("InGameMenu", null);
		menu.AddComponent<InGameMenu>();
		Btn("Button_Menu", menu).GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
		GameObject menuButtons = Ui("Buttons", menu);
		// Music gets one icon (Icon0) and Sound gets two (Icon0, Icon1), the children that show
		// reports with their colours.
		Btn("Button_Music", menuButtons, 1);
		Btn("Button_Sound", menuButtons, 2);
		menuButtons.SetActive(false);

		if (tutorial)
		{
			// This cast holds because the tutorial flag made the manager a TutorialGameManager
			// above.
			TutorialGameManager t = (TutorialGameManager)gm;
			t.Button_TutorialContinue = Btn("Button_TutorialContinue", ui);
			t.LeftButton = Btn("Button_Left", ui).gameObject;
			t.RightButton = Btn("Button_Right", ui).gameObject;
			t.SoldierButtons = soldierButtons;
			t.ActionButtons = actionButtons;
			t.ScoreText = score;
			t.ResourcePoints = gm.Text_ResourcePoints;
			t.Population = gm.Text_SoldierCount;
			t.ScrollView_SoldierInfo = scroll;
			t.FinalScore = finalScore;
			t.HighScore = highScore;
			List<TMP_Text> labels = new List<TMP_Text>();
			foreach (string n in new[] { "YourLeader", "EnemyLeader", "AlwaysWalking", "LeftTurns", "RightTurns", "Experience",
				"SoldierInfoBar", "SoldierInfoBar2", "ResourcePoints", "Population", "Soldiers", "Soldiers2", "Soldiers3", "Soldiers4",
				"Building", "Building2", "Building3", "Abilities", "Medic", "Sprint", "Berserk" })
			{
				// Each label is a world-space TextMeshPro on its own root object, named as listed,
				// and the array keeps the list's order.
				labels.Add(Go(n).AddComponent<TextMeshPro>());
			}
			t.PositionedTexts = labels.ToArray();
		}

		// Prefabs (templates outside the scene), then the two sides.
		Dictionary<string, GameObject> p = Prefabs();
		// The two homes mirror each other through the origin: (-100, 1, -40) and (100, 1, 40).
		gm.Faction1 = Side("Faction1", p, new Vector3(-100, 1, -40), infoHolder);
		gm.Faction2 = Side("Faction2", p, new Vector3(100, 1, 40), infoHolder);
		// Enemies are linked both ways only once both sides exist.
		gm.Faction1.EnemyFaction = gm.Faction2;
		gm.Faction2.EnemyFaction = gm.Faction1;
		// Only the enemy side's standing soldiers depend on endless; Faction1 keeps its own
		// default.
		gm.Faction2.StandingSoldiersEnabled = endless;
	}

	// Each side starts on its own half, facing the other's, and recruits there.
	static Faction Side(string name, Dictionary<string, GameObject> p, Vector3 home, GameObject infoHolder)
	{
		Faction f = Go(name).AddComponent<Faction>();
		Go("Breadcrumbs", f.gameObject);
		// Every key read here must be in the dictionary from Prefabs, or the lookup throws
		// KeyNotFoundException.
		f.Prefab_Hurler = p["Hurler"];
		f.Prefab_Defender = p["Defender"];
		f.Prefab_Builder = p["Builder"];
		f.Prefab_SnowfortWithSoldier = p["SnowfortWithSoldier"];
		f.Prefab_SnowmanWithSoldier = p["SnowmanWithSoldier"];
		f.Prefab_PlacingSnowfort = p["PlacingSnowfort"];
		f.Prefab_PlacingSnowman = p["PlacingSnowman"];
		f.Prefab_Medic = p["Medic"];
		f.Prefab_SoldierInfoButton = p["SoldierInfoButton"];
		f.SoldierInfoHolder = infoHolder;
		f.HomeLocation = home;
		// Top-left has the larger z, so the area spans x from -150 to 150 and z from 100 down to
		// -100.
		f.PlayableAreaTopLeft = new Vector3(-150, 0, 100);
		f.PlayableAreaBottomRight = new Vector3(150, 0, -100);
		// Recruits muster on the side's home lane, the line its leader first marches along.
		f.SpawnableAreaTopLeft = new Vector3(home.x < 0 ? -140 : 60, 0, home.z + 2);
		// For Faction1's home (-100, 1, -40), the band is x -140 to -60 and z -38 to -42, 80 wide
		// and 4 deep around home; Faction2's is x 60 to 140 and z 42 to 38.
		f.SpawnableAreaBottomRight = new Vector3(home.x < 0 ? -60 : 140, 0, home.z - 2);
		return f;
	}

	static Dictionary<string, GameObject> Prefabs()
	{
		Dictionary<string, GameObject> p = new Dictionary<string, GameObject>();
		// The snowball is built first because every soldier, fort and snowman template is handed
		// it.
		GameObject snowball = p["Snowball"] = Snowball();
		// The three plain soldiers share one controller; the fort and snowman soldiers each get
		// their own, and the snowman's has an extra clip.
		RuntimeAnimatorController soldierArt = SoldierController();
		p["Hurler"] = Soldier<Hurler>(Prefab("Hurler"), soldierArt, snowball);
		p["Defender"] = Soldier<Defender>(Prefab("Defender"), soldierArt, snowball);
		p["Builder"] = Soldier<Builder>(Prefab("Builder"), soldierArt, snowball);
		p["SnowfortWithSoldier"] = Snowfort(snowball);
		p["SnowmanWithSoldier"] = Snowman(snowball);
		p["PlacingSnowfort"] = Prefab("PlacingSnowfort");
		Rend<MeshRenderer>(Go("Blocks", p["PlacingSnowfort"]));
		p["PlacingSnowfort"].AddComponent<PlacingSnowfort>();
		p["PlacingSnowman"] = Prefab("PlacingSnowman");
		Rend<MeshRenderer>(Go("Spheres", p["PlacingSnowman"]));
		p["PlacingSnowman"].AddComponent<PlacingSnowman>();
		p["Medic"] = Medic();
		p["SoldierInfoButton"] = InfoButton();
		return p;
	}

	// The soldier art every soldier shares: walk, kneel, load, throw, two deaths ending in Bury; the builder digs.
	static RuntimeAnimatorController SoldierController(params AnimationClip[] extra)
	{
		List<AnimationClip> clips = new List<AnimationClip>
		{
			Clip("idle", "idle", true), Clip("walk", "walk", true), Clip("kneel", "kneel", true),
			Clip("loading", "loading", true, 1, 0.5f, "LoadSnowball"),
			Clip("throw", "throw", true, 1, 0.5f, "ThrowSnowball"),
			Clip("die1", "dieing", false, 1.5f, 1.4f, "Bury"), Clip("die2", "dieing", false, 1.5f, 1.4f, "Bury"),
			Clip("digright", "destroyright", true, 1, 0.5f, "BuildOrDestroy"),
			Clip("digleft", "destroyleft", true, 1, 0.5f, "BuildOrDestroy"),
		};
		// Walk speed scales with the walkmultiplier parameter, which Controller defaults to 1.
		clips[1].SpeedParameter = "walkmultiplier";
		// Both deaths use the "dieing" parameter, where values 1 and 2 pick die1 or die2, so these
		// indexes depend on the list order above.
		clips[5].ParameterValue = 1;
		clips[6].ParameterValue = 2;
		// Extras are appended, so the nine shared clips keep indexes 0 to 8.
		clips.AddRange(extra);
		return Controller("Soldier", clips.ToArray());
	}

	// A soldier: body collider, Rigidbody, animator, body and toque, hand, the three feelers; the builder's shovel
	// sounds and the snowman soldier's loading sound.
	static GameObject Soldier<T>(GameObject go, RuntimeAnimatorController art, GameObject snowball) where T : Soldier
	{
		go.AddComponent<Rigidbody>();
		BoxCollider body = go.AddComponent<BoxCollider>();
		// Centre 5 and size 10 give a body from the ground to y = 10 on a 2 by 2 footprint; the
		// toque sits on top at y = 10.
		body.center = new Vector3(0, 5, 0);
		body.size = new Vector3(2, 10, 2);
		Anim(go, art);
		GameObject bodyGO = Go("Body", go);
		Rend<SkinnedMeshRenderer>(bodyGO);
		GameObject toque = Go("Toque", go, 0, 10, 0);
		Rend<MeshRenderer>(toque);
		GameObject hand = Go("InHandSnowball", go, 1, 7, 1);
		// The front box spans z 2 to 5 ahead of the soldier, and the side boxes span x -2 to -1
		// and 1 to 2 over z 0 to 4. Feeler.Awake reads the Soldier on its parent, which is added
		// only at the end of this method.
		Feeler("FrontFeeler", go, new Vector3(0, 4.5f, 3.5f), new Vector3(2, 10, 3));
		Feeler("LeftFeeler", go, new Vector3(-1.5f, 4.5f, 2), new Vector3(1, 10, 4));
		Feeler("RightFeeler", go, new Vector3(1.5f, 4.5f, 2), new Vector3(1, 10, 4));
		// These are exact type checks: only Builder gets shovel sounds and only SnowmanSoldier
		// gets a loading sound.
		if (typeof(T) == typeof(Builder))
		{
			GameObject shovels = Go("ShovelAudioSources", go);
			for (int i = 1; i <= 4; i++)
			{
				Sound("Shovel" + i, shovels);
			}
		}
		if (typeof(T) == typeof(SnowmanSoldier))
		{
			Sound("Loading1", Go("LoadingAudioSources", go));
		}

		T s = go.AddComponent<T>();
		s.Body = bodyGO;
		s.Toque = toque;
		s.BodyTypes = new[] { new Mesh(), new Mesh() };
		s.InHandSnowball = hand;
		s.Prefab_Snowball = snowball;
		// A mask with only Terrain's bit set: if Terrain were layer 8, this would be 256.
		s.GroundLayer = 1 << LayerMask.NameToLayer("Terrain");
		return go;
	}

	static void Feeler(string name, GameObject soldier, Vector3 center, Vector3 size)
	{
		GameObject go = Go(name, soldier);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A trigger reports overlaps through the OnTrigger callbacks without pushing anything.
		box.isTrigger = true;
		box.center = center;
		box.size = size;
		go.AddComponent<Feeler>();
	}

	// The fort: the soldier, the fort itself (a sibling, so it outlives the soldier's burial) and the placeholder.
	static GameObject Snowfort(GameObject snowball)
	{
		GameObject root = Prefab("SnowfortWithSoldier");
		// The tag goes on the root that holds the soldier, the fort and the placeholder.
		root.tag = "snowfort";
		GameObject fortGO = Go("Snowfort", root);
		CapsuleCollider capsule = fortGO.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 3, 0);
		capsule.radius = 2;
		capsule.height = 6;
		Animator fortAnim = Anim(fortGO, Controller("Snowfort", Clip("build", "build", false, 2, 2, "AnnounceIAmBuilt")));
		// The speed parameter is set on the clip through the controller, so it applies to the clip
		// fortAnim plays.
		fortAnim.runtimeAnimatorController.animationClips[0].SpeedParameter = "buildmodifier";
		Go("TopLayer", fortGO);
		Go("BottomLayer", fortGO);
		Go("Outline", fortGO).AddComponent<cakeslice.Outline>();
		MeshRenderer flag = Rend<MeshRenderer>(Go("Flag", fortGO, 0, 8, 0));
		Snowfort fort = fortGO.AddComponent<Snowfort>();
		GameObject placeholder = Go("PlaceholderSnowfort", root);
		Go("Blocks", placeholder).AddComponent<cakeslice.Outline>();
		MeshRenderer placeholderFlag = Rend<MeshRenderer>(Go("PlaceholderFlag", placeholder, 0, 8, 0));

		GameObject soldierGO = Go("SnowfortSoldier", root);
		GameObject shovel = Go("Shovel", soldierGO);
		Rend<SkinnedMeshRenderer>(Go("Shovel", shovel));
		// Soldier returns the same object it was given; the component is fetched back and cast to
		// the type just added.
		SnowfortSoldier s = (SnowfortSoldier)Soldier<SnowfortSoldier>(soldierGO, SoldierController(), snowball).GetComponent<Soldier>();
		s.SnowfortGO = fortGO;
		s.SnowfortAnimator = fortAnim;
		s.PlaceholderSnowfortGO = placeholder;
		s.ShovelGO = shovel;
		s.Flag = flag;
		s.PlaceholderFlag = placeholderFlag;
		fort.AttachedSoldier = s;
		return root;
	}

	// The snowman: its soldier (whose "build" clip starts with BuildAnimationStarted), the snowman and the placeholder.
	// The snowman stands off its soldier, clear of the spot (-3, 0, -3) where the soldier releases a new one.
	static GameObject Snowman(GameObject snowball)
	{
		GameObject root = Prefab("SnowmanWithSoldier");
		root.tag = "snowman";
		GameObject manGO = Go("Snowman", root, 3, 0, 3);
		Animator manAnim = Anim(manGO, Controller("Snowman", Clip("build", "build", false, 2, 2, "AnnounceIAmBuilt")));
		manAnim.runtimeAnimatorController.animationClips[0].SpeedParameter = "buildmodifier";
		float y = 0;
		foreach (string n in new[] { "Sphere Bottom", "Sphere Middle", "Sphere Top" })
		{
			// The += runs before each call, so the spheres sit at y = 3, 6 and 9, and the toque
			// above them at 11.
			GameObject sphere = Go(n, manGO, 0, y += 3, 0);
			sphere.AddComponent<SphereCollider>().radius = 0.5f;
		}
		Go("Outline", manGO).AddComponent<cakeslice.Outline>();
		MeshRenderer toque = Rend<MeshRenderer>(Go("SnowmanToque", manGO, 0, 11, 0));
		Snowman man = manGO.AddComponent<Snowman>();
		GameObject placeholder = Go("PlaceholderSnowman", root, 3, 0, 3);
		Go("Spheres", placeholder).AddComponent<cakeslice.Outline>();

		GameObject soldierGO = Go("SnowmanSoldier", root);
		GameObject shovel = Go("Shovel", soldierGO);
		Rend<SkinnedMeshRenderer>(Go("Handle", shovel));
		Rend<SkinnedMeshRenderer>(Go("Blade", shovel));
		// The event at time 0 fires as the clip starts; this clip becomes the controller's tenth,
		// at index 9, after the nine shared ones.
		AnimationClip build = Clip("build", "build", false, 2, 0, "BuildAnimationStarted");
		build.SpeedParameter = "buildmodifier";
		SnowmanSoldier s = (SnowmanSoldier)Soldier<SnowmanSoldier>(soldierGO, SoldierController(build), snowball).GetComponent<Soldier>();
		s.SnowmanGO = manGO;
		s.SnowmanAnimator = manAnim;
		s.SnowmanToqueRenderer = toque;
		s.PlaceholderSnowmanGO = placeholder;
		s.ShovelGO = shovel;
		man.AttachedSoldier = s;
		return root;
	}

	// The snowball: a body part that collides and a trigger part, each passing its hits on to the ball.
	static GameObject Snowball()
	{
		GameObject ball = Prefab("Snowball");
		// The layer is set before the children are made, so Go copies it to Ball, BallTrigger, the
		// impact sounds and Puff.
		ball.layer = LayerMask.NameToLayer("Snowball");
		ball.AddComponent<Rigidbody>();
		GameObject part = Go("Ball", ball);
		SphereCollider collider = part.AddComponent<SphereCollider>();
		collider.radius = 0.5f;
		part.AddComponent<ChildCollider>();
		Rend<MeshRenderer>(part);
		GameObject triggerPart = Go("BallTrigger", ball);
		SphereCollider trigger = triggerPart.AddComponent<SphereCollider>();
		// The trigger's radius of 0.6 exceeds the solid collider's 0.5, so the trigger overlaps
		// things slightly before the ball touches them.
		trigger.radius = 0.6f;
		trigger.isTrigger = true;
		triggerPart.AddComponent<ChildCollider>();
		for (int i = 1; i <= 3; i++)
		{
			Sound("SoundEffectImpact" + i, ball);
		}
		Snowball s = ball.AddComponent<Snowball>();
		s.Collider = collider;
		s.Trigger = trigger;
		s.Particles = Go("Puff", ball).AddComponent<ParticleSystem>();
		return ball;
	}

	// The medic walks by its CharacterController; its third clip (index 2) is the walk Medic adds footsteps to.
	static GameObject Medic()
	{
		GameObject footprint = Prefab("Footprint");
		GameObject go = Prefab("Medic");
		go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		// This walk has no parameter and lasts 4 seconds, against the 1-second default.
		AnimationClip walk = Clip("walk", null, true, 4);
		Anim(go, Controller("Medic", Clip("idle", "idle", true), Clip("heal", "heal", false), walk));
		GameObject[] feet = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Feet 0 and 1 are the front pair at z = 0.5 and feet 2 and 3 the back pair at z =
			// -0.5, with even indexes on the left at x = -0.5.
			feet[i] = Go("Foot" + i, go, i % 2 == 0 ? -0.5f : 0.5f, 0, i < 2 ? 0.5f : -0.5f);
		}
		Transform particles = Go("HealParticles", go).transform;
		particles.gameObject.AddComponent<ParticleSystem>();
		Medic m = go.AddComponent<Medic>();
		m.Prefab_Footprint = footprint;
		m.FootPrints = feet;
		m.ParticleTransform = particles;
		return go;
	}

	// The info button: soldier portrait, 4 rank images (levels 0-3), hearts and snowballs.
	static GameObject InfoButton()
	{
		GameObject go = Prefab("SoldierInfoButton");
		go.AddComponent<RectTransform>();
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		SoldierInfoButton b = go.AddComponent<SoldierInfoButton>();
		b.Image_Soldier = Img("Image_Soldier", go);
		b.sprite_Hurler = new Sprite { name = "Hurler" };
		b.sprite_Defender = new Sprite { name = "Defender" };
		b.sprite_Builder = new Sprite { name = "Builder" };
		b.sprite_SnowfortBuilder = new Sprite { name = "SnowfortBuilder" };
		for (int i = 0; i < 4; i++)
		{
			b.Image_Ranks.Add(Img("Rank" + i, go));
		}
		// Ten hearts and ten snowballs are created in alternation, and each list keeps its own
		// order from 0 to 9.
		for (int i = 0; i < 10; i++)
		{
			b.Image_Hearts.Add(Img("Heart" + i, go));
			b.Image_Snowballs.Add(Img("Snowball" + i, go));
		}
		return go;
	}

	// Which layers meet: each side's soldiers pass through each other, feelers and snowballs meet only what they
	// should, the dying (SpiritWorld) meet nothing. Every other pair of layers is ignored.
	static void Layers()
	{
		string[][] meet =
		{
			new[] { "Default", "Terrain", "Obstacles" },
			new[] { "Faction1", "Faction2", "Obstacles", "Terrain", "Snowball", "Faction2_Feelers", "Faction2_Snowballs" },
			new[] { "Faction2", "Obstacles", "Terrain", "Snowball", "Faction1_Feelers", "Faction1_Snowballs" },
			new[] { "Snowball", "Obstacles", "Terrain" },
			new[] { "Faction1_Feelers", "Obstacles" },
			new[] { "Faction2_Feelers", "Obstacles" },
			new[] { "Faction1_Snowballs", "Obstacles", "Terrain" },
			new[] { "Faction2_Snowballs", "Obstacles", "Terrain" },
		};
		// A 32 by 32 table covers every layer index; pairs never set stay false and are ignored.
		bool[,] meets = new bool[32, 32];
		foreach (string[] row in meet)
		{
			int a = LayerMask.NameToLayer(row[0]);
			for (int i = 1; i < row.Length; i++)
			{
				int b = LayerMask.NameToLayer(row[i]);
				// A name that does not resolve gives -1 and its pair is skipped, so a missing
				// layer only drops the pairs that name it.
				if (a >= 0 && b >= 0)
				{
					meets[a, b] = meets[b, a] = true;
				}
			}
		}
		for (int a = 0; a < 32; a++)
		{
			// Starting b at a visits each unordered pair once, same-layer pairs included; no row
			// lists a layer with itself, so, for example, Snowball against Snowball is ignored.
			for (int b = a; b < 32; b++)
			{
				Physics.IgnoreLayerCollision(a, b, !meets[a, b]);
			}
		}
	}

	static void Wall(string name, float x, float z, float width, float depth)
	{
		GameObject wall = Go(name, null, x, 0, z);
		wall.layer = LayerMask.NameToLayer("Obstacles");
		BoxCollider box = wall.AddComponent<BoxCollider>();
		// A 10-high box standing on the ground, centred on the given x and z.
		box.center = new Vector3(0, 5, 0);
		box.size = new Vector3(width, 10, depth);
	}

	// Placeholder art and small builders.
	static AnimationClip Clip(string name, string parameter, bool loop, float length = 1, float eventTime = 0, string eventName = null)
	{
		AnimationClip clip = new AnimationClip { name = name, Parameter = parameter, isLooping = loop, length = length };
		if (eventName != null)
		{
			// An event is added only when it is named; eventTime defaults to 0, the start of the
			// clip.
			clip.AddEvent(new AnimationEvent { time = eventTime, functionName = eventName });
		}
		return clip;
	}

	static RuntimeAnimatorController Controller(string name, params AnimationClip[] clips)
	{
		return new RuntimeAnimatorController
		{
			name = name, animationClips = clips,
			Defaults = new Dictionary<string, float> { { "buildmodifier", 1 }, { "walkmultiplier", 1 } }
		};
	}

	static Animator Anim(GameObject go, RuntimeAnimatorController art)
	{
		Animator a = go.AddComponent<Animator>();
		a.runtimeAnimatorController = art;
		return a;
	}

	static T Rend<T>(GameObject go) where T : Renderer
	{
		T r = go.AddComponent<T>();
		// Each renderer gets a fresh material named after its object.
		r.sharedMaterial = new Material { name = go.name };
		return r;
	}

	static GameObject Sound(string name, GameObject parent = null)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<AudioSource>();
		return go;
	}

	// A template: marked before anything is added, so nothing in it wakes until it is instantiated.
	static GameObject Prefab(string name)
	{
		return Engine.Prefab(new GameObject(name));
	}

	static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// Parenting keeps local coordinates, so the x, y and z set below are relative to the
			// parent. The layer is copied once, at creation, so a later change to the parent's
			// layer does not reach existing children.
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Ui(string name, GameObject parent)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<RectTransform>();
		return go;
	}

	static Image Img(string name, GameObject parent)
	{
		return Ui(name, parent).AddComponent<Image>();
	}

	static TextMeshProUGUI Txt(string name, GameObject parent)
	{
		return Ui(name, parent).AddComponent<TextMeshProUGUI>();
	}

	// A button with an image and its icon images (children 0, 1 … tinted by the music/sound toggles).
	static Button Btn(string name, GameObject parent, int icons = 0)
	{
		Button b = Img(name, parent).gameObject.AddComponent<Button>();
		for (int i = 0; i < icons; i++)
		{
			// Named Icon0, Icon1 and so on, so show can find them by the "Icon" prefix.
			Img("Icon" + i, b.gameObject);
		}
		return b;
	}

	static RectTransform Meter(Button b)
	{
		// The cast holds because Ui gave the object a RectTransform.
		return (RectTransform)Img("Meter", b.gameObject).transform;
	}

	static Button UpgradeButton(string name, GameObject parent)
	{
		Button b = Btn(name, parent);
		Txt("Description", b.gameObject);
		b.gameObject.SetActive(false);
		return b;
	}
}

// The host's part of the Snake scene, as a game would play it: the head walks on by itself, and the arrow keys turn it
// a quarter left or right.
public class SnakeHead : MonoBehaviour
{
	/// <summary>
	/// Units per second along the head's forward direction.
	/// </summary>
	public float Speed = 4;

	void Update()
	{
		// The else-if allows one turn per frame; with both arrows pressed, left wins.
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			transform.Rotate(Vector3.up, -90);
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			transform.Rotate(Vector3.up, 90);
		}
		// The move comes after the turn, so a turn takes effect in the same frame; at 60 frames a
		// second, a step is 4/60 ≈ 0.067 units.
		transform.position += transform.forward * Speed * Time.deltaTime;
	}
}
