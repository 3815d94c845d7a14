// The engine's part, first half: the scenes and prefabs that the scripts expect, built in code with
// every public field wired, blank art, fonts and sounds, and the clips with their events.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds every scene and prefab in code: Register maps names to builder methods, and each builder
/// makes the GameObjects, adds the game's components and fills their public fields with the
/// objects, labels, fonts, clips and animators built here.
/// </summary>
static class Scenes
{
	/// <summary>
	/// A colour's index here is the colorNumber given to guys and vehicles, and its name ends each
	/// prefab name, e.g. GuyPink or CatRed.
	/// </summary>
	public static readonly string[] Colors = { "Blue", "Green", "Pink", "Purple", "Red", "Yellow" };
	public static readonly string[] StreetKinds = { "Cat", "Rollerskate", "Pencil", "Carton", "Formula" };
	/// <summary>
	/// The water kinds stand on lane 1 and the street kinds on lane 2.
	/// </summary>
	public static readonly string[] WaterKinds = { "Fish", "Rahmen", "Seehorse", "Teapot" };
	/// <summary>Where the vehicles stand: lane 0 is the street prefab's place moved down by 53.5.</summary>
	public static readonly Vector3[] LanePlaces = { new Vector3 (0f, 126.5f, 0f), new Vector3 (0f, 260f, 0f), new Vector3 (0f, 180f, 0f) };

	/// <summary>
	/// Registers three scenes and 6 guy prefabs plus 6 × 9 = 54 vehicle prefabs, 60 in all.
	/// </summary>
	public static void Register ()
	{
		Engine.RegisterScene ("HomeScene", BuildHomeScene);
		// The Empty scene holds only a Loading object with LoadingSceneFromEmpty.
		Engine.RegisterScene ("Empty", () => Make ("Loading").AddComponent<LoadingSceneFromEmpty> ());
		Engine.RegisterScene ("GameScene", BuildGameScene);
		for (int color = 0; color < 6; color++) {
			// A copy per pass: the lambdas run later, and the shared for variable would by then be
			// 6, one past the last colour; foreach already gives each kind its own variable.
			int c = color;
			Engine.RegisterPrefab ("Guy" + Colors [c], () => BuildGuy (c));
			foreach (string kind in StreetKinds.Concat (WaterKinds)) {
				Engine.RegisterPrefab (kind + Colors [c], () => BuildVehicle (kind, c));
			}
		}
	}

	static GameObject Make (string name, Transform parent = null, bool active = true)
	{
		var made = new GameObject (name);
		made.transform.parent = parent;
		// Objects built with active false stay hidden until the game activates them.
		made.SetActive (active);
		return made;
	}

	static T Add<T> (string name, Transform parent = null, bool active = true) where T : Component, new()
	{
		return Make (name, parent, active).AddComponent<T> ();
	}

	static tk2dTextMesh Label (string name, Transform parent, string text = "")
	{
		// Labels default to empty text, which Program's show leaves out.
		tk2dTextMesh label = Add<tk2dTextMesh> (name, parent);
		label.text = text;
		return label;
	}

	/// <summary>An animator whose clip sends each function at its time, from each showing.</summary>
	static Animator Clip (GameObject owner, params (float time, string function)[] events)
	{
		Animator animator = owner.AddComponent<Animator> ();
		// Each event is added to the animator's clip with its time in seconds, e.g. (1f, HideMe)
		// sends HideMe one second in.
		foreach (var e in events) animator.clip.Add (new AnimationEvent { time = e.time, functionName = e.function });
		return animator;
	}

	/// <summary>A child After Effects animation of so many frames.</summary>
	static void AfterEffect (Transform parent, int frames)
	{
		Add<AfterEffectAnimation> ("AEAnim", parent).frameCount = frames;
	}

	/// <summary>A highlight that shows itself for a second when the game activates it.</summary>
	static GameObject Highlight (string name)
	{
		// Starts inactive; the clip's HideMe at one second hides it again, which the crab test
		// checks after waiting 1.5.
		GameObject highlight = Make (name, null, false);
		highlight.AddComponent<GradientHighlight> ();
		Clip (highlight, (1f, "HideMe"));
		return highlight;
	}

	/// <summary>Sets each blank sound field of the component to a named blank clip.</summary>
	static void BlankSounds (Component component)
	{
		// Reflection over the component's public fields of type AudioClip; each gets a clip named
		// after its field, so PuzzleModeMusicClip shows by that name as the music.
		foreach (var field in component.GetType ().GetFields ().Where (f => f.FieldType == typeof (AudioClip))) {
			field.SetValue (component, new AudioClip (field.Name));
		}
	}

	static Transform[] Slots (Transform parent)
	{
		return Enumerable.Range (0, 6).Select (i => {
			Transform slot = Make ("Slot" + i, parent).transform;
			// Six slots 16 apart in a row above the parent's centre: x is -40, -24, -8, 8, 24 and
			// 40, y is 10.
			slot.localPosition = new Vector3 (-40f + 16f * i, 10f, 0f);
			return slot;
		}).ToArray ();
	}

	static EditorPathScript Path (string name, params Vector3[] places)
	{
		EditorPathScript path = Add<EditorPathScript> (name);
		foreach (Vector3 place in places) {
			// Named by the count before the add, so the waypoints are Waypoint0, Waypoint1 and so
			// on, placed in world space.
			Transform waypoint = Make ("Waypoint" + path.path_objs.Count, path.transform).transform;
			waypoint.position = place;
			path.path_objs.Add (waypoint);
		}
		return path;
	}

	/// <summary>
	/// Inactive until shown; the replay and back buttons exist only in the game scene's copy, where
	/// withButtons is true.
	/// </summary>
	static HighscorePopup ScorePopup (bool withButtons)
	{
		HighscorePopup popup = Add<HighscorePopup> ("ScorePopup", null, false);
		Transform t = popup.transform;
		popup.PuzzleTab = Make ("PuzzleTab", t);
		popup.TimeTab = Make ("TimeTab", t);
		popup.PuzzleActiveLabel = Make ("PuzzleActiveLabel", t);
		popup.PuzzlePassiveLabel = Make ("PuzzlePassiveLabel", t);
		popup.TimeActiveLabel = Make ("TimeActiveLabel", t);
		popup.TimePassiveLabel = Make ("TimePassiveLabel", t);
		popup.Rank1 = Label ("Rank1", t);
		popup.Rank2 = Label ("Rank2", t);
		popup.Rank3 = Label ("Rank3", t);
		popup.Rank4 = Label ("Rank4", t);
		popup.Rank5 = Label ("Rank5", t);
		popup.DefaultScoreFont = new tk2dFontData ("DefaultScoreFont");
		popup.HighlightedScoreFont = new tk2dFontData ("HighlightedScoreFont");
		if (withButtons) {
			popup.ReplayBtn = Make ("ReplayBtn", t);
			popup.BackBtn = Make ("BackBtn", t);
		}
		return popup;
	}

	static GameObject LevelPopup ()
	{
		HighestLevelPopup popup = Add<HighestLevelPopup> ("LevelPopup", null, false);
		popup.Level = Label ("HighestLevel", popup.transform);
		// The callers' fields take the popup's GameObject, not the component.
		return popup.gameObject;
	}

	static void BuildHomeScene ()
	{
		// The gate comes first: its Start must run before HomeScene's hides it.
		ParentalGate gate = Add<ParentalGate> ("ParentalGate");
		// The term order makes Btn0 red, Btn1 green and Btn2 blue, which the tests' Code relies
		// on.
		string[] colorTerms = { "PG_Red", "PG_Green", "PG_Blue" };
		GameObject[] buttons = colorTerms.Select ((term, i) => {
			GameObject button = Make ("Btn" + i, gate.transform);
			// Each button gets a child named Label carrying its localisation term.
			Add<I2.Loc.Localize> ("Label", button.transform).Term = term;
			return button;
		}).ToArray ();
		gate.btn0 = buttons [0];
		gate.btn1 = buttons [1];
		gate.btn2 = buttons [2];
		BlankSounds (gate);
		gate.Text = Label ("PinCode", gate.transform);

		HomeScene home = Add<HomeScene> ("HomeScene");
		// The gate and the home script point at each other.
		gate.gameScript = home;
		home.PG_Popup = gate;
		MusicManager music = home.gameObject.AddComponent<MusicManager> ();
		music.NewMusic = new AudioClip ("HomeMusic");
		// The music object plays the home music from the start; MusicSingleton keeps the first one.
		GameObject gameMusic = Make ("GameMusic");
		AudioSource musicSource = gameMusic.AddComponent<AudioSource> ();
		// The same clip object as the manager's NewMusic, so both name HomeMusic.
		musicSource.clip = music.NewMusic;
		musicSource.Play ();
		gameMusic.AddComponent<MusicSingleton> ();

		home.LoadingBG = Add<tk2dSprite> ("LoadingBG");
		home.ScorePopup = ScorePopup (false);
		home.LevelPopup = LevelPopup ();
		home.CreditsPopup = Make ("CreditsPopup", null, false);
		home.GPPopup = Add<GooglePlayPopup> ("GooglePlayPopup", null, false);
		home.GPPopup.LoginBtn = Make ("LoginBtn", home.GPPopup.transform);
		home.GPPopup.LoggedInBtns = Make ("LoggedInBtns", home.GPPopup.transform);
		home.ModeButtons = Make ("ModeButtons");
		home.StartFromButtons = Make ("StartFromButtons");
		// The level label sits under StartFromButtons, so it shows with them.
		home.LevelNr = Label ("LevelNr", home.StartFromButtons.transform);
		home.FBBtn = Make ("FBBtn");
		home.GameCenterBtn = Make ("GameCenterBtn");
		home.GooglePlayBtn = Make ("GooglePlayBtn");

		MusicBtn musicButton = Add<MusicBtn> ("MusicBtn");
		// Slash is the button's child, so show prints MusicBtn(Slash) while it is active.
		musicButton.Slash = Make ("Slash", musicButton.transform);
		musicButton.MM = music;

		LocaObjects loca = Add<LocaObjects> ("Title");
		// One title child per language; show prints the active one, e.g. Title(TitleEN).
		loca.EN = Make ("TitleEN", loca.transform);
		loca.DE = Make ("TitleDE", loca.transform);
		loca.KO = Make ("TitleKO", loca.transform);

		MoveLinear cloud = Add<MoveLinear> ("Cloud");
		// Start and current place are set together so the cloud begins at its start point, 600
		// left of its target.
		cloud.startPos = cloud.transform.position = new Vector3 (-300f, 300f, 0f);
		cloud.targetPos = new Vector3 (300f, 300f, 0f);
		cloud.speed = 20f;
		MoveOnPathScript boat = Add<MoveOnPathScript> ("Boat");
		boat.PathToFollow = Path ("BoatPath", new Vector3 (-200f, 250f, 0f), new Vector3 (0f, 240f, 0f), new Vector3 (200f, 250f, 0f));
		// 2 is the index of the last of the path's three waypoints.
		boat.targetWayPointID = 2;
		boat.speed = 30f;
	}

	static void BuildGameScene ()
	{
		GameObject root = Make ("GameScene");
		PassengersGameScene game = root.AddComponent<PassengersGameScene> ();
		// Must run before the next two lines: it fills PuzzleModeMusicClip, which becomes the
		// manager's music; run later, NewMusic would get whatever the field held before.
		BlankSounds (game);
		root.AddComponent<AudioSource> ();
		root.AddComponent<MusicManager> ().NewMusic = game.PuzzleModeMusicClip;
		QueueFriendshipLayout layout = root.AddComponent<QueueFriendshipLayout> ();
		root.AddComponent<LevelSpecs> ();

		game.LoadingBG = Add<tk2dSprite> ("LoadingBG");
		// Six crabs; the first three, Crab0 to Crab2, have StartsLeft set, the last three not.
		for (int i = 0; i < 6; i++) {
			LandCrab crab = Add<LandCrab> ("Crab" + i);
			crab.skeletonAnimation = crab.gameObject.AddComponent<SkeletonAnimation> ();
			crab.skeletonAnimation.AnimationName = "idleLeft";
			crab.skeletonAnimation.loop = true;
			// Both events go out at time 0.
			crab.animator = Clip (crab.gameObject, (0f, "AnimateEnterSpine"), (0f, "ShowShadow"));
			crab.gameObject.AddComponent<Easy2DShadow> ();
			crab.StartsLeft = i < 3;
			game.Crabs [i] = crab;
		}
		// GuyBlue to GuyYellow, the same names Register gives the guy prefabs.
		game.GuyNames = Colors.Select (c => "Guy" + c).ToArray ();
		game.GOObject = Make ("GameOver", null, false);
		game.PauseBtn = Make ("PauseBtn");
		game.PauseBtn.AddComponent<Collider> ();
		game.Tutorial = Make ("Tutorial", null, false);
		game.Tutorial.AddComponent<GradientHighlight> ();
		// The queue winds in five rows of five; its front, waypoint 24, is the top right.
		game.GuyQueuePath = layout.QueuePath = Path ("GuyQueuePath", Enumerable.Range (0, 25).Select (i =>
			new Vector3 (-100f + 50f * ((i / 5) % 2 == 0 ? i % 5 : 4 - i % 5), -200f + 30f * (i / 5), 0f)).ToArray ());
		game.shaderWarmUp = Make ("ShaderWarmUp");
		game.FriendshipHighlight = Highlight ("FriendshipHighlight");

		ComboHighlight combo = Add<ComboHighlight> ("ComboHighlight", null, false);
		// One Lane transform per LanePlaces entry, Lane0 to Lane2, at the same places as the
		// vehicles.
		combo.Lanes = LanePlaces.Select ((place, i) => {
			Transform lane = Make ("Lane" + i).transform;
			lane.position = place;
			return lane;
		}).ToArray ();
		combo.PointsLabel = Label ("ComboPoints", combo.transform);
		combo.SuperComboLook = Make ("SuperCombo", combo.transform);
		combo.ComboLook = Make ("Combo", combo.transform);
		combo.gameScript = game;
		// The combo look hides itself one second after showing.
		Clip (combo.gameObject, (1f, "HideMe"));
		game.ComboHighlight = combo;

		// Score starts at 0; Moves and Time start empty.
		game.ScoreLabel = Label ("Score", null, "0");
		game.LevelWidget = Make ("LevelWidget");
		game.LevelLabel = Label ("Level", game.LevelWidget.transform);
		game.MovesLabel = Label ("Moves", null);
		game.TimeLabel = Label ("Time", null);
		game.YellowTime = new tk2dFontData ("YellowTime");
		game.RedTime = new tk2dFontData ("RedTime");

		BonusTimeAsset bonusTime = Add<BonusTimeAsset> ("BonusTime", null, false);
		bonusTime.BonusLabel = Label ("BonusSeconds", bonusTime.transform);
		Clip (bonusTime.gameObject, (1f, "HideMe"));
		game.BonusTimeDisplay = bonusTime;

		// Active at the start: its Start hides it.
		Octopus octopus = Add<Octopus> ("Octopus");
		// On lane 1, the water lane, with the same layer 8 and collider size as the vehicle
		// prefabs.
		octopus.transform.position = LanePlaces [1];
		octopus.gameObject.layer = 8;
		octopus.gameObject.AddComponent<Renderer> ().sortingLayerName = "Water4";
		octopus.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (100f, 40f);
		octopus.skeletonAnimation = octopus.gameObject.AddComponent<SkeletonAnimation> ();
		octopus.skeletonAnimation.AnimationName = "comeWithMe";
		octopus.skeletonAnimation.loop = true;
		octopus.MyAudioSource = octopus.gameObject.AddComponent<AudioSource> ();
		octopus.animator = octopus.gameObject.AddComponent<Animator> ();
		octopus.timeLabel = Label ("OctopusTime", octopus.transform);
		octopus.Slots = Slots (octopus.transform);
		octopus.laneNumber = 1;
		// Program's show prints the octopus by this kind, with no colour.
		octopus.VehicleKind = "Octopus";
		octopus.gameScript = game;
		game.Octopus = octopus;

		game.OctoMission = BuildMission (game);
		game.PausePopup = Make ("PausePopup", null, false);
		GOPopup results = Add<GOPopup> ("GOPopup", null, false);
		results.Score = Label ("ResultScore", results.transform);
		results.Level = Label ("ResultLevel", results.transform);
		results.OutOfMovesText = Make ("OutOfMoves", results.transform);
		results.NoSpaceText = Make ("NoMoreSpace", results.transform);
		game.goPopup = results.gameObject;
		// This copy has the replay and back buttons.
		game.ScorePopup = ScorePopup (true);
		game.LevelPopup = LevelPopup ();

		Countdown countdown = Add<Countdown> ("Countdown", null, false);
		countdown.Label = Label ("CountdownText", countdown.transform);
		countdown.gameScript = game;
		game.countDown = countdown;

		Woe woe = Add<Woe> ("Woe", null, false);
		woe.Wording = Label ("Wording", woe.transform);
		// Woe hides itself 1.5 seconds in.
		Clip (woe.gameObject, (1.5f, "HideMe"));
		game.WoePopup = woe;

		LevelClear levelClear = Add<LevelClear> ("LevelClear", null, false);
		levelClear.gameObject.AddComponent<AudioSource> ();
		levelClear.LevelNr = Label ("LevelClearNr", levelClear.transform);
		levelClear.GameScript = game;
		AfterEffect (levelClear.transform, 45);
		// At 0 the After Effects animation and the sound start, at 1 second LetLevelStart runs and
		// at 1.5 the popup hides.
		Clip (levelClear.gameObject, (0f, "StartAEAnim"), (0f, "PlaySound"), (1f, "LetLevelStart"), (1.5f, "HideMe"));
		game.LevelClearPopup = levelClear;

		LevelKing levelKing = Add<LevelKing> ("LevelKing", null, false);
		levelKing.LevelNr = Label ("LevelKingNr", levelKing.transform);
		AfterEffect (levelKing.transform, 81);
		game.LevelKingPopup = levelKing;
		NewHighscore newHighscore = Add<NewHighscore> ("NewHighscore", null, false);
		AfterEffect (newHighscore.transform, 60);
		game.NewHighscorePopup = newHighscore;
		game.TwoMovesLeftPopup = Highlight ("TwoMovesLeft");

		NewLevelMoves newLevelMoves = Add<NewLevelMoves> ("NewLevelMoves", null, false);
		newLevelMoves.NewMoves = Label ("NewMoves", newLevelMoves.transform);
		newLevelMoves.LeftOverMoves = Label ("LeftOverMoves", newLevelMoves.transform);
		newLevelMoves.Plus = Label ("Plus", newLevelMoves.transform);
		newLevelMoves.Sum = Label ("Sum", newLevelMoves.transform);
		newLevelMoves.gameScript = game;
		// At 0.5 seconds the new level is set in the game, at 1 the moves, at 1.5 it hides; the
		// puzzle test waits one second and then reads Moves as Sum.
		Clip (newLevelMoves.gameObject, (0.5f, "SetNewLevelInGame"), (1f, "SetMovesInGame"), (1.5f, "HideMe"));
		game.NewLevelMovesPopup = newLevelMoves;

		game.BonusTimeHighlight = Highlight ("BonusTimeHighlight");
		game.TimeAlmostUpHighlight = Highlight ("TimeAlmostUpHighlight");
		game.YouWin = Make ("YouWin", null, false);
		// Held by no field: the cheat command names CheatBtn as the sender, so its tk2dUIItem goes
		// to CheatBtnPressed.
		Make ("CheatBtn").AddComponent<tk2dUIItem> ();
	}

	static Mission BuildMission (PassengersGameScene game)
	{
		// Active at the start: its Start hides it.
		Mission mission = Add<Mission> ("OctoMission");
		Transform t = mission.transform;
		mission.gameObject.AddComponent<AudioSource> ();
		mission.GuySprite = Add<tk2dSprite> ("MissionGuy", t);
		mission.AmountSprite = Label ("MissionAmount", t);
		// The only label built with fixed text, x.
		mission.XSprite = Label ("MissionX", t, "x");
		mission.BlueMissionFont = new tk2dFontData ("BlueMissionFont");
		mission.GreenMissionFont = new tk2dFontData ("GreenMissionFont");
		mission.PinkMissionFont = new tk2dFontData ("PinkMissionFont");
		mission.PurpleMissionFont = new tk2dFontData ("PurpleMissionFont");
		mission.RedMissionFont = new tk2dFontData ("RedMissionFont");
		mission.YellowMissionFont = new tk2dFontData ("YellowMissionFont");
		mission.animator = mission.gameObject.AddComponent<Animator> ();
		mission.GameScript = game;
		mission.Task = Make ("Task", t);

		// The ring starts inactive under the mission; OctoPoints is active under it, so it shows
		// with the ring.
		OctoSuperRing ring = Add<OctoSuperRing> ("SuperRing", t, false);
		ring.SuperYay = Make ("SuperYay", ring.transform);
		AfterEffect (ring.transform, 45);
		OctoPoints points = Add<OctoPoints> ("OctoPoints", ring.transform);
		points.gameScript = game;
		// AddScore goes out half a second into the points clip.
		points.animator = Clip (points.gameObject, (0.5f, "AddScore"));
		mission.SuperRing = ring;

		OctoBonus bonus = Add<OctoBonus> ("OctoBonus", t, false);
		bonus.gameObject.AddComponent<AudioSource> ();
		bonus.GameScript = game;
		bonus.BonusMoves = Label ("OctoBonusMoves", bonus.transform);
		AfterEffect (bonus.transform, 45);
		// Starts its animation and sound at once and hides two seconds in.
		Clip (bonus.gameObject, (0f, "StartAEAnim"), (0f, "PlaySound"), (2f, "HideMe"));
		mission.OctoBonusBatch = bonus;
		return mission;
	}

	static GameObject BuildGuy (int color)
	{
		// Named like the prefab, e.g. GuyRed for colour 4.
		Guy guy = Add<Guy> ("Guy" + Colors [color]);
		guy.colorNumber = color;
		guy.skeletonAnimation = guy.gameObject.AddComponent<SkeletonAnimation> ();
		guy.skeletonAnimation.AnimationName = "idle03";
		guy.skeletonAnimation.loop = true;
		guy.shadow = guy.gameObject.AddComponent<Easy2DShadow> ();
		guy.renderer = guy.gameObject.AddComponent<Renderer> ();
		guy.renderer.sortingLayerName = "GuyQueue";
		// A 30 by 40 touch box, smaller than a vehicle's 100 by 40.
		guy.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (30f, 40f);
		guy.gameObject.AddComponent<AudioSource> ();
		return guy.gameObject;
	}

	/// <summary>Street vehicles stand on the back street, lane 2; the game moves lane 0's down.</summary>
	static GameObject BuildVehicle (string kind, int color)
	{
		// A kind counts as water only if WaterKinds lists it.
		bool water = WaterKinds.Contains (kind);
		Vehicle vehicle = Add<Vehicle> (kind + Colors [color]);
		vehicle.colorNumber = color;
		vehicle.VehicleKind = kind;
		// Water vehicles stand on lane 1; street ones all start on lane 2.
		vehicle.transform.position = LanePlaces [water ? 1 : 2];
		vehicle.gameObject.layer = 8;
		// Water vehicles draw on the Water sorting layer, street ones on Street2.
		vehicle.gameObject.AddComponent<Renderer> ().sortingLayerName = water ? "Water" : "Street2";
		vehicle.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (100f, 40f);
		vehicle.animator = vehicle.gameObject.AddComponent<Animator> ();
		vehicle.Slots = Slots (vehicle.transform);
		return vehicle.gameObject;
	}
}
