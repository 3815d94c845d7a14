/*
 * Keeps game-wide state in static fields: the current mode, tutorial-seen flags, music and sound
 * settings, per-mode high scores, the highest level reached and achievement progress. Stored
 * values are read lazily from PlayerPrefs on first use, and a matching got... flag marks the
 * static copy as current from then on. Each setter of a persisted value writes both PlayerPrefs
 * and that copy. Score updates branch on the mode string to the matching list or value, report to
 * the Social leaderboard and send Unity Analytics events on records. Achievement counters live
 * only in PlayerPrefs, each paired with a flag key that ReportAchievement sets to 1 once the
 * platform confirms, and that flag stops further counting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

/// <summary>
/// All members are static, so this state is shared across scenes and instances of the component for
/// the life of the process.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Compared against "puzzle", "time" and "kids" throughout; EnteredFirstTime treats any other
	/// value as kids, while the score methods store nothing for it.
	/// </summary>
	public static string GameMode = "puzzle";

	/// <summary>
	/// Top five scores for a mode, kept sorted highest first by UpdateHighscore, so the index is
	/// the rank and 0 is the best; the contents are current only after the matching got flag is
	/// set.
	/// </summary>
	public static List<int> HighScorePuzzleModeList = new List<int>() {0, 0, 0, 0, 0};
	public static List<int> HighScoreTimeModeList = new List<int>() {0, 0, 0, 0, 0};
	public static int HighestLevelReached = 0;
	public static int HighScoreKidsMode = 0;
	/// <summary>
	/// Each got... flag records that its static copy has been loaded from, or initialised in,
	/// PlayerPrefs, so later reads skip storage; the flags reset only when the process restarts.
	/// </summary>
	private static bool gotHighestLevelProperty = false;
	private static bool gotHighScorePuzzleProperty = false;
	private static bool gotHighScoreTimeProperty = false;
	private static bool gotHighScoreKidsProperty = false;

	/// <summary>
	/// Best score at levels 10, 20, 30, 40 and 50, one slot each, where slot = level / 10 − 1.
	/// </summary>
	public static List<int> HighscoreAt10Level = new List<int>() {0, 0, 0, 0, 0};
	private static bool gotHighscoreAt10LevelProperty = false;

	private static bool gotMusicProperty = false;
	private static bool gotSoundProperty = false;
	public static string nextSceneToLoad;
	public static bool FadingOut = false;

	public static bool firstTime = true;
	public static int StartFromLevel = 1;

	/// <summary>
	/// Set by the first EnteredFirstTime check for each mode in this process, so only that first
	/// call can return true.
	/// </summary>
	private static bool watchedPuzzleTutorial = false;
	private static bool watchedTimeTutorial = false;
	private static bool watchedKidsTutorial = false;

	/// <summary>
	/// Cached settings, read through MusicIsOn and SoundIsOn, which load them from PlayerPrefs on
	/// first use.
	/// </summary>
	public static bool musicIsOn;
	public static bool soundIsOn;

	// leaderboard ids
	public static string LeaderboardPuzzleID = "LEADERBOARD_PUZZLE_ID";
	/// <summary>
	/// Leaderboard ids that SendScoreToLeaderboard passes to Social.ReportScore, one per mode.
	/// </summary>
	public static string LeaderboardTimeID = "LEADERBOARD_TIME_ID";
	public static string LeaderboardKidsID = "LEADERBOARD_KIDS_ID";

	// achievement ids
	public static string Ach100BlueGuysID = "ACHIEVEMENT_100_BLUE_GUYS_ID";
	/// <summary>
	/// Platform achievement ids that ReportAchievement maps the internal PlayerPrefs keys onto
	/// before calling Social.ReportProgress.
	/// </summary>
	public static string Ach100YellowGuysID = "ACHIEVEMENT_100_YELLOW_GUYS_ID";
	public static string Ach100RedGuysID = "ACHIEVEMENT_100_RED_GUYS_ID";
	public static string Ach100GreenGuysID = "ACHIEVEMENT_100_GREEN_GUYS_ID";
	public static string Ach100PurpleGuysID = "ACHIEVEMENT_100_PURPLE_GUYS_ID";
	public static string Ach100PinkGuysID = "ACHIEVEMENT_100_PINK_GUYS_ID";
	public static string Ach100VehiclesID = "ACHIEVEMENT_100_VEHICLES_ID";
	public static string Ach50TeapotsID = "ACHIEVEMENT_50_TEAPOTS_ID";
	public static string Ach50RollerskatesID = "ACHIEVEMENT_50_ROLLERSKATES_ID";
	public static string Ach50PencilsID = "ACHIEVEMENT_50_PENCILS_ID";
	public static string Ach50NoodlesID = "ACHIEVEMENT_50_NOODLES_ID";
	public static string Ach50FormulasID = "ACHIEVEMENT_50_FORMULAS_ID";
	public static string Ach50MilksID = "ACHIEVEMENT_50_MILKS_ID";
	public static string Ach50SeahorsesID = "ACHIEVEMENT_50_SEAHORSES_ID";
	public static string Ach50CatsID = "ACHIEVEMENT_50_CATS_ID";
	public static string Ach50FishID = "ACHIEVEMENT_50_FISH_ID";
	public static string Ach50OctosID = "ACHIEVEMENT_50_OCTOS_ID";
	public static string Ach15MinutesID = "ACHIEVEMENT_15_MINUTES_ID";
	public static string Ach50SuperCombosID = "ACHIEVEMENT_50_SUPER_COMBOS_ID";
	public static string Ach5SuperCombosRowID = "ACHIEVEMENT_5_SUPER_COMBOS_ROW_ID";

	// -------------------------------------------------------------------------------------------------

	public static string GetGameMode ()
	{
		return GameMode;
	}
	/// <summary>
	/// Not persisted, so the mode starts again at "puzzle" in a new process.
	/// </summary>
	public static void SetGameMode (string mode)
	{
		GameMode = mode;
	}

	/// <summary>
	/// Returns true at most once per mode across all launches, because the seen key is written on
	/// that first call; any mode other than puzzle or time uses the kids branch.
	/// </summary>
	public static bool EnteredFirstTime ()
	{
		if (GameMode == "puzzle")
		{
			return EnteredPuzzleFirstTime ();
		}
		else if (GameMode == "time")
		{
			return EnteredTimeFirstTime ();
		}
		else // kids
		{
			return EnteredKidsFirstTime ();
		}
	}

	// ###########################################

	private static bool EnteredPuzzleFirstTime ()
	{
		if (watchedPuzzleTutorial)
		{
			return false;
		}
		else
		{
			// Set before the PlayerPrefs check, so every later call in this run returns false
			// without reading storage, whatever the key says.
			watchedPuzzleTutorial = true;

			// The key's presence, not its value, marks the tutorial as seen; true comes back only
			// when the key is absent, and writing it makes later launches return false.
			if (PlayerPrefs.HasKey ("watchedPuzzleTutorial"))
			{
				return false;
			}
			else
			{
				PlayerPrefs.SetInt ("watchedPuzzleTutorial", 1);
				return true;
			}
		}
	}

	/// <summary>
	/// Same pattern as the puzzle check, with its own static flag and key.
	/// </summary>
	private static bool EnteredTimeFirstTime ()
	{
		if (watchedTimeTutorial)
		{
			return false;
		}
		else
		{
			watchedTimeTutorial = true;

			if (PlayerPrefs.HasKey ("watchedTimeTutorial"))
			{
				return false;
			}
			else
			{
				PlayerPrefs.SetInt ("watchedTimeTutorial", 1);
				return true;
			}
		}
	}

	/// <summary>
	/// Same pattern as the puzzle check, with its own static flag and key.
	/// </summary>
	private static bool EnteredKidsFirstTime ()
	{
		if (watchedKidsTutorial)
		{
			return false;
		}
		else
		{
			watchedKidsTutorial = true;

			if (PlayerPrefs.HasKey ("watchedKidsTutorial"))
			{
				return false;
			}
			else
			{
				PlayerPrefs.SetInt ("watchedKidsTutorial", 1);
				return true;
			}
		}
	}

	// ###########################################

	public static bool MusicIsOn ()
	{
		// Loads once per run: a missing key counts as on and is written as 1, and any stored value
		// other than 1 reads as off.
		if (gotMusicProperty)
		{
			return musicIsOn;
		}
		else
		{
			if (PlayerPrefs.HasKey ("music"))
			{
				if (PlayerPrefs.GetInt ("music") == 1)
				{
					musicIsOn = true;
				}
				else
				{
					musicIsOn = false;
				}
			}
			else
			{
				PlayerPrefs.SetInt ("music", 1);
				musicIsOn = true;
			}

			gotMusicProperty = true;
			return musicIsOn;
		}
	}

	/// <summary>
	/// Stores the raw argument; only 1 means on, so 0 or 2 both turn music off and still read back
	/// as off after a restart.
	/// </summary>
	public static void TurnMusic (int onOrOff)
	{
		PlayerPrefs.SetInt ("music", onOrOff);

		if (onOrOff == 1)
		{
			musicIsOn = true;
		}
		else
		{
			musicIsOn = false;
		}

		// Marks the setting as loaded so that a later MusicIsOn call keeps this value instead of
		// reloading it.
		gotMusicProperty = true;
	}

	/// <summary>
	/// Same load-once rule as MusicIsOn, applied to the sound key.
	/// </summary>
	public static bool SoundIsOn ()
	{
		if (gotSoundProperty)
		{
			return soundIsOn;
		}
		else
		{
			if (PlayerPrefs.HasKey ("sound"))
			{
				if (PlayerPrefs.GetInt ("sound") == 1)
				{
					soundIsOn = true;
				}
				else
				{
					soundIsOn = false;
				}
			}
			else
			{
				PlayerPrefs.SetInt ("sound", 1);
				soundIsOn = true;
			}

			gotSoundProperty = true;
			return soundIsOn;
		}
	}

	/// <summary>
	/// Mirrors TurnMusic for the sound setting.
	/// </summary>
	public static void TurnSound (int onOrOff)
	{
		PlayerPrefs.SetInt ("sound", onOrOff);

		if (onOrOff == 1)
		{
			soundIsOn = true;
		}
		else
		{
			soundIsOn = false;
		}

		gotSoundProperty = true;
	}

	// ###########################################

	// Puzzle Mode

	public static int GetHighscoreAt10Level (int level)
	{
		// Only multiples of ten have a stored score; any other level returns 0 without loading
		// anything.
		if (level % 10 == 0)
		{
			if (! gotHighscoreAt10LevelProperty)
			{
				SetHighscoreAt10LevelProp ();
			}

			// Example: level 30 gives 30 / 10 − 1 = slot 2.
			int index = (level / 10) - 1;
			return HighscoreAt10Level [index];
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns true only when the score strictly beats the stored one, so an equal score is not a
	/// new highscore. Levels that are not multiples of ten, and level 60, always return false.
	/// </summary>
	public static bool UpdateHighscoreAt10Level (int level, int score)
	{
		if (level % 10 == 0 && level <= 50)
		{
			if (! gotHighscoreAt10LevelProperty)
			{
				SetHighscoreAt10LevelProp ();
			}
			
			// Example: level 40 gives slot 3, which is written under "highscoreAtLevel40".
			int index = (level / 10) - 1;
			if (score > HighscoreAt10Level [index])
			{
				// Each slot has its own fixed PlayerPrefs key, written before the cached list is
				// updated.
				switch (index)
				{
				case 0:
					PlayerPrefs.SetInt ("highscoreAtLevel10", score);
					break;
				case 1:
					PlayerPrefs.SetInt ("highscoreAtLevel20", score);
					break;
				case 2:
					PlayerPrefs.SetInt ("highscoreAtLevel30", score);
					break;
				case 3:
					PlayerPrefs.SetInt ("highscoreAtLevel40", score);
					break;
				case 4:
					PlayerPrefs.SetInt ("highscoreAtLevel50", score);
					break;
				}
				
				HighscoreAt10Level [index] = score;
				return true;
			}
		}

		return false; // no new highscore
	}

	private static void SetHighscoreAt10LevelProp ()
	{
		// Only the level-10 key is checked; if it exists, the other four are read with GetInt,
		// which yields 0 for any that are missing.
		if (PlayerPrefs.HasKey ("highscoreAtLevel10"))
		{
			HighscoreAt10Level [0] = PlayerPrefs.GetInt ("highscoreAtLevel10");
			HighscoreAt10Level [1] = PlayerPrefs.GetInt ("highscoreAtLevel20");
			HighscoreAt10Level [2] = PlayerPrefs.GetInt ("highscoreAtLevel30");
			HighscoreAt10Level [3] = PlayerPrefs.GetInt ("highscoreAtLevel40");
			HighscoreAt10Level [4] = PlayerPrefs.GetInt ("highscoreAtLevel50");
		}
		else
		{
			PlayerPrefs.SetInt ("highscoreAtLevel10", 0);
			PlayerPrefs.SetInt ("highscoreAtLevel20", 0);
			PlayerPrefs.SetInt ("highscoreAtLevel30", 0);
			PlayerPrefs.SetInt ("highscoreAtLevel40", 0);
			PlayerPrefs.SetInt ("highscoreAtLevel50", 0);
			// A new list object is assigned here, so a reference to HighscoreAt10Level taken
			// before this first load no longer follows it.
			HighscoreAt10Level = new List<int> () {0, 0, 0, 0, 0};
		}
		
		gotHighscoreAt10LevelProperty = true;
	}

	public static int GetHighestLevelReached ()
	{
		// Loads the stored level on first use, so the returned value reflects earlier launches.
		if (! gotHighestLevelProperty)
		{
			SetHighestLevelProp ();
		}

		return HighestLevelReached;
	}

	public static bool UpdateHighestLevelReached (int level)
	{
		if (! gotHighestLevelProperty)
		{
			SetHighestLevelProp ();
		}

		// Records the level only when it strictly exceeds the best: with a best of 12, level 13 is
		// stored and sends a LevelKing event, while level 12 returns false.
		if (level > HighestLevelReached)
		{
			PlayerPrefs.SetInt ("highestLevelReached", level);
			HighestLevelReached = level;
			SendAnalyticsCustomEventLevelKing (level);

			return true; // new record
		}

		return false; // no new record
	}

	private static void SetHighestLevelProp ()
	{
		if (PlayerPrefs.HasKey ("highestLevelReached"))
		{
			HighestLevelReached = PlayerPrefs.GetInt ("highestLevelReached");
		}
		else
		{
			// On a first run the best is stored as 0, so level 1 already counts as a new record.
			PlayerPrefs.SetInt ("highestLevelReached", 0);
			HighestLevelReached = 0;
		}

		gotHighestLevelProperty = true;
	}

	public static int GetHighscorePuzzle (int rank)
	{
		if (! gotHighScorePuzzleProperty)
		{
			SetHighScorePuzzleProp ();
		}

		// rank is a list index from 0 to 4, and 0 is the best because the list is stored sorted
		// highest first.
		return HighScorePuzzleModeList [rank];
	}

	// ###########################################

	// Time Mode

	public static int GetHighscoreTime (int rank)
	{
		if (! gotHighScoreTimeProperty)
		{
			SetHighScoreTimeProp ();
		}

		// Same rank indexing as the puzzle list.
		return HighScoreTimeModeList [rank];
	}

	// ###########################################

	public static bool UpdateHighscore (int newScore)
	{
		// The score goes to the current mode's leaderboard on every call, record or not, before
		// any local bookkeeping.
		SendScoreToLeaderboard (newScore);

		if (GameMode == "puzzle")
		{
			if (! gotHighScorePuzzleProperty)
			{
				SetHighScorePuzzleProp ();
			}

			// Adding, sorting in descending order and then dropping the last element keeps exactly
			// five entries and discards the lowest: {90,80,70,60,50} plus 85 sorts to
			// {90,85,80,70,60,50}, and 50 is removed.
			HighScorePuzzleModeList.Add (newScore);
			HighScorePuzzleModeList.Sort
			(delegate (int a, int b)
				{
					// Negating CompareTo sorts highest first.
					return -1 * a.CompareTo (b);
				}
			);
			HighScorePuzzleModeList.RemoveAt (HighScorePuzzleModeList.Count - 1);

			// Every rank is rewritten, because an insertion shifts each lower rank down one key.
			for (int i = 0; i < HighScorePuzzleModeList.Count; i++)
			{
				PlayerPrefs.SetInt ("highscorePuzzleRank" + i.ToString (), HighScorePuzzleModeList [i]);
			}
			
			// A new first place needs the score on top and not tied with the old best: 95 over a
			// best of 90 returns true, while 90 gives {90,90,...} and returns false.
			if (HighScorePuzzleModeList [0] == newScore && HighScorePuzzleModeList [1] != newScore)
			{
				SendAnalyticsCustomEventHighScorePuzzleMode (newScore);
				return true; // new 1st
			}
		}
		else if (GameMode == "time")
		{
			if (! gotHighScoreTimeProperty)
			{
				SetHighScoreTimeProp ();
			}

			HighScoreTimeModeList.Add (newScore);
			HighScoreTimeModeList.Sort
			(delegate (int a, int b)
				{
					return -1 * a.CompareTo (b);
				}
			);
			HighScoreTimeModeList.RemoveAt (HighScoreTimeModeList.Count - 1);
			
			for (int i = 0; i < HighScoreTimeModeList.Count; i++)
			{
				PlayerPrefs.SetInt ("highscoreTimeRank" + i.ToString (), HighScoreTimeModeList [i]);
			}
			
			// Same new-first-place rule as in puzzle mode.
			if (HighScoreTimeModeList [0] == newScore && HighScoreTimeModeList [1] != newScore)
			{
				SendAnalyticsCustomEventHighScoreTimeMode (newScore);
				return true; // new 1st
			}
		}
		else if (GameMode == "kids")
		{
			if (! gotHighScoreKidsProperty)
			{
				SetHighScoreKidsProp ();
			}

			// Kids mode keeps a single best: a strictly higher score is stored and sent to
			// analytics, but the method still returns false for this mode.
			if (newScore > HighScoreKidsMode)
			{
				PlayerPrefs.SetInt ("highscoreKidsMode", newScore);
				HighScoreKidsMode = newScore;
				SendAnalyticsCustomEventHighScoreKidsMode (newScore);
			}
		}

		// Reached when there is no new first place, for kids mode, and for any unknown mode, which
		// stores nothing.
		return false;
	}

	private static void SetHighScoreKidsProp ()
	{
		if (PlayerPrefs.HasKey ("highscoreKidsMode"))
		{
			HighScoreKidsMode = PlayerPrefs.GetInt ("highscoreKidsMode");
		}
		else
		{
			// A missing key is created as 0, so any positive first score becomes the kids best.
			PlayerPrefs.SetInt ("highscoreKidsMode", 0);
			HighScoreKidsMode = 0;
		}

		gotHighScoreKidsProperty = true;
	}

	private static void SendScoreToLeaderboard (int score)
	{
		if (GameMode == "puzzle")
		{
			// Asynchronous; the callback only logs the outcome, and a failed report is not
			// retried.
			Social.ReportScore (score, LeaderboardPuzzleID, success =>
			                    {
				if (success) Debug.Log ("Reported score successfully");
				else Debug.Log ("Failed to report score");
				                        });
		}
		else if (GameMode == "time")
		{
			Social.ReportScore (score, LeaderboardTimeID, success =>
			                    {
				if (success) Debug.Log ("Reported score successfully");
				else Debug.Log ("Failed to report score");
				                        });
		}
		else if (GameMode == "kids")
		{
			Social.ReportScore (score, LeaderboardKidsID, success =>
			                    {
				if (success) Debug.Log ("Reported score successfully");
				else Debug.Log ("Failed to report score");
				                        });
		}
	}

	private static void SetHighScorePuzzleProp ()
	{
		// Walks the five existing slots, reading each rank's key or creating it as 0, so the list
		// length decides how many ranks exist.
		for (int i = 0; i < HighScorePuzzleModeList.Count; i++)
		{
			if (PlayerPrefs.HasKey ("highscorePuzzleRank" + i.ToString ()))
			{
				HighScorePuzzleModeList [i] = PlayerPrefs.GetInt ("highscorePuzzleRank" + i.ToString ());
			}
			else
			{
				PlayerPrefs.SetInt ("highscorePuzzleRank" + i.ToString (), 0);
				HighScorePuzzleModeList [i] = 0;
			}
		}
		
		gotHighScorePuzzleProperty = true;
	}

	private static void SetHighScoreTimeProp ()
	{
		// Same per-rank load as the puzzle list, under the time key prefix.
		for (int i = 0; i < HighScoreTimeModeList.Count; i++)
		{
			if (PlayerPrefs.HasKey ("highscoreTimeRank" + i.ToString ()))
			{
				HighScoreTimeModeList [i] = PlayerPrefs.GetInt ("highscoreTimeRank" + i.ToString ());
			}
			else
			{
				PlayerPrefs.SetInt ("highscoreTimeRank" + i.ToString (), 0);
				HighScoreTimeModeList [i] = 0;
			}
		}
		
		gotHighScoreTimeProperty = true;
	}

	// #################### ACHIEVEMENTS ######################

	public static void AddGuysSentOff (int amount, int colNr)
	{
		string keyGuys = "";
		string keyAch = "";
		string colorName = "";

		int numGuysToGoal = 100;

		// Colour numbers 0–5 each pick a counter and a flag key; any other value is counted as
		// blue.
		switch (colNr)
		{
		case 0:
			keyGuys = "blueGuysSentOff";
			keyAch = "100_blue_guys";
			colorName = "BLUE";
			break;
		case 1:
			keyGuys = "greenGuysSentOff";
			keyAch = "100_green_guys";
			colorName = "GREEN";
			break;
		case 2:
			keyGuys = "pinkGuysSentOff";
			keyAch = "100_pink_guys";
			colorName = "PINK";
			break;
		case 3:
			keyGuys = "purpleGuysSentOff";
			keyAch = "100_purple_guys";
			colorName = "PURPLE";
			break;
		case 4:
			keyGuys = "redGuysSentOff";
			keyAch = "100_red_guys";
			colorName = "RED";
			break;
		case 5:
			keyGuys = "yellowGuysSentOff";
			keyAch = "100_yellow_guys";
			colorName = "YELLOW";
			break;
		default:
			keyGuys = "blueGuysSentOff";
			keyAch = "100_blue_guys";
			colorName = "BLUE";
			break;
		}

		if (! PlayerPrefs.HasKey (keyGuys))
		{
			// On first use both the counter and its achievement flag start at 0.
			PlayerPrefs.SetInt (keyGuys, 0);
			PlayerPrefs.SetInt (keyAch, 0);
		}

		int sentOff = PlayerPrefs.GetInt (keyGuys);

		if (PlayerPrefs.GetInt (keyAch) == 0) // achievement not yet reached; count
		{
			// The flag turns 1 only in ReportAchievement's success callback, so until the platform
			// confirms, each call keeps counting and reports again once the total is 100 or more;
			// for example, 98 stored plus an amount of 3 gives 101 and reports.
			sentOff = sentOff + amount;
			PlayerPrefs.SetInt (keyGuys, sentOff);

			if (sentOff >= numGuysToGoal)
			{
				ReportAchievement (keyAch, 100, true);
			}
		}
	}

	public static void AddSuperCombo ()
	{
		// Same counter-and-flag scheme as AddGuysSentOff, counting one per call toward 50.
		string keyCount = "SC_Collected";
		string keyAch = "50_super_combo";
	
		int numGoal = 50;
	
		if (! PlayerPrefs.HasKey (keyCount))
		{
			PlayerPrefs.SetInt (keyCount, 0);
			PlayerPrefs.SetInt (keyAch, 0);
		}
	
		int superCombos = PlayerPrefs.GetInt (keyCount);
	
		if (PlayerPrefs.GetInt (keyAch) == 0) // achievement not yet reached; count
		{
			superCombos++;
			PlayerPrefs.SetInt (keyCount, superCombos);
	
			if (superCombos >= numGoal)
			{
				ReportAchievement (keyAch, 100, true);
			}
		}
	}

	public static void AddOctosAccomplished ()
	{
		// Counts one per call toward 50 under the same counter-and-flag scheme.
		string keyCount = "OctosAccomplished";
		string keyAch = "50_octo";
		
		int numGoal = 50;
		
		if (! PlayerPrefs.HasKey (keyCount))
		{
			PlayerPrefs.SetInt (keyCount, 0);
			PlayerPrefs.SetInt (keyAch, 0);
		}
		
		int octosAcc = PlayerPrefs.GetInt (keyCount);
		
		if (PlayerPrefs.GetInt (keyAch) == 0) // achievement not yet reached; count
		{
			octosAcc++;
			PlayerPrefs.SetInt (keyCount, octosAcc);
			
			if (octosAcc >= numGoal)
			{
				ReportAchievement (keyAch, 100, true);
			}
		}
}

	public static void AddVehicleSentOff (string vehicleKind)
	{
		string keySentOff = "";
		string keyAch = "";

		int numGoal = 50;

		// Only these nine kinds count; any other string returns before either counter changes.
		switch (vehicleKind)
		{
		case "Cat":
			keySentOff = "catsSentOff";
			keyAch = "50_cats";
			break;
		case "Rollerskate":
			keySentOff = "rollerskatesSentOff";
			keyAch = "50_rollerskate";
			break;
		case "Pencil":
			keySentOff = "pencilsSentOff";
			keyAch = "50_pencil";
			break;
		case "Carton":
			keySentOff = "cartonsSentOff";
			keyAch = "50_milk";
			break;
		case "Formula":
			keySentOff = "formulasSentOff";
			keyAch = "50_formula_one";
			break;
		case "Fish":
			keySentOff = "fishesSentOff";
			keyAch = "50_fish";
			break;
		case "Rahmen":
			keySentOff = "rahmensSentOff";
			keyAch = "50_noodlebowl";
			break;
		case "Seehorse":
			keySentOff = "seahorsesSentOff";
			keyAch = "50_seahorse";
			break;
		case "Teapot":
			keySentOff = "teapotsSentOff";
			keyAch = "50_teapot";
			break;
		default:
			return;
		}
		
		// VEHICLE HANDLING

		if (! PlayerPrefs.HasKey (keySentOff))
		{
			PlayerPrefs.SetInt (keySentOff, 0);
			PlayerPrefs.SetInt (keyAch, 0);
		}

		// Each kind counts toward its own goal of 50 until its flag is set.
		int sentOff = PlayerPrefs.GetInt (keySentOff);

		if (PlayerPrefs.GetInt (keyAch) == 0) // achievement not yet reached; count
		{
			sentOff++;
			PlayerPrefs.SetInt (keySentOff, sentOff);

			if (sentOff >= numGoal)
			{
				ReportAchievement (keyAch, 100, true);
			}
		}
		else
		{
			// Once this kind's achievement is recorded, the call stops only if the 100-vehicle
			// achievement is recorded too; otherwise it goes on to count toward the total.
			if (PlayerPrefs.HasKey ("vehiclesSentOff"))
			{
				if (PlayerPrefs.GetInt ("100_vehicles") == 1) // achievement already fired, return
				{
					return;
				}
			}
		}

		// HANDLING TOTAL VEHICLES ACHIEVEMENT: 100 VEHICLES

		if (! PlayerPrefs.HasKey ("vehiclesSentOff"))
		{
			// The total counter and its flag are created with the first vehicle ever sent off.
			PlayerPrefs.SetInt ("vehiclesSentOff", 0);
			PlayerPrefs.SetInt ("100_vehicles", 0);
		}
		
		int numVehiclesSentOff = PlayerPrefs.GetInt ("vehiclesSentOff");
		
		if (PlayerPrefs.GetInt ("100_vehicles") == 0) // achievement not yet reached; count
		{
			// Every recognised vehicle adds one to the total whatever its kind, so 50 cats and 50
			// fish together reach 100.
			numVehiclesSentOff = numVehiclesSentOff + 1;
			PlayerPrefs.SetInt ("vehiclesSentOff", numVehiclesSentOff);

			if (numVehiclesSentOff >= 100)
			{
				ReportAchievement ("100_vehicles", 100, true);
			}
		}
	}

	public static void EvaluateAchievement (string achID, int amount)
	{
		// GetInt returns 0 for a missing key, so an achievement never reported passes this check.
		if (PlayerPrefs.GetInt (achID) == 1)
		{
			Debug.Log ("Already reported: " + achID);
			return;
		}
		
		bool unlocked = false;
		
		// Only "15_min" has a rule; any other id leaves unlocked false and reports nothing.
		switch (achID)
		{
		case "15_min":
			// amount is compared as seconds: 900 or more unlocks, so 899 does not; a message is
			// logged either way.
			int seconds = 15 * 60;
			if (amount >= seconds)
			{
				Debug.Log ("Yeah, so lange durchgehalten: " + amount);
				unlocked = true;
			}
			else
			{
				Debug.Log ("Nicht lange genug durchgehalten: " + amount);
			}
			break;
			
		default:
			break;
}
		
		if (unlocked)
		{
			ReportAchievement (achID, 100, true);
		}
	}

	public static void Report5SuperCombosInARow ()
	{
		// No threshold is checked here, so the caller decides when five came in a row; this only
		// skips an id the platform has already confirmed.
		if (PlayerPrefs.GetInt ("5_super_combo_row") == 1)
		{
			Debug.Log ("Already reported: 5_super_combo_row");
			return;
		}
		
		ReportAchievement ("5_super_combo_row", 100, true);
	}

	private static void ReportAchievement (string achID, float value, bool showBanner)
	{
		// The analytics event goes out before the id lookup, so it is sent on every call,
		// including repeat reports and ids with no mapping.
		SendAnalyticsCustomEventEarnedAchievement (achID);

		string newAchID = string.Empty;

		// Maps the internal PlayerPrefs key onto the platform achievement id; an unmapped key
		// leaves the string empty, and nothing is reported.
		switch (achID)
		{
		case "100_blue_guys":
			newAchID = Ach100BlueGuysID;
			break;
		case "100_yellow_guys":
			newAchID = Ach100YellowGuysID;
			break;
		case "100_red_guys":
			newAchID = Ach100RedGuysID;
			break;
		case "100_green_guys":
			newAchID = Ach100GreenGuysID;
			break;
		case "100_purple_guys":
			newAchID = Ach100PurpleGuysID;
			break;
		case "100_pink_guys":
			newAchID = Ach100PinkGuysID;
			break;
		case "100_vehicles":
			newAchID = Ach100VehiclesID;
			break;
		case "50_teapot":
			newAchID = Ach50TeapotsID;
			break;
		case "50_rollerskate":
			newAchID = Ach50RollerskatesID;
			break;
		case "50_pencil":
			newAchID = Ach50PencilsID;
			break;
		case "50_noodlebowl":
			newAchID = Ach50NoodlesID;
			break;
		case "50_formula_one":
			newAchID = Ach50FormulasID;
			break;
		case "50_milk":
			newAchID = Ach50MilksID;
			break;
		case "50_seahorse":
			newAchID = Ach50SeahorsesID;
			break;
		case "50_cats":
			newAchID = Ach50CatsID;
			break;
		case "50_fish":
			newAchID = Ach50FishID;
			break;
		case "50_octo":
			newAchID = Ach50OctosID;
			break;
		case "15_min":
			newAchID = Ach15MinutesID;
			break;
		case "50_super_combo":
			newAchID = Ach50SuperCombosID;
			break;
		case "5_super_combo_row":
			newAchID = Ach5SuperCombosRowID;
			break;
			
		default:
			newAchID = string.Empty;
			break;
		}

		if (newAchID != string.Empty)
		{
			// Reports full completion; the flag key becomes 1 only when the callback reports
			// success, and that flag is what stops the counting methods and the already-reported
			// checks.
			Social.ReportProgress (newAchID, 100.0f, success =>
			                       {
				if (success)
				{
					PlayerPrefs.SetInt (achID, 1);
				}
				                       });
		}
	}
	//#########################################################
	
	#region Analytics
	private static void SendAnalyticsCustomEventLevelKing (int levelnr)
	{
		// Each analytics event sends a one-entry parameter dictionary through
		// Analytics.CustomEvent.
		string eventname = "LevelKing";
		Dictionary<string,object> editor_parameters = new Dictionary<string, object> ();
		editor_parameters.Add ("Level", levelnr);
		Analytics.CustomEvent (eventname, editor_parameters);
	}
	
	private static void SendAnalyticsCustomEventHighScorePuzzleMode (int score)
	{
		string eventname = "HighScorePuzzleMode";
		Dictionary<string,object> editor_parameters = new Dictionary<string, object> ();
		editor_parameters.Add ("Score", score);
		Analytics.CustomEvent (eventname, editor_parameters);
	}
	
	private static void SendAnalyticsCustomEventHighScoreTimeMode (int score)
	{
		string eventname = "HighScoreTimeMode";
		Dictionary<string,object> editor_parameters = new Dictionary<string, object> ();
		editor_parameters.Add ("Score", score);
		Analytics.CustomEvent (eventname, editor_parameters);
	}
	
	private static void SendAnalyticsCustomEventHighScoreKidsMode (int score)
	{
		string eventname = "HighScoreKidsMode";
		Dictionary<string,object> editor_parameters = new Dictionary<string, object> ();
		editor_parameters.Add ("Score", score);
		Analytics.CustomEvent (eventname, editor_parameters);
	}
	
	private static void SendAnalyticsCustomEventEarnedAchievement (string achID)
	{
		// The id sent is the internal PlayerPrefs key, not the platform achievement id.
		string eventname = "EarnedAchievement";
		Dictionary<string,object> editor_parameters = new Dictionary<string, object> ();
		editor_parameters.Add ("ID", achID);
		Analytics.CustomEvent (eventname, editor_parameters);
	}
	
	#endregion
}
