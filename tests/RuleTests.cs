/*
 * Calls game code directly in this process, with one shared Session supplied by the Device
 * fixture, so PlayerPrefs and GameManager statics carry over between tests and each test first
 * sets the values it checks. Some tests build inactive object trees with Part, so that components
 * can be called without Unity running their Update. Others load a scene and move time forward
 * through game.Do, then inspect objects or the shown text.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules the jobs rest on, called in this process as the scripts call them: one engine and one
/// device for the whole class, so each test sets what it relies on.
/// </summary>
public class RuleTests : IClassFixture<RuleTests.Device>
{
	/// <summary>
	/// xUnit creates this fixture once for the class and disposes it, together with its Session,
	/// after the last test.
	/// </summary>
	public sealed class Device : System.IDisposable
	{
		public readonly Session Game = new Session (inProcess: true);
		public void Dispose () { Game.Dispose (); }
	}

	readonly Session game;
	public RuleTests (Device device) { game = device.Game; }

	[Fact]
	public void HighscoreTable_KeepsTheFiveBestATieIsNoNewFirstAndKidsKeepOneBest ()
	{
		GameManager.SetGameMode ("puzzle");
		// The getter is called before the list is replaced, so the table checked afterwards is the
		// one set here rather than the stored one.
		GameManager.GetHighscorePuzzle (0);
		GameManager.HighScorePuzzleModeList = new List<int> { 90, 80, 70, 60, 50 };
		// 75 goes into third place and pushes 50 out, but it returns false because it is not a new
		// best.
		Assert.False (GameManager.UpdateHighscore (75));
		Assert.Equal (new [] { 90, 80, 75, 70, 60 }, Enumerable.Range (0, 5).Select (GameManager.GetHighscorePuzzle));
		// Every rank is written to PlayerPrefs; index 2 now holds 75.
		Assert.Equal (75, PlayerPrefs.GetInt ("highscorePuzzleRank2"));
		Assert.True (GameManager.UpdateHighscore (95));
		// A score equal to the best returns false.
		Assert.False (GameManager.UpdateHighscore (95));
		GameManager.SetGameMode ("kids");
		GameManager.UpdateHighscore (0);
		GameManager.HighScoreKidsMode = 100;
		// In kids mode a single best is kept: 150 replaces 100 but still returns false, and the
		// lower 120 that follows changes nothing.
		Assert.False (GameManager.UpdateHighscore (150));
		GameManager.UpdateHighscore (120);
		Assert.Equal (150, GameManager.HighScoreKidsMode);
	}

	[Fact]
	public void HighscoresAtEveryTenthLevelAndTheHighestLevel_OnlyABetterValueCounts ()
	{
		// The getter is called before the list is replaced, for the same reason as in the puzzle
		// table.
		GameManager.GetHighscoreAt10Level (10);
		GameManager.HighscoreAt10Level = new List<int> { 0, 0, 0, 0, 0 };
		// Only a strictly better value counts: 500 at level 30 is stored once, and repeating it
		// returns false.
		Assert.True (GameManager.UpdateHighscoreAt10Level (30, 500));
		Assert.False (GameManager.UpdateHighscoreAt10Level (30, 500));
		// Level 35 is not a tenth level, so nothing is stored for it, and level 60 returns false
		// as well.
		Assert.False (GameManager.UpdateHighscoreAt10Level (35, 900));
		Assert.False (GameManager.UpdateHighscoreAt10Level (60, 900));
		Assert.Equal ((500, 0), (GameManager.GetHighscoreAt10Level (30), GameManager.GetHighscoreAt10Level (35)));
		GameManager.GetHighestLevelReached ();
		GameManager.HighestLevelReached = 20;
		// Reaching the same level again is not an improvement; only 21 is stored.
		Assert.False (GameManager.UpdateHighestLevelReached (20));
		Assert.True (GameManager.UpdateHighestLevelReached (21));
		Assert.Equal (21, PlayerPrefs.GetInt ("highestLevelReached"));
	}

	[Fact]
	public void MusicAndSound_OnlyOneSwitchesThemOn ()
	{
		// The stored 2 still counts as off; only 1 turns music or sound on.
		GameManager.TurnMusic (2);
		GameManager.TurnSound (0);
		Assert.False (GameManager.MusicIsOn () || GameManager.SoundIsOn ());
		Assert.Equal (2, PlayerPrefs.GetInt ("music"));
		GameManager.TurnMusic (1);
		GameManager.TurnSound (1);
		Assert.True (GameManager.MusicIsOn () && GameManager.SoundIsOn ());
	}

	[Fact]
	public void Achievements_CountUntilTheServiceConfirmsThem ()
	{
		Social.localUser.Authenticate (signedIn => { });
		PlayerPrefs.SetInt ("pinkGuysSentOff", 98);
		PlayerPrefs.SetInt ("100_pink_guys", 0);
		// The count goes 98 to 99 and the achievement flag stays 0; two more calls of 3 reach 102
		// and set it to 1.
		GameManager.AddGuysSentOff (1, 2);
		Assert.Equal (0, PlayerPrefs.GetInt ("100_pink_guys"));
		GameManager.AddGuysSentOff (3, 2);
		GameManager.AddGuysSentOff (3, 2);
		Assert.Equal ((102, 1), (PlayerPrefs.GetInt ("pinkGuysSentOff"), PlayerPrefs.GetInt ("100_pink_guys")));
		PlayerPrefs.SetInt ("15_min", 0);
		// The 15_min achievement needs 900 or more: 899 leaves the flag at 0.
		GameManager.EvaluateAchievement ("15_min", 899);
		Assert.Equal (0, PlayerPrefs.GetInt ("15_min"));
		GameManager.EvaluateAchievement ("15_min", 900);
		Assert.Equal (1, PlayerPrefs.GetInt ("15_min"));
		PlayGamesPlatform.Instance.SignOut ();
		PlayerPrefs.SetInt ("catsSentOff", 49);
		PlayerPrefs.SetInt ("50_cats", 0);
		// After sign-out the cat count still reaches 51, but the achievement flag stays 0.
		GameManager.AddVehicleSentOff ("Cat");
		GameManager.AddVehicleSentOff ("Cat");
		Assert.Equal ((51, 0), (PlayerPrefs.GetInt ("catsSentOff"), PlayerPrefs.GetInt ("50_cats")));
	}

	[Fact]
	public void LevelSpecs_GiveMovesSeatsAndOctopusLevels ()
	{
		LevelSpecs specs = new GameObject ("Specs").AddComponent<LevelSpecs> ();
		GameManager.StartFromLevel = 20;
		// With StartFromLevel at 20, level 1 gives 6 moves, level 20 gives 8, level 21 gives 7,
		// and level 61 gives 10.
		Assert.Equal ((6, 8, 7), (specs.GetMovesForLevel (1), specs.GetMovesForLevel (20), specs.GetMovesForLevel (21)));
		Assert.Equal (10, specs.GetMovesForLevel (61));
		Assert.Equal (3, specs.GetVehicleCapacityForLevel (3, 2));
		Assert.InRange (specs.GetVehicleCapacityForLevel (61, 0), 1, 6);
		// Level 9 is an Octopus level and level 10 is not.
		Assert.True (specs.ItsTimeForOctopus (9) && !specs.ItsTimeForOctopus (10));
		Object.Destroy (specs.gameObject);
	}

	/// <summary>Parts of a scene that never runs: they hang below an inactive object.</summary>
	static T Part<T> (GameObject root, string prefab = null) where T : Component, new()
	{
		// Either builds a bare object named after T or instantiates a prefab from Resources;
		// parenting it under the inactive root keeps it inactive in the hierarchy. The prefab's
		// own component is used when it has one, and one is added otherwise.
		GameObject part = prefab == null ? new GameObject (typeof (T).Name) : (GameObject)Object.Instantiate (Resources.Load (prefab));
		part.transform.parent = root.transform;
		return part.GetComponent<T> () ?? part.AddComponent<T> ();
	}

	[Fact]
	public void Mission_PaysItsBonusMovesOnceOneOrTwoByLevel ()
	{
		var root = new GameObject ("Rules");
		root.SetActive (false);
		Mission mission = Part<Mission> (root);
		mission.gameObject.AddComponent<AudioSource> ();
		mission.GuySprite = Part<tk2dSprite> (root);
		mission.AmountSprite = Part<tk2dTextMesh> (root);
		mission.XSprite = Part<tk2dTextMesh> (root);
		mission.animator = Part<Animator> (root);
		mission.GameScript = Part<PassengersGameScene> (root);
		mission.Task = Part<Transform> (root).gameObject;
		mission.SuperRing = Part<OctoSuperRing> (root);
		mission.SetMission (10, 3, 2);
		// After SetMission (10, 3, 2), the calls pay 0, 0, 1 and then 0, so the bonus move is paid
		// only once.
		Assert.Equal ((0, 0), (mission.Collect (2, 1), mission.Collect (2, 2)));
		Assert.Equal ((1, 0), (mission.Collect (2, 2), mission.Collect (1, 2)));
		mission.SetMission (33, 1, 0);
		// After SetMission (33, 1, 0), one Collect pays 2 bonus moves.
		Assert.Equal (2, mission.Collect (1, 0));
		Object.Destroy (root);
	}

	[Fact]
	public void Vehicle_OffersItsSeatsAndKidsCapacityTakesOneGroupOfAnySize ()
	{
		var root = new GameObject ("Rules");
		root.SetActive (false);
		PassengersGameScene scene = Part<PassengersGameScene> (root);
		Vehicle three = Part<Vehicle> (root, "CatRed"), kids = Part<Vehicle> (root, "FishBlue");
		// Capacity 0 is the kids capacity.
		foreach (var (vehicle, capacity) in new [] { (three, 3), (kids, 0) }) {
			vehicle.SetGameScript (scene);
			vehicle.SetMaxPassengersCount (capacity);
			vehicle.InitializationDone ();
		}
		Assert.Equal (3, three.Slots.Count (slot => slot.gameObject.activeSelf));
		// A capacity of 3 accepts only a group of exactly 3: groups of 1, 4 and 0 are all refused.
		Assert.True (!three.IsAvailableFor (1) && three.IsPotentiallyAvailableFor (3));
		Assert.False (three.IsPotentiallyAvailableFor (4) || three.IsPotentiallyAvailableFor (0));
		three.AddPassenger (Part<Guy> (root, "GuyRed"));
		three.AddPassenger (Part<Guy> (root, "GuyRed"));
		// Once two seats are taken, one seat is free, and a group of 2 no longer fits.
		Assert.True (three.FreeSeats () == 1 && !three.IsFull () && !three.IsPotentiallyAvailableFor (2));
		three.AddPassenger (Part<Guy> (root, "GuyRed"));
		Assert.True (three.IsFull () && three.FreeSeats () == 0 && three.GuysSeated.Count == 3);
		// The kids vehicle shows every slot, and one group of any size, even a single guy, fills
		// it.
		Assert.True (kids.Slots.All (slot => slot.gameObject.activeSelf) && kids.IsPotentiallyAvailableFor (6));
		kids.AddPassenger (Part<Guy> (root, "GuyBlue"));
		Assert.True (kids.IsFull () && !kids.IsPotentiallyAvailableFor (1));
		Object.Destroy (root);
	}

	[Fact]
	public void Decorations_MoveOnTheirOwn ()
	{
		SceneManager.LoadScene ("HomeScene");
		game.Do ("wait 0.1");
		Transform cloud = GameObject.Find ("Cloud").transform, boat = GameObject.Find ("Boat").transform;
		Vector3 cloudAt = cloud.position, boatAt = boat.position;
		game.Do ("wait 1");
		// Within one unit: the cloud moves 20 along x in one second, and the boat covers a
		// distance of 30.
		Assert.Equal (20f, cloud.position.x - cloudAt.x, 1);
		Assert.Equal (30f, Vector3.Distance (boat.position, boatAt), 1);
	}

	/// <summary>Unity may run the countdown's Update, and so its Go, before the game scene's Update in the same frame.</summary>
	[Fact]
	public void TimeClock_HoldsItsFirstSecondWhenGoComesBeforeTheGameSceneUpdates ()
	{
		PlayerPrefs.SetInt ("watchedTimeTutorial", 1);
		SceneManager.LoadScene ("HomeScene");
		game.Do ("wait 0.04\nclick HomeScene PlayTimeMode\nwait 9");
		PassengersGameScene scene = GameObject.Find ("GameScene").GetComponent<PassengersGameScene> ();
		// These calls force the order in which Go runs before the game scene's Update in the same
		// frame.
		scene.Countdown321GoFinished ();
		scene.gameObject.SendMessage ("Update");
		// 1.5 s after Go the clock must read 59, showing that the first second was counted.
		Assert.Equal ("59", new Screen (game.Do ("wait 1.5\nshow")).Label ("Time"));
	}

	/// <summary>
	/// Level 59 asks 18 seats of 13 moves, which the test's player clears only now and then: it
	/// tries seeds until it does.
	/// </summary>
	[Fact]
	public void Level59_OnceClearedOpensLevel60WhereGuysCanBeDropped ()
	{
		GameManager.SetGameMode ("puzzle");
		GameManager.EnteredFirstTime ();
		GameManager.GetHighestLevelReached ();
		Screen screen = null;
		// Each seed is a new try, and the loop stops once the shown level is 60.
		for (int seed = 1; seed < 100 && screen?.Label ("Level") != "60"; seed++) {
			GameManager.HighestLevelReached = 59;
			SceneManager.LoadScene ("HomeScene");
			game.Do ("wait 0.04\nseed " + seed + "\nwait 1\nclick HomeScene PlayPuzzleMode");
			// Overwriting the offered level number makes the next click start from level 59.
			GameObject.Find ("LevelNr").GetComponent<tk2dTextMesh> ().text = "59";
			game.Do ("click HomeScene PlayPuzzleModeFromLevelX\nwait 7");
			screen = game.PlayLevel ();
		}
		Assert.Equal ("60", screen.Label ("Level"));
		Assert.Contains ("LevelClearNr=60", game.Log.ToString ());
		screen = new Screen (game.Do ("wait 2\nshow"));
		Screen after = new Screen (game.Do ("drag " + Session.NextMove (screen) + "\nwait 1\nshow"));
		// On level 60 a drag must be accepted and cost exactly one move.
		Assert.Equal (int.Parse (screen.Label ("Moves")) - 1, int.Parse (after.Label ("Moves")));
		Assert.DoesNotContain ("Exception", game.Log.ToString ());
	}
}
