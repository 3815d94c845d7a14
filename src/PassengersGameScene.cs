/*
 * Runs one game scene: a queue of GuyQueueLength coloured guys, some joined into friend groups,
 * and three lanes of vehicles (street, water, street) into which the player drags whole groups of
 * a vehicle's colour. Start either shows the tutorial or calls PrepareGame, which sets up puzzle,
 * time or kids mode, fills the queue through coroutines and spawns three vehicles. Update then
 * drives the time countdown, the step-by-step score and moves labels, the octopus timeout and
 * puzzle level-ups. Guys call GuyPicked and GuyReleased, and vehicles report back through
 * RegisterAsFull, RegisterAsReadyToLeave and VehicleDestroyed. GuyQueue, ColorCountersInQueue and
 * FriendshipsInQueue must change together, and the vehicle counters decide both level-up and game
 * over.
 */
using System ;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class PassengersGameScene : MonoBehaviour {

	/// <summary>
	/// Tint of LoadingBG; FadeOut keeps its red, green and blue and raises only the alpha.
	/// </summary>
	private Color LoadingColor = new Color(1.0f, 0.99f, 0.91f, 1.0f);
	/// <summary>
	/// While true, Update does nothing but FadeOut; GoHome sets it once InitializeFading has run.
	/// </summary>
	bool playOtherScene = false;
	/// <summary>
	/// Overlay alpha during the fade, taken from LoadingBG's current alpha by InitializeFading.
	/// </summary>
	float Alpha;
	public tk2dSprite LoadingBG;

	//colors
	private enum guyColor{BLUE, GREEN, PINK, PURPLE, RED, YELLOW};

	//vehicle sprites
	public Crab[] Crabs = new Crab[6];

	//guyqueue
	private int GuyQueueLength = 25;
	/// <summary>
	/// Resource names indexed by colour number 0 to 5; InstantiateGuy loads GuyNames[color].
	/// </summary>
	public string[] GuyNames = new string[6];
	/// <summary>
	/// New guys are appended at the end, and the guy at index j targets waypoint GuyQueueLength - 1
	/// - j, so index 0 sits on the highest waypoint.
	/// </summary>
	private List<Guy> GuyQueue = new List<Guy>();
	/// <summary>
	/// Number of guys of each colour currently in GuyQueue; InitiateGuy increments it and
	/// RemoveGuyFromQueue decrements it.
	/// </summary>
	private int[] ColorCountersInQueue = new int[6];
	/// <summary>
	/// Added to the y position of every lane 0 vehicle in CreateVehicle.
	/// </summary>
	private float frontStreetLaneOffset = -53.5f;
	/// <summary>
	/// Lanes 0 and 2 hold street vehicles and lane 1 a water vehicle; while the octopus is active,
	/// slot 1 holds the Octopus.
	/// </summary>
	private Vehicle[] Vehicles = new Vehicle[3];
	/// <summary>
	/// Colour number per lane, where -1 means the lane is free. RandomVehicleColor never picks a
	/// colour listed here, so three vehicles created in a row all differ, and a replacement vehicle
	/// also differs from the one it replaces.
	/// </summary>
	private int[] CurrentVehicleColors = new int[3];
	/// <summary>
	/// A prefix picked from this list plus the colour suffix from NextVehicleColor forms the
	/// resource name, for example "Cat" + "Blue".
	/// </summary>
	private string[] StreetVehicles = new string[]{"Cat", "Rollerskate", "Pencil", "Carton", "Formula"};
	private string[] WaterVehicles = new string[]{"Fish", "Rahmen", "Seehorse", "Teapot"};
	/// <summary>
	/// For each colour, an ascending sorted list of the sizes of the friend groups of that colour
	/// in the queue: [0] is the shortest and the last entry the longest.
	/// </summary>
	private List<int>[] FriendshipsInQueue = {new List<int> (), new List<int> (), new List<int> (), new List<int> (), new List<int> (), new List<int> ()};




	//gameobjects
	bool GameOver = false;
	/// <summary>
	/// While true, Update returns early and GuyCanBeDropped and GuyPicked refuse.
	/// </summary>
	bool GamePaused = false;
	/// <summary>
	/// Level a puzzle run begins at, copied from GameManager.StartFromLevel.
	/// </summary>
	int StartLevel;
	public GameObject GOObject;
	public GameObject PauseBtn;
	public GameObject Tutorial;
	/// <summary>
	/// Update does nothing until PrepareGame sets this.
	/// </summary>
	private bool TutorialDone = false;

	//puzzlegame stuff
	bool CrabsReversed = false;
	bool IsPuzzleMode;
	/// <summary>
	/// Holds "puzzle", "time" or "kids"; every mode branch compares against these strings.
	/// </summary>
	string GameMode;
	LevelSpecs LevelSpecs;
	/// <summary>
	/// Supplies friend directions that GetConnectSideNumber turns into connection sides.
	/// </summary>
	QueueFriendshipLayout FriendshipLayout;
	public EditorPathScript GuyQueuePath;
	//counters
	int VehiclesFull = 0;
	/// <summary>
	/// Counts puzzle vehicles that report ready to leave; when it reaches 3, Update calls LevelUp.
	/// </summary>
	int VehiclesFullAndReadytoLeave = 0;
	/// <summary>
	/// Raised by RegisterVehicleReady and lowered by RegisterAsFull; the no-moves-left game-over
	/// checks only run when this shows vehicles still waiting for passengers.
	/// </summary>
	int VehiclesReadyForGOCheck = 0;
	/// <summary>
	/// While true, each new guy of the same colour as the guy before it joins that guy's friend
	/// group; it is cleared once the queue is full.
	/// </summary>
	bool FriendsAllowedInInitializingQueue = false; //for Levelstart
	//HighlightFriendship
	public GameObject shaderWarmUp;
	public GameObject FriendshipHighlight;

	//combo stuff
	public ComboHighlight ComboHighlight;
	/// <summary>
	/// Combo state of the previous drop; a second combo in a row shows the "WOE_Wow" wording.
	/// </summary>
	bool LastDropWasCombo = false;
	bool LastDropWasSuperCombo = false;

	//Score
	public tk2dTextMesh ScoreLabel;
	int Score;
	/// <summary>
	/// Points still to be added to the label; Update moves 5 per step into Score, so 40 pending
	/// points take 8 steps. Every score source here is a multiple of 5.
	/// </summary>
	int ScoreToAdd = 0;
	float ScoreUpdateLastTime;
	int Level10Score;
	/// <summary>
	/// Interval between label steps; at this size it is in practice one step per frame.
	/// </summary>
	float LabelUpdateTimer = 0.0001f;

	//Level
	int Level;
	public tk2dTextMesh LevelLabel;
	public GameObject LevelWidget;
	int Moves;
	/// <summary>
	/// Moves spent in the current puzzle level, compared with the level budget by GetWOE.
	/// </summary>
	int MovesUsedInCurrentLevel = 0;
	public tk2dTextMesh MovesLabel;
	/// <summary>
	/// Moves still to be added; Update adds them to Moves one per step.
	/// </summary>
	int MovesToAdd = 0;
	float MovesUpdateLastTime;

	//GAME
	public int GameTime=-1;
	public tk2dTextMesh TimeLabel;
	/// <summary>
	/// Time.time when the 3-2-1 countdown finished, shifted forward by bonus time and pauses.
	/// </summary>
	float StartTime;
	bool CountdownStarted = false;
	/// <summary>
	/// Drops are refused while false; LevelUp clears it, and puzzle mode relies on SetLevelStarted
	/// to set it again.
	/// </summary>
	bool LevelStarted = false;
	float PausedTime;
	/// <summary>
	/// Scale the time label shrinks back to: the smaller one for three-digit times, otherwise the
	/// bigger one.
	/// </summary>
	float TimeLabelScale;
	float TimeLabelScaleSmaller;
	float TimeLabelScaleBigger;
	public BonusTimeAsset BonusTimeDisplay;
	/// <summary>
	/// Set when the clock reaches 10; every following second then plays a tick and enlarges the
	/// label.
	/// </summary>
	bool TimeAlmostUp = false;
	public tk2dFontData YellowTime;
	public tk2dFontData RedTime;

	//Octpous
	public Octopus Octopus;
	bool OctopusTime = false;
	/// <summary>
	/// Time.time when the octopus appeared; Update ends its turn OctopusDurationTime seconds later.
	/// </summary>
	float OctopusStartTime;
	public Mission OctoMission;

	//popups
	public GameObject PausePopup;
	public GameObject goPopup;
	public HighscorePopup ScorePopup;
	public GameObject LevelPopup;
	/// <summary>
	/// Seconds on the clock at the start of time mode; SetupKidsMode raises it to 300.
	/// </summary>
	int CountdownStartValue = 60;
	float OctopusDurationTime = 8.0f;
	int OctoGuyIndex = -1;

	public Countdown countDown;
	public Woe WoePopup;

	public LevelClear LevelClearPopup;
	public LevelKing LevelKingPopup;
	public NewHighscore NewHighscorePopup;
	/// <summary>
	/// RestartGame clears this, so a ShowNewHighscore coroutine still waiting does not open its
	/// popup after a restart.
	/// </summary>
	bool ReallyShowNewHighscore = false;

	public GameObject TwoMovesLeftPopup;

	public NewLevelMoves NewLevelMovesPopup;

	public GameObject BonusTimeHighlight;
	public GameObject TimeAlmostUpHighlight;

	public GameObject YouWin;

	//Utils
	bool HighlightsGoingOn = false;
	/// <summary>
	/// Capacity chosen together with a colour by RandomVehicleColor; CreateVehicle reads it once
	/// and resets it to 0, where 0 means no choice was made.
	/// </summary>
	int NextVehicleCapacity = 0;
	/// <summary>
	/// When set, winning puzzle mode saves no highest level or highscore and sends no win event.
	/// </summary>
	bool cheated = false;

	[SerializeField]
	MusicManager MM;

	private AudioSource MyAudioSource;
	private float SoundFXVolume;

	//soundfx
	public AudioClip PuzzleModeMusicClip;
	public AudioClip TimeModeMusicClip;
	public AudioClip VictoryClip;
	public AudioClip TimeUpClip;
	public AudioClip GameOverClip;

	public AudioClip Wheee1;
	public AudioClip Wheee2;
	public AudioClip Wheee3;
	public AudioClip Wheee4;

	public AudioClip Drop1;
	public AudioClip Drop2;
	public AudioClip Drop3;
	public AudioClip Drop4;
	public AudioClip Drop5;
	public AudioClip Drop6;

	public AudioClip VehicleTakeOff;
	public AudioClip TimeAlmostUpClip;
	public AudioClip TenSecsLeftClip;
	public AudioClip TwoMovesLeftClip;

	public AudioClip FriendshipClip;
	public AudioClip ComboClip;
	public AudioClip SuperComboClip;
	public AudioClip BonusClip;
	public AudioClip LevelKingClip;
	public AudioClip NewHighscoreClip;

	private int BlueGuys;
	private int GreenGuys;
	private int PinkGuys;
	private int YellowGuys;
	private int PurpleGuys;
	private int RedGuys;
	private int TotalTime;
	private int SuperCombosInARow;

	/// <summary>
	/// Zeroes the per-colour counters of guys sent off, which EvaluateAchievementVariables passes
	/// to GameManager at game over.
	/// </summary>
	void ResetAchievementVariables()
	{
		BlueGuys = 0;
		GreenGuys = 0;
		PinkGuys = 0;
		YellowGuys = 0;
		PurpleGuys = 0;
		RedGuys = 0;
	}

	void ResetAnalyticsVariables()
	{
	}

	/// <summary>
	/// Builds the scene state every mode shares, then either shows the tutorial, whose
	/// TutorialFinished later calls PrepareGame, or calls PrepareGame straight away.
	/// </summary>
	void Start () {
		// Shaders are warmed while the loading background still covers the screen, and the warm-up
		// object is then removed.
		Shader.WarmupAllShaders (); 
		Destroy (shaderWarmUp);
		LoadingBG.color = LoadingColor;
		LoadingBG.gameObject.SetActive (true);

		//for music and sounds
		MyAudioSource = GetComponent<AudioSource>();
		MM = gameObject.GetComponent<MusicManager>();
	
		if (GameManager.SoundIsOn ()) {
			SoundFXVolume = 1.0f;
		} else {
			SoundFXVolume = 0.0f;
		}

		SetScore (0);
		Level10Score = 0;

		TimeLabel.gameObject.SetActive (false);
		MovesLabel.gameObject.SetActive (false);
		LevelWidget.SetActive (false);

		YouWin.SetActive (false);

		IsPuzzleMode = GameManager.GetGameMode() == "puzzle";
		GameMode = GameManager.GetGameMode ();
		// The inspector scale of the label is the big size; the small size is 80 percent of it,
		// used for three-digit times and from the start in kids mode.
		TimeLabelScaleBigger = TimeLabel.scale.x;
		TimeLabelScaleSmaller = TimeLabelScaleBigger * 0.8f;
		if (GameMode == "time") {
			TimeLabelScale = TimeLabelScaleBigger;
		} else if (GameMode == "kids") {
			TimeLabel.scale = new Vector3 (TimeLabelScaleSmaller, TimeLabelScaleSmaller, 1.0f);
			TimeLabelScale = TimeLabelScaleSmaller;
		}

		if (GameManager.EnteredFirstTime()) {
			Tutorial.SetActive (true);
		} else {
			Destroy (Tutorial);
			PrepareGame ();
		}
	}

	/// <summary>
	/// Mode setup runs before InitializeGuyQueue because it sets FriendsAllowedInInitializingQueue,
	/// which the queue coroutine reads for each new guy.
	/// </summary>
	void PrepareGame() {

		TutorialDone = true;

		ResetAchievementVariables ();
		ResetAnalyticsVariables ();

		StartLevel = GameManager.StartFromLevel;

		GamePaused = false;
		LastDropWasCombo = false;
		LastDropWasSuperCombo = false;

		//get the component to initialize the Friendshipstate of the guys of the last vehicle
		FriendshipLayout = GetComponent<QueueFriendshipLayout>();

		LevelSpecs = GetComponent<LevelSpecs>();

		SuperCombosInARow = 0;

		if(GameMode == "puzzle") {
			SetupPuzzleMode();
		} 
		else if (GameMode == "time"){
			SetupTimeMode();
		}
		else{
			SetupKidsMode();
		}
		InitializeGuyQueue ();
		// Marks all lanes free so RandomVehicleColor may choose any colour for the first three
		// vehicles.
		CurrentVehicleColors[0] = -1;
		CurrentVehicleColors[1] = -1;
		CurrentVehicleColors[2] = -1;
		StartCoroutine (CreateThreeVehicles (1.0f));
	}

	/// <summary>
	/// Sets Level to StartLevel - 1 so that LevelUp brings it to StartLevel. For StartLevel 1,
	/// Level goes from 0 to 1; Level is below StartLevel, so no vehicles leave and none are
	/// created, and PrepareGame then spawns them. Above level 1 the score resumes from the stored
	/// highscore for that tenth level.
	/// </summary>
	void SetupPuzzleMode() {
		MM.SwitchBGMusic (PuzzleModeMusicClip);
		if (StartLevel > 1) {
			FriendsAllowedInInitializingQueue = true;
			SetScore(GameManager.GetHighscoreAt10Level(StartLevel));
		}
		TimeLabel.gameObject.SetActive (false);
		MovesLabel.gameObject.SetActive (true);
		LevelWidget.SetActive (true);
		CrabsReversed = false;
		// Puzzle mode has no 3-2-1 countdown, so drops are allowed as soon as LevelStarted is set.
		CountdownStarted = true;
		Level = StartLevel - 1;
		LevelUp ();
	}
	/// <summary>
	/// LevelStarted is set here, but CountdownStarted stays false until Countdown321GoFinished, so
	/// drops wait for the 3-2-1.
	/// </summary>
	void SetupTimeMode() {
		MM.SwitchBGMusic (TimeModeMusicClip);
		FriendsAllowedInInitializingQueue = true;
		MovesLabel.gameObject.SetActive (false);
		TimeLabel.gameObject.SetActive (true);
		LevelWidget.SetActive (false);
		GameTime = CountdownStartValue;
		TotalTime = 0;

		TimeAlmostUp = false;
		TimeLabel.font = YellowTime;
		LevelStarted = true;
		DisplayTime ();
	}
	/// <summary>
	/// Kids mode is time mode with 300 seconds; CreateVehicle also gives kids vehicles capacity 0.
	/// </summary>
	void SetupKidsMode() {
		CountdownStartValue = 300;
		SetupTimeMode ();
	}

	public void TutorialFinished() {
		PrepareGame ();
	}

	/// <summary>
	/// Each frame, when the game is running: end the octopus turn after its duration, move pending
	/// score, and then either check for a puzzle level-up and pending moves, or run the countdown
	/// and the time label shrinking.
	/// </summary>
	void Update () {
		if (playOtherScene) {
			FadeOut ();
		} else {
			if (GameOver || GamePaused || !TutorialDone) {
				return;
			}
		
			//octopustime 
			if (OctopusTime && (OctopusStartTime + OctopusDurationTime <= Time.time )) {
				OctopusTime = false;
				OctoMission.HideTask ();
				Vehicles [1].BeHappyAndLeaveLane ();
				for (int i = 0; i < 6; i++) {
					Crabs [i].MoveOn ();
				}
			}

			if (ScoreToAdd > 0 && (ScoreUpdateLastTime + LabelUpdateTimer <= Time.time)) {
				ScoreUpdateLastTime = Time.time;
				SetScore (Score + 5);
				ScoreToAdd -= 5;
			}
			if (IsPuzzleMode) {
				// make new level
				if (VehiclesFullAndReadytoLeave == 3) {
					LevelUp ();
				}
				//update moves
				if (MovesToAdd > 0 && (MovesUpdateLastTime + LabelUpdateTimer <= Time.time)) {
					MovesUpdateLastTime = Time.time;
					SetMoves (Moves + 1);
					MovesToAdd--;
				}
			} else {
				//countdown
				if (CountdownStarted) {
					// Counts down by one step whenever the whole seconds left on the clock
					// fall below GameTime - 1. AddBonusTime and ResumeGame shift StartTime by
					// the same seconds, so this comparison stays in step with GameTime.
					if (Mathf.FloorToInt (CountdownStartValue - (Time.time - StartTime)) < GameTime - 1) {
						// With CountdownStartValue 60, at StartTime + 1.01 the floor of 58.99 is
						// 58, which is below 59, so GameTime becomes 59; each later second repeats
						// this.
						GameTime--;
						// The clock first goes to -1 and only then ends the game, so 0 stays on
						// screen for a whole second; TotalTime counts the seconds shown.
						if (GameTime < 0) {
							HandleTimeUp ();
						} else {
							TotalTime++;
							DisplayTime ();
						}
					}
					// DisplayTime enlarges the label to 1.5 times its size; here it shrinks by 2
					// scale units per second and is clamped at TimeLabelScale.
					if (TimeLabel.scale.x > TimeLabelScale) {
						TimeLabel.scale = new Vector3 (TimeLabel.scale.x - (2.0f * Time.deltaTime), TimeLabel.scale.y - (2.0f * Time.deltaTime), TimeLabel.scale.z);
					}
					if (TimeLabel.scale.x < TimeLabelScale) {
						TimeLabel.scale = new Vector3 (TimeLabelScale, TimeLabelScale, 1.0f);
					}
				}
			}
		}
	}
	void HandleTimeUp() {
		GameIsOver ();
	}

	//trigger sowas hier
	void HandleOutOfMoves() {
			GameIsOver ();
	}
	/// <summary>
	/// Freezes play, shows GOObject, makes the crabs sad, plays the end clip, saves progress and
	/// schedules popups. With delay at 1 s, a LevelKing popup pushes the new-highscore popup back
	/// to 4.2 s.
	/// </summary>
	void GameIsOver() {
		GameOver = true;
		float delay = 1.0f;

		if (GameManager.MusicIsOn ()) {
			MM.MuteBGMusic ();
		}
		PauseBtn.SetActive (false);
		GOObject.SetActive (true);

		SendAnalyticsCustomEventGameOver ();

		for (int i = 0; i < 6; i++) {
			Crabs[i].BeSad ();
		}
		if (IsPuzzleMode) {
			MyAudioSource.PlayOneShot (GameOverClip, SoundFXVolume);
			if (GameManager.UpdateHighestLevelReached(Level)) {
				StartCoroutine(ShowLevelKing(delay));
				delay += 2.7f + 0.5f;
			}
			//save startat10 level
			if (Level >= 10) {
				// Rounds down to a multiple of ten, e.g. level 37 gives 30; 60 is capped to 50.
				// Below level 10, StartFromLevel is not changed.
				var max10 = Level - (Level % 10);
				if (max10 == 60) {
					max10 = 50;
				}
				GameManager.StartFromLevel = max10 ;
			}
			SendAnalyticsCustomEventGameOverPuzzleMode ();
		} else {
			MyAudioSource.PlayOneShot (TimeUpClip, SoundFXVolume);
			if (GameMode == "time") {
				SendAnalyticsCustomEventGameOverTimeMode ();
				GameManager.EvaluateAchievement ("15_min", TotalTime);
			} else if (GameMode == "kids") {
				SendAnalyticsCustomEventGameOverKidsMode ();
			}
		}
		if (GameManager.UpdateHighscore (Score)) {
			ReallyShowNewHighscore = true;
			StartCoroutine (ShowNewHighscore (delay));
		}

		EvaluateAchievementVariables ();
	}

	/// <summary>
	/// Adds this run's counts of guys sent off, per colour, to GameManager.
	/// </summary>
	void EvaluateAchievementVariables()
	{
		GameManager.AddGuysSentOff (BlueGuys, (int)guyColor.BLUE);
		GameManager.AddGuysSentOff (GreenGuys, (int)guyColor.GREEN);
		GameManager.AddGuysSentOff (PinkGuys, (int)guyColor.PINK);
		GameManager.AddGuysSentOff (PurpleGuys, (int)guyColor.PURPLE);
		GameManager.AddGuysSentOff (RedGuys, (int)guyColor.RED);
		GameManager.AddGuysSentOff (YellowGuys, (int)guyColor.YELLOW);
	}

	IEnumerator ShowLevelKing(float delay)
	{
		yield return new WaitForSeconds (delay);
		LevelKingPopup.SetLevelNr (Level);
		LevelKingPopup.gameObject.SetActive (true);
		MyAudioSource.PlayOneShot (LevelKingClip, SoundFXVolume);
	}

	/// <summary>
	/// Checks the flag again after the wait, because a restart in between clears it.
	/// </summary>
	IEnumerator ShowNewHighscore(float delay){
		yield return new WaitForSeconds (delay);
		if (ReallyShowNewHighscore) {
			NewHighscorePopup.gameObject.SetActive (true);
			MyAudioSource.PlayOneShot (NewHighscoreClip, SoundFXVolume);
		}
	}

	/// <summary>
	/// Creates lanes 0, 1 and 2 0.2 s apart. After delay - 0.1 s one set of three crabs enters: 0
	/// to 2, or 3 to 5 when CrabsReversed. 0.5 s later the vehicles drive in and the other set
	/// enters.
	/// </summary>
	IEnumerator CreateThreeVehicles(float delay) {
		CreateVehicle (0, false);
		yield return new WaitForSeconds (0.2f);
		CreateVehicle (1, false);
		yield return new WaitForSeconds (0.2f);
		CreateVehicle (2, false);
		yield return new WaitForSeconds (delay - 0.1f);
		int startIndex = 0;
		int stopIndex = 3;
		if (CrabsReversed) {
			startIndex += 3;
			stopIndex += 3;
		}
		
		//crabs reingehen lassen
		for (int i = startIndex; i < stopIndex; i++) {
			Crabs [i].Enter ();
		}
		yield return new WaitForSeconds (0.5f);
		Vehicles [0].DoEnter ();
		Vehicles [1].DoEnter ();
		Vehicles [2].DoEnter ();
		startIndex = 3;
		stopIndex = 6;
		if (CrabsReversed) {
			startIndex -= 3;
			stopIndex -= 3;
		}
		//crabs reingehen lassen
		for (int i = startIndex; i < stopIndex; i++) {
			Crabs [i].Enter ();
		}

		//show count3Go oder neue vehichle
		if (!IsPuzzleMode) { 
			yield return new WaitForSeconds (1.3f);
			if (!GamePaused) {
				countDown.gameObject.SetActive (true);
			}
		} else {
			var leftOverMoves = Moves;
			// Moves is assigned directly rather than through SetMoves, so adding them never
			// triggers the out-of-moves or two-moves checks.
			Moves = Moves + LevelSpecs.GetMovesForLevel(Level);
			NewLevelMovesPopup.SetupMoves (LevelSpecs.GetMovesForLevel(Level), leftOverMoves);
			NewLevelMovesPopup.gameObject.SetActive (true);
		}

	}

	//wird vom count3go bescheid gesgt
	public void Countdown321GoFinished() {
		StartTime = Time.time;
		GameTime = CountdownStartValue;
		TotalTime = 0;
		CountdownStarted = true;
	}

	//wird vom vehichle aufgerufen wenn ein Gruppe rein kommt
	public void RegisterAsFull() {
		VehiclesReadyForGOCheck--;
		if (IsPuzzleMode) {
			VehiclesFull++;
		}//wueste dann startetet crab sayTimeToLeave und vehicle signalisiert ready
	}

	/// <summary>
	/// In puzzle mode a ready vehicle waits and celebrates, and the crabs at laneIndex and
	/// laneIndex + 3 react (excited if one drop filled it). In time modes it leaves at once and
	/// VehicleDestroyed later replaces it.
	/// </summary>
	public void RegisterAsReadyToLeave(int laneIndex, bool filledAtOnce) {
		if (IsPuzzleMode) {
			VehiclesFullAndReadytoLeave++;
			Vehicles [laneIndex].BeHappy ();
			if (filledAtOnce) {
				Crabs [laneIndex].BeExcited ();
				Crabs [laneIndex + 3].BeExcited ();
			} else {
				Crabs [laneIndex].BeHappy ();
				Crabs [laneIndex + 3].BeHappy ();
			}
		} else {
			Vehicles [laneIndex].LeaveLane ();
			Crabs [laneIndex].MoveOn ();
			Crabs [laneIndex + 3].MoveOn ();
		}
	}

	//wird vom GO anagle selber aufgerufen
	public void HappyTriggered(int laneNr) {
		Crabs[laneNr].BeHappy();
		Crabs[laneNr + 3].BeHappy();
	}

	/// <summary>
	/// Plays PlayWheee(nr) after delay seconds.
	/// </summary>
	IEnumerator PlayWheeeClip(int nr, float delay) {
		yield return new WaitForSeconds (delay);
		PlayWheee (nr);
	}
	/// <summary>
	/// 2, 3 and 4 play Wheee2, -1 plays Wheee3, 0 and any other value except 1 play Wheee4, and 1
	/// plays only the take-off clip; the take-off clip plays in every case.
	/// </summary>
	public void PlayWheee(int nr) {
		if (nr == 1) {
		} else if (nr == 2 || nr == 3 || nr == 4) {
			MyAudioSource.PlayOneShot (Wheee2, SoundFXVolume);
		} else if(nr == 0) {
			MyAudioSource.PlayOneShot (Wheee4, SoundFXVolume);
		}
		else if(nr == -1) {
			MyAudioSource.PlayOneShot (Wheee3, SoundFXVolume);
		}
		else
		{
			MyAudioSource.PlayOneShot (Wheee4, SoundFXVolume);
		}
		MyAudioSource.PlayOneShot (VehicleTakeOff, SoundFXVolume);
	}

	/// <summary>
	/// Chooses the wording for a cleared level. If at least two moves of the level's budget are
	/// left, e.g. budget 10 and 8 used, it is "WOE_Spectacular"; otherwise one of three wordings is
	/// picked at random.
	/// </summary>
	private string GetWOE() {
		if (LevelSpecs.GetMovesForLevel (Level) >= MovesUsedInCurrentLevel + 2) {
			return "WOE_Spectacular";
		}
		string ret;

		int wert = (int)(Mathf.Floor(UnityEngine.Random.Range(0f,3f)));
		// Random.Range with float bounds can return the upper bound 3, so 3 is clamped to 2.
		if (wert > 2) {
			wert = 2;
		}
		switch (wert) {
		case 0:
			ret = "WOE_Awesome";
			break;
		case 1:
			ret = "WOE_Wheee";
			break;
		case 2:
			ret = "WOE_Yay";
			break;
		default:
			ret = "WOE_Awesome";
			break;
		}
		return ret;
	}

	//wird aufgerufen wenn level 5 sekunden vorhanden sind -> neues vehicle
	void LevelUp() {
		HighlightsGoingOn = true;
		if (Level == 60) {
			YouWinPuzzleMode ();
			return;
		}
		
		//wenn das LEVEL schon aufgelaufen ist
		//wenn level=1 und startlevel=1 wird nix gemacht, dann wird bloss ein neues vehicle gemacht
		//was level=x>1 und startlevel=x ist, wird ein neues vehicle gemacht
		if (Level >= StartLevel) {
			WoePopup.SetupWording (GetWOE());
			WoePopup.gameObject.SetActive (true);
			for( int i = 0; i < 3; i++)
			{
				if(Vehicles[i] != null)
				{
					Vehicles[i].BeHappyAndLeaveLane ();
					Crabs [i].MoveOn ();
					Crabs [i+3].MoveOn ();
				}
			}
			StartCoroutine(PlayWheeeClip (-1, 0.5f));
			LevelStarted = false;
		}


		VehiclesFull = 0;
		VehiclesFullAndReadytoLeave = 0;
		MovesUsedInCurrentLevel = 0;
		Level = Level + 1;
		// Captured before the CreateThreeVehicles coroutine adds the new level's moves after its
		// waits, so analytics get the leftover count.
		var origLeftOverMoves = Moves;

		//dont show at start
		if (Level > StartLevel) {
			//octoooopussszzz check
			if (LevelSpecs.ItsTimeForOctopus (Level - 1)) {
				//spawn him
				StartCoroutine (CreateOctopus (2.0f));
				return;
			} else {
				CrabsReversed = !CrabsReversed;
				//make new level
				StartCoroutine (CreateThreeVehicles (2.0f));
			}
		}

		// On every tenth level, e.g. 20, the score including points not yet added is stored as
		// that level's starting score.
		if (Level % 10 == 0) {
			Level10Score = Score + ScoreToAdd;
			GameManager.UpdateHighscoreAt10Level (Level, Level10Score);
		}
		LevelClearPopup.SetLevelNr (Level);
		LevelClearPopup.gameObject.SetActive (true);

		//update the uis
		SendAnalyticsCustomEventReachedLevel (Level, origLeftOverMoves);
	}

	/// <summary>
	/// Ends puzzle mode at level 60: plays the victory music, saves progress unless cheated, and
	/// makes every queued guy, crab and vehicle celebrate.
	/// </summary>
	void YouWinPuzzleMode()
	{
		MM.SwitchBGMusic (VictoryClip);
		VehiclesFullAndReadytoLeave = 0;
		LevelStarted = false;
		if (!cheated) {
			GameManager.UpdateHighestLevelReached (Level);
			GameManager.UpdateHighscore (Score);
			SendAnalyticsCustomEventWonPuzzleMode ();
		}

		YouWin.SetActive (true);
		PauseBtn.SetActive (false);
		//celebrationdance
		//queue
		for (int i = 0; i < GuyQueue.Count; i++) {
			if (GuyQueue [i] != null) {
				GuyQueue [i].Celebrate ();
			}
		}
		//vehicles
		for (int i = 0; i < 6; i++) {
			Crabs [i].Celebrate ();
		}
		for (int i = 0; i < 3; i++) {
			if (Vehicles [i] != null) {
				Vehicles [i].Celebrate ();
			}
		}
	}

	public void SetLevelStarted(bool value) {
		LevelStarted = true;
	}

	bool ItsTimeForOctopus() {
		for (int i = 0; i < GuyQueue.Count; i++) {
			if (GuyQueue[i].GetFriendsAmount() + 1 >= 8) {
				OctoGuyIndex = i;
				OctopusTime = true;

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Called when the octopus is gone; does the level-change work that LevelUp returned early
	/// from. CrabsReversed is not flipped on this path.
	/// </summary>
	public void OctopusDestroyed() {
		if (OctoMission.MissionEnd ()) {
		}
		StartCoroutine (CreateThreeVehicles (1.0f));

		if (Level % 10 == 0) {
			Level10Score = Score + ScoreToAdd;
			GameManager.UpdateHighscoreAt10Level (Level, Level10Score);
		}
		LevelClearPopup.SetLevelNr (Level);
		LevelClearPopup.gameObject.SetActive (true);

		//update the uis
		SendAnalyticsCustomEventReachedLevel (Level, Moves);

		StartCoroutine (ShowNewLevelMovesDelayed ());
	}

	/// <summary>
	/// Keeps Moves from before the 1.5 s wait, so the popup shows the leftover count as it was.
	/// </summary>
	IEnumerator ShowNewLevelMovesDelayed(){
		var origLeftOverMoves = Moves;
		yield return new WaitForSeconds (1.5f);
		NewLevelMovesPopup.SetupMoves (LevelSpecs.GetMovesForLevel (Level), origLeftOverMoves);
		NewLevelMovesPopup.gameObject.SetActive (true);
	}

	void AddMoves(int num) {
		MovesToAdd += num;
		MovesLabel.font = YellowTime;
	}

	public void SetMovesOnNewLevel() {
		MovesLabel.font = YellowTime;
		DisplayMoves ();
	}

	/// <summary>
	/// Shows the new level number and clears HighlightsGoingOn, which lets GuyPicked work again.
	/// </summary>
	public void SetNewLevel() {
		LevelLabel.text = Level.ToString();
		HighlightsGoingOn = false;
	}

	//wird im string aufgebaut
	void SetMoves(int num) {
		var lastMoves = Moves;
		Moves = num;
		if (Moves <= 0) {
			//bisher habe ich nicht geprueft wenn alle am platz sind, immer noch auf den count3Go gewartet
			if(VehiclesFull <3){
				HandleOutOfMoves();
			}
		}	else if (Moves == 2 && lastMoves == 3 && VehiclesFull < 3) {
			TwoMovesLeftPopup.SetActive (true);
			MyAudioSource.PlayOneShot (TwoMovesLeftClip, SoundFXVolume);
		}
		DisplayMoves ();
	}



	/// <summary>
	/// True if some lane's vehicle can potentially take the smallest queued group of its own
	/// colour; GetShortestGroupSizeOf gives 0 when no guy of that colour is queued.
	/// </summary>
	bool MovesPossible() {
		for (int i = 0; i < 3; i++) {
			if (Vehicles[i].IsPotentiallyAvailableFor(GetShortestGroupSizeOf (CurrentVehicleColors[i]))) {
				return true;
			}
		}
		return false;
	}
	void DisplayScore(){
		ScoreLabel.text = Score.ToString ();
	}

	void SetScore(int score){
		Score = score;
		DisplayScore ();
	}

	/// <summary>
	/// Never shows a negative count.
	/// </summary>
	void DisplayMoves() {
		MovesLabel.text = Mathf.Max(Moves, 0).ToString ();
	}


	//fuer level10 trollmission
	public void TurnMovesLabelRed() {
		MovesLabel.font = RedTime;
	}

	/// <summary>
	/// At exactly 10 seconds the label turns red once and the warning plays. Times of 100 or more
	/// use the small scale so three digits fit. While time is almost up, every displayed second
	/// ticks and the label jumps to 1.5 times its size for Update to shrink.
	/// </summary>
	void DisplayTime() {
		if (!TimeAlmostUp && GameTime == 10) {
			TimeLabel.font = RedTime;
			TimeAlmostUp = true;
			TimeAlmostUpHighlight.SetActive(true);
			MyAudioSource.PlayOneShot (TenSecsLeftClip, SoundFXVolume);
		}

		if (GameTime >= 100) {
			TimeLabelScale = TimeLabelScaleSmaller;
		} else {
			TimeLabelScale = TimeLabelScaleBigger;
		}
		if (TimeAlmostUp) {
			MyAudioSource.PlayOneShot (TimeAlmostUpClip, SoundFXVolume);
			TimeLabel.scale = new Vector3 (TimeLabelScale * 1.5f, TimeLabelScale * 1.5f, 1.0f);
		} 
		TimeLabel.text = GameTime.ToString ();
	}
		
	/// <summary>
	/// Loads a random vehicle of the lane's type in a colour from NextVehicleColor. That call can
	/// also set NextVehicleCapacity, which is why the capacity is read only after it.
	/// </summary>
	void CreateVehicle(int laneNumber, bool crabs) {
		GameObject vehicle;
		if (laneNumber == 0) {
			vehicle = (GameObject)Instantiate (Resources.Load (VehicleName ("street") + NextVehicleColor ()));
		} else if (laneNumber == 1) {
			vehicle = (GameObject)Instantiate (Resources.Load (VehicleName ("water") + NextVehicleColor ()));
		} else {			
			vehicle = (GameObject)Instantiate (Resources.Load (VehicleName ("street") + NextVehicleColor ()));
		}
			//GO get the capacity
			int capacity;
			// In puzzle mode RandomVehicleColor never sets a capacity, so the level spec decides.
			// In time mode the capacity is the one chosen with the colour, e.g. 5 for a longest
			// blue group of 5, or else a random one.
			if (GameMode == "kids") {
				capacity = 0;
			} else {
				capacity = NextVehicleCapacity;
			}
			if (capacity == 0) {
				if (GameMode == "puzzle") {
					capacity = LevelSpecs.GetVehicleCapacityForLevel (Level, laneNumber);
				} else if (GameMode == "time") {
					capacity = LevelSpecs.GetRandomCapacity ();
				} else {
					capacity = 0;
				}
			}
			NextVehicleCapacity = 0;


			Vehicles [laneNumber] = vehicle.GetComponent<Vehicle> ();
			Vehicles [laneNumber].SetGameScript (this);
			Vehicles [laneNumber].SetMaxPassengersCount (capacity);
			Vehicles [laneNumber].SetLaneNumber (laneNumber);
			// Recorded so later colour choices avoid the colours now on the lanes.
			CurrentVehicleColors[laneNumber] = Vehicles[laneNumber].colorNumber;
			if (laneNumber == 0) {
				vehicle.transform.localPosition = new Vector3 (vehicle.transform.localPosition.x, vehicle.transform.localPosition.y + frontStreetLaneOffset, vehicle.transform.localPosition.z);
				Vehicles [laneNumber].GoToSortingLayer ("Street");
			}
			Vehicles [laneNumber].InitializationDone ();
			// Called once the vehicle is set up, because the game-over check it may run asks every
			// lane whether a move is possible.
			RegisterVehicleReady ();
			if (crabs) {
				Crabs [laneNumber].Enter ();
				Crabs [laneNumber + 3].Enter ();
			}
	}

	/// <summary>
	/// After the delay, puts the Octopus into lane 1 so every drop goes there, and brings in all
	/// six crabs. The mission colour is the colour with the most queued guys (the lowest index on
	/// ties), and the mission is given that count plus 2; counts [3, 7, ...] give colour 1 and 9.
	/// </summary>
	IEnumerator CreateOctopus(float delay) {
		yield return new WaitForSeconds (delay);
		//mission color
		var mostGuysOfOneColor = Mathf.Max(ColorCountersInQueue);
		var mostColorIndex = Array.IndexOf (ColorCountersInQueue, mostGuysOfOneColor);

		//start minigame

		HighlightsGoingOn = false;
		Octopus.gameObject.SetActive (true);
		Octopus.WakeUp ();
		Vehicles [1] = Octopus;
		OctopusStartTime = Time.time;
		OctopusTime = true;


		//move in the crab	
		for (var i = 0; i < 6; i++) {
			Crabs [i].Enter ();									
		}

		yield return new WaitForSeconds (0.2f);
		OctoMission.SetMission (Level, mostGuysOfOneColor + 2, mostColorIndex);
	
	}



	//nachrichten von vehicle, innerhalb von 0.5f
	public void VehicleDestroyed(int laneNumber) {
		if (!IsPuzzleMode) {
			CreateVehicle (laneNumber, true);
			Vehicles [laneNumber].DoEnter ();
		}
	}

	//wird im create und im Initialieren der queue aufgerufen (+1 for initializ)

	void RegisterVehicleReady(){
		VehiclesReadyForGOCheck++;
		if (!OctopusTime && VehiclesReadyForGOCheck == 3 && GuyQueue.Count == GuyQueueLength && !GameOver &&  !MovesPossible ()) {
			GameIsOver ();
			Debug.Log ("NEUES FAHRZEUG DA - TROTZDEM KEIN PLATZ FÜR NIEMANDEN.");
		}
	}

	/// <summary>
	/// Zeroes the colour counters, then adds GuyQueueLength guys 0.1 s apart.
	/// </summary>
	void InitializeGuyQueue() {
		ColorCountersInQueue [0] = 0;
		ColorCountersInQueue [1] = 0;
		ColorCountersInQueue [2] = 0;
		ColorCountersInQueue [3] = 0;
		ColorCountersInQueue [4] = 0;
		ColorCountersInQueue [5] = 0;
		StartCoroutine (AddGuysToQueue (GuyQueueLength, 0.1f));
	}


	//--------------------playfield querys

	public bool GuyCanBeDropped(Guy guy) {
		if (OctopusTime) {
			return true;
		}
		if (GameOver || GamePaused || !CountdownStarted || !LevelStarted) {
			return false;
		}

		return GetFittingLaneNumberFor (guy.colorNumber, guy.GetFriendsAmount () + 1) != -1;
	}

	/// <summary>
	/// Picks up the whole friend group: the grabbed guy leads, and each friend is told its distance
	/// in queue places from the leader.
	/// </summary>
	public void GuyPicked(Guy guy) {
		if (GameOver || GamePaused || !CountdownStarted || HighlightsGoingOn) {
			return;
		}

		int firstIndex;
		int lastIndex;
		GetFriendshipIndices (guy, out firstIndex, out lastIndex);

		for (int i = firstIndex; i <= lastIndex; i++) {
			if (i != GuyQueue.IndexOf(guy)) {
				GuyQueue [i].SetLeader (guy);
				GuyQueue [i].PickedUp (Mathf.Abs(GuyQueue.IndexOf (guy) - i));
			} else {
				GuyQueue [i].PickedUp (0);
			}
		}
	}

	/// <summary>
	/// A positive drag speed counts as a throw into the fitting lane; a slow release must land on
	/// that vehicle. Otherwise the group returns to the queue. On success every member is seated
	/// (the last one flagged), the score and combo state update, a puzzle move is spent, and the
	/// group leaves the queue and is refilled.
	/// </summary>
	public void GuyReleased(Guy guy, Vector3 releasePos, float dragSpeed) {

		int firstIndex;
		int lastIndex;
		GetFriendshipIndices (guy, out firstIndex, out lastIndex);

		int matchingLaneNumber;

		if (OctopusTime) {
			matchingLaneNumber = 1;
		} else {
			matchingLaneNumber = GetFittingLaneNumberFor (guy.colorNumber, guy.GetFriendsAmount () + 1);
		}
		if (matchingLaneNumber != -1) {
			if (dragSpeed > 0 || IsOnTarget(releasePos, Vehicles [matchingLaneNumber].gameObject)) {
				for (int i = firstIndex; i <= lastIndex; i++) {
					Vehicles [matchingLaneNumber].AddPassenger (GuyQueue [i]);
					GuyQueue [i].SeatMeAt (Vehicles [matchingLaneNumber], (i == lastIndex));
				}
				// E.g. firstIndex 4 and lastIndex 6 give a group of 3.
				int groupSize = lastIndex - firstIndex + 1;
				// A group that exactly matches the vehicle's capacity fills it in one drop; that
				// is the super combo.
				bool filledAtOnce = Vehicles [matchingLaneNumber].GetMaxPassengerCount () == groupSize;
				if (filledAtOnce && groupSize > 1) {
					Vehicles [matchingLaneNumber].FillAtOnce ();
				}
				int score = CalculateScore (groupSize, filledAtOnce, guy.colorNumber);
				// Combo points go to ComboHighlight rather than to AddScore here; single guys and
				// octopus drops add their score directly.
				if (!OctopusTime && groupSize > 1) {
					ShowComboHighlight (matchingLaneNumber, filledAtOnce, score);

					//woe wording von vorher
					if (LastDropWasCombo) {
						WoePopup.SetupWording ("WOE_Wow");
						WoePopup.gameObject.SetActive (true);
					}

					// SuperCombosInARow counts filling drops in a row: a first one sets it to 1,
					// and the fifth in a row is reported to GameManager. Any other drop resets it.
					if (filledAtOnce) {
						if (LastDropWasSuperCombo) {
							SuperCombosInARow++;
							if (SuperCombosInARow == 5) {
								GameManager.Report5SuperCombosInARow ();
							}
						} else {
							SuperCombosInARow = 1;
						}
						LastDropWasSuperCombo = true;
					} else {
						LastDropWasSuperCombo = false;
						SuperCombosInARow = 0;
					}
					LastDropWasCombo = true;
				} else {
					LastDropWasCombo = false;
					LastDropWasSuperCombo = false;
					SuperCombosInARow = 0;
					AddScore (score);
				}
				if (!OctopusTime && IsPuzzleMode) {
					SetMoves (Moves - 1);
					MovesUsedInCurrentLevel++;
				}
				// The group leaves the queue before the sent-off counters are updated;
				// guy.colorNumber is still read from the guy itself.
				RemoveGuyFromQueue (guy);
				StartCoroutine (PlayDropSound (guy.colorNumber, groupSize));

				UpdateGuysSentOff (guy.colorNumber, groupSize);
			} else {
					for (int i = firstIndex; i <= lastIndex; i++) {
						GuyQueue [i].DropBackToQueue ();
					}
			}
		} else {		//GO: drop back to queue
			for (int i = firstIndex; i <= lastIndex; i++) {
				GuyQueue [i].DropBackToQueue ();
			}
		}
	}

	/// <summary>
	/// Adds amount to the counter of the given colour; unknown colour numbers are ignored.
	/// </summary>
	void UpdateGuysSentOff(int colNr, int amount)
	{
		switch(colNr)
		{
		case (int)guyColor.BLUE:
			BlueGuys += amount;
			break;
		case (int)guyColor.GREEN:
			GreenGuys += amount;
			break;
		case (int)guyColor.PINK:
			PinkGuys += amount;
			break;
		case (int)guyColor.PURPLE:
			PurpleGuys += amount;
			break;
		case (int)guyColor.RED:
			RedGuys += amount;
			break;
		case (int)guyColor.YELLOW:
			YellowGuys += amount;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Moves the friend group around OctoGuyIndex into the Octopus the same way a manual drop
	/// would, removes it from the queue and adds 50 points per guy.
	/// </summary>
	public void OctoGrabsChain() {
		int firstIndex;
		int lastIndex;
		var dropGuy = GuyQueue[OctoGuyIndex];
		GetFriendshipIndices (dropGuy, out firstIndex, out lastIndex);
		//bewegungsrichtung
		for (int i = firstIndex; i <= lastIndex; i++) {
			if (i != OctoGuyIndex) {
				//To Leader schicken
				GuyQueue [i].SetLeader (dropGuy);
				GuyQueue [i].PickedUp (Mathf.Abs(OctoGuyIndex - i));
			} else {
				//sich selber anzeigen
				GuyQueue [i].PickedUp (0);
			}
			//drop them in the Octopus
			Octopus.AddPassenger (GuyQueue [i]);
			GuyQueue [i].SeatMeAt (Octopus, (i == lastIndex));
		}

		RemoveGuyFromQueue (dropGuy);
		var groupSize = dropGuy.GetFriendsAmount () + 1;
		StartCoroutine (PlayDropSound (0, groupSize));
		AddScore (groupSize * 50);
	}


	/// <summary>
	/// Turning the highlight off first restarts its animation when it is already showing. Super
	/// combos are also counted in GameManager.
	/// </summary>
	void ShowComboHighlight(int laneIndex, bool supercombo, int score) {
		//animation wiederholen wenn mehrere combos gleichzeitig verursacht wurden
		ComboHighlight.gameObject.SetActive (false);
		ComboHighlight.PutOnLane (laneIndex);
		ComboHighlight.SetPointsToAdd (score);
		ComboHighlight.IsSuperCombo (supercombo);
		ComboHighlight.gameObject.SetActive (true);
		if (supercombo) {
			MyAudioSource.PlayOneShot(SuperComboClip, SoundFXVolume);
			GameManager.AddSuperCombo ();
		} else {
			MyAudioSource.PlayOneShot(ComboClip, SoundFXVolume);
		}
	}

	/// <summary>
	/// Chooses one of Drop1 to Drop3 (the upper bound 4 of Random.Range falls to Drop3) and plays
	/// it once per group member, 0.1 s apart.
	/// </summary>
	IEnumerator PlayDropSound(int clipNr, int amount){
		var SoundNr = (int)Mathf.Floor(UnityEngine.Random.Range(1f,4f));
		AudioClip DropSound;
		if (SoundNr >= 3) {
			DropSound = Drop3;	
		} else if (SoundNr >= 2) {
			DropSound = Drop2;
		} else {
			DropSound = Drop1;
		}

		///PlayEatAudio
		for (int i = 0; i < amount; i++) {
			MyAudioSource.PlayOneShot(DropSound, SoundFXVolume);	
			yield return new WaitForSeconds(0.1f);
		}

	}


	//zum querychecken
	bool IsOnTarget(Vector3 testPosition, GameObject target) {
		int layerVehicle = 8;
		int maskVehicle = 1 << layerVehicle;
		RaycastHit2D[] hits = Physics2D.RaycastAll (testPosition,-Vector2.up,100.0f, maskVehicle);
		BoxCollider2D collider = target.GetComponent<BoxCollider2D>();
		if (collider != null && hits.Length > 0) {
			for (int i = 0; i < hits.Length; i++ ) {
				if (hits[i].collider == collider) {
					return true;
				}
			}

		}
		return false;
	}


	/// <summary>
	/// GetFriendsAmount is the group size minus one and GetPositionInGroup is the guy's offset from
	/// the group's first member. A guy at index 7 with position 1 in a group of 4 gives indices 6
	/// to 9.
	/// </summary>
	void GetFriendshipIndices(Guy guy, out int firstIndex, out int lastIndex) {
		firstIndex = GuyQueue.IndexOf (guy) - guy.GetPositionInGroup ();
		lastIndex = GuyQueue.IndexOf (guy) + guy.GetFriendsAmount () - guy.GetPositionInGroup ();
	}

	/// <summary>
	/// Returns the last lane whose vehicle has the colour and room for the group, or -1 when none
	/// does.
	/// </summary>
	int GetFittingLaneNumberFor(int colorNumber, int groupSize) {
		int laneNumber = -1;
		for (int i = 0; i < Vehicles.Length; i++)
		{
			if (Vehicles[i].colorNumber == colorNumber && Vehicles[i].IsAvailableFor(groupSize))
			{
				laneNumber = i;
			}
		}
		return laneNumber;
	}


	//--------------------score
	int CalculateScore(int groupSize, bool filledAtOnce, int colNr) {
		if (OctopusTime) {
			var add = OctoMission.Collect (groupSize, colNr);
			if (add > 0) {
				SetMoves (Moves + add);
			}
			return groupSize * 10;
		}
		int baseScore = 0;
		int doubleScore = 0;
		switch (groupSize) {
		case 1:
			baseScore = 10;
			break;
		case 2:
			baseScore = 25;
			if (filledAtOnce) {
				doubleScore = 25;
				if (!IsPuzzleMode) {
					AddBonusTime (5);
				}
			} else {
				if(!IsPuzzleMode){
					AddBonusTime (2);
				}
			}
			break;
		case 3:
			baseScore = 40;
			if (filledAtOnce) {
				doubleScore = 40;
				if (!IsPuzzleMode) {
					AddBonusTime (7);
				}
			} else {
				if(!IsPuzzleMode){
					AddBonusTime (3);
				}
			}
			break;
		case 4:
			baseScore = 60;
			if (filledAtOnce) {
				doubleScore = 60;
				if (!IsPuzzleMode) {
					AddBonusTime (10);
				}
			} else {
				if(!IsPuzzleMode){
					AddBonusTime (4);
				}
			}
			break;
		case 5:
			baseScore = 80;
			if (filledAtOnce) {
				doubleScore = 80;
				if (!IsPuzzleMode) {
					AddBonusTime (12);
				}
			} else {
				if(!IsPuzzleMode){
					AddBonusTime (5);
				}
			}
			break;
		case 6:
			baseScore = 120;
			if (filledAtOnce) {
				doubleScore = 120;
				if (!IsPuzzleMode) {
					AddBonusTime (15);
				}
			}
			break;
		default:
			break;
		}
		return baseScore + doubleScore;
	}

	public void AddScore(int score){
		ScoreToAdd += score;
	}

	/// <summary>
	/// A bonus that lifts the clock above 10 resets the red font and TimeAlmostUp, so the 10-second
	/// warning can fire again: 8 + 5 gives 13 in yellow.
	/// </summary>
	void AddBonusTime(int bonus) {
		if (GameOver) {
		}
		else {
			GameTime += bonus;
			StartTime += bonus;
			TimeLabel.text = GameTime.ToString();
			if(GameTime > 10){
				TimeLabel.font = YellowTime;
				TimeAlmostUp = false;
			}
			BonusTimeDisplay.SetBonusAmount (bonus);
			BonusTimeDisplay.gameObject.SetActive (true);
			BonusTimeHighlight.SetActive(true);
		}
	}

	//--------------------QUEUE HANDLING

	void RemoveGuyFromQueue(Guy guy) {
		Guy destroyGuy = guy;
		int firstIndex;
		int lastIndex;
		GetFriendshipIndices (guy, out firstIndex, out lastIndex);

		Guy frontGuy;
		Guy behindGuy;
		if (firstIndex > 0) {
			frontGuy = GuyQueue [firstIndex - 1];
		} else {
			frontGuy = null;
		}
		if (lastIndex < GuyQueue.Count - 1) {
			behindGuy = GuyQueue [lastIndex + 1];
		} else {
			behindGuy = null;
		}

		int amount = 0;
		// Removing from the back keeps the lower indices of the group valid during the loop.
		for (int i = lastIndex; i >= firstIndex; i--) {
			amount++;
		
			destroyGuy = GuyQueue [i];
			int destroyGuyColorNumber = destroyGuy.colorNumber;
			ColorCountersInQueue [destroyGuyColorNumber] = ColorCountersInQueue [destroyGuyColorNumber] - 1;

			GuyQueue.Remove (destroyGuy);
			// After each removal, every guy from the gap onwards moves up one place: the guy now
			// at j heads for waypoint GuyQueueLength - j - 1.
			for (int j = i; j < GuyQueue.Count; j++) {
				GuyQueue [j].SetTargetWayPointID (GuyQueueLength - j - 1);
			}
		}
		// New guys only arrive after 0.2 s waits, so the merge below still sees the shortened
		// queue.
		StartCoroutine (AddGuysToQueue (amount, 0.2f));
		RemoveGroupOfColor (guy.colorNumber, amount);
			// Unity's object test: both neighbours exist and are not destroyed.
			if (frontGuy && behindGuy) {
				if (frontGuy.colorNumber == behindGuy.colorNumber) {
				int counterFirst = frontGuy.GetFriendsAmount () + 1;
				int counterSecond = behindGuy.GetFriendsAmount () + 1;
				MergeGroupOfColor (frontGuy.colorNumber, counterFirst, counterSecond);
				int firstIndexFriendship = GuyQueue.IndexOf (frontGuy);
					int secondIndexFriendship = GuyQueue.IndexOf (behindGuy);
					for (int i = 0; i < counterFirst; i++) {
						GuyQueue [firstIndexFriendship - i].AddFriendsBehind (counterSecond);
						// Only the outermost guy of each former group gets a side number from the
						// layout; every other member connects with 0.
						if (i == counterFirst - 1) {
							GuyQueue [firstIndexFriendship - i].Connect (GetConnectSideNumber (firstIndexFriendship - i, 1));
						      } else
							GuyQueue [firstIndexFriendship - i].Connect (0);
					}
					for (int j = 0; j < counterSecond; j++) {
						GuyQueue [secondIndexFriendship + j].AddFriendsAhead (counterFirst);
						if (j == counterSecond - 1)
							GuyQueue [secondIndexFriendship + j].Connect (GetConnectSideNumber (secondIndexFriendship + j, 0));
						else 
							GuyQueue [secondIndexFriendship + j].Connect (0);
					}

				//neue friends
				HighlightNewFriendship (frontGuy, behindGuy);
				}
			}
	}

	/// <summary>
	/// Shows the friendship effect halfway between the target positions of the two guys where the
	/// groups joined.
	/// </summary>
	void HighlightNewFriendship(Guy guy1, Guy guy2) {
		MyAudioSource.PlayOneShot(FriendshipClip, SoundFXVolume);
		ShowFriendshipHighlightAt (Vector3.Lerp (guy1.GetTargetPosition (), guy2.GetTargetPosition (), 0.5f));
	}

	void ShowFriendshipHighlightAt(Vector3 pos) {
		FriendshipHighlight.SetActive (false);
		FriendshipHighlight.transform.position = pos;
		FriendshipHighlight.SetActive (true);
	}

	/// <summary>
	/// Maps a friend direction to a connection side: east is 1, west 2, and north, south or
	/// anything else 0.
	/// </summary>
	int GetConnectSideNumber(int guyIndex, int side) {
		var friendDirection = FriendshipLayout.GetFriendDirection (guyIndex, side);
		int ret = 0;
		switch (friendDirection) {
		case "north":
			ret = 0;
			break;
		case "south":
			ret = 0;
			break;
		case "east":
			ret = 1;
			break;
		case "west":
			ret = 2;
			break;
		default:
			ret = 0;
			break;
		}
			return ret;
	}

	IEnumerator AddGuysToQueue(int amount, float delay) {
			for (int i = 0; i < amount; i++) {
				yield return new WaitForSeconds(delay);
				InitiateGuy (true);
			}
	}
	/// <summary>
	/// Creates a guy, adds it to the end of the queue and updates the colour counters and the group
	/// list, where it enters as a new group of 1. In the fill-up phase it may join the group in
	/// front of it. It ends the game if the now full queue leaves no possible move.
	/// </summary>
	Guy InitiateGuy(bool MoveToQueueAlready) {

		int selectedColor;

		// With 19 or more guys queued (GuyQueueLength - 6), a colour missing from the queue is
		// forced, so each colour tends to appear; e.g. counts [3, 0, ...] give colour 1. IndexOf
		// gives -1 when every colour is present, which falls to a random colour.
		if (GuyQueue.Count >= GuyQueueLength - 6) {

			int min = Array.IndexOf(ColorCountersInQueue, 0);

			switch (min) {
			case 0:
				selectedColor = 0;
				break;
			case 1:
				selectedColor = 1;
				break;
			case 2:
				selectedColor = 2;
				break;
			case 3:
				selectedColor = 3;
				break;
			case 4:
				selectedColor = 4;
				break;
			case 5:
				selectedColor = 5;
				break;
			default:
				selectedColor = RandomGuyColor();
				break;
			}
		} else {
			selectedColor = RandomGuyColor();
		}
		Guy guy = InstantiateGuy(selectedColor);
		guy.SetTargetWayPointID (GuyQueueLength - 1 - GuyQueue.Count);
		GuyQueue.Add(guy);
		ColorCountersInQueue [selectedColor] = ColorCountersInQueue [selectedColor] + 1;
		AddGroupSizeOfColor (selectedColor, 1);
		guy.MoveInQueue ();

		//aus irgendeinem Grund setzt er die animation wieder auf idle, deswegen starte ich sie noch einmal
		if (YouWin.activeSelf) {
			guy.Celebrate ();
		}

		if (FriendsAllowedInInitializingQueue) {
			// E.g. a second green directly after a green: the sizes 1 and 1 merge to 2 and the two
			// guys become friends.
			if (GuyQueue.Count > 1 && guy.colorNumber == GuyQueue [GuyQueue.Count - 2].colorNumber) {
				MergeGroupOfColor (selectedColor, 1, 1);
				GuyQueue [GuyQueue.Count - 2].AddFriendsBehind (1);
				guy.AddFriendsAhead (1);
			}
			if (GuyQueue.Count == GuyQueueLength) {
				FriendsAllowedInInitializingQueue = false;
			}

		} 
		//check vehicle collision
		bool movesImpossible = false;
		// Puzzle mode only needs a vehicle still waiting for passengers; time modes need all three
		// lanes ready or leaving, with not all three full.
		if (IsPuzzleMode) {
			if (!OctopusTime && GuyQueue.Count == GuyQueueLength && VehiclesReadyForGOCheck > 0 && !GameOver && !MovesPossible ()) {
				movesImpossible = true;
			}
		} else {
			if (GuyQueue.Count == GuyQueueLength && (VehiclesReadyForGOCheck + VehiclesFullAndReadytoLeave) == 3 && VehiclesFull != 3 && !GameOver && !MovesPossible ()) {
				movesImpossible = true;
			}
		}
		if (movesImpossible) {
			GameIsOver ();
			Debug.Log ("NEUER GUY DA - TROTZDEM KEIN PLATZ FÜR NIEMANDEN.");
		}

		return guy;
	}

	//test ob das gleiche achter den gezogenen seiten steht
	int RandomGuyColor(){
		var selectedColor = RandomColor ();
		if (GuyQueue.Count>0) {
			if (FriendsAllowedInInitializingQueue) {
				if (GuyQueue.Count > 1 && selectedColor == GuyQueue [GuyQueue.Count - 1].colorNumber && selectedColor == GuyQueue [GuyQueue.Count - 2].colorNumber) {
					selectedColor = (selectedColor + (int)Mathf.Floor (UnityEngine.Random.Range (1f, 5f))) % 6;
				}
			} else if (selectedColor == GuyQueue [GuyQueue.Count - 1].colorNumber) {
				selectedColor = (selectedColor + (int)Mathf.Floor (UnityEngine.Random.Range (1f, 5f))) % 6;
			}
		}

		return selectedColor;
	}

	/// <summary>
	/// Candidates are the colours not on any lane, and on a puzzle level whose previous level is an
	/// octopus level, not the octopus mission colour either. At most three colours are on the lanes
	/// and one is the mission colour, so at least two candidates remain. The rules in order: time
	/// modes prefer the colour with the longest group of 4 to 6 and use that length as capacity;
	/// then any colour with 6 or more guys queued; then a colour that splits two neighbours of
	/// another shared colour; else a random candidate.
	/// </summary>
	int RandomVehicleColor(){
		List<int> nextColors = new List<int> ();
		for (int i = 0; i < 6; i++) {
			if (Array.IndexOf (CurrentVehicleColors, i) == -1) {
				//wenn octopustime muss eine mission geben mit einer farbe, die nicht im mission sonst auftaucht, die muss immer dran sein bis else
				if (IsPuzzleMode && Level > 1 && LevelSpecs.ItsTimeForOctopus(Level - 1)) {
					if (OctoMission.GetColor () != i) {
						nextColors.Add (i);
					}
				} else {
					nextColors.Add (i);
				}
			}
		}


		if (!IsPuzzleMode) {
			var counter = 0;
			var max = 0;
			var maxColor = -1;
			for (int i = 0; i < 6; i++) {
				if (nextColors.Contains (i)) {
					counter = GetLongestGroupSizeOf (i);
					if (counter >= 4 && counter <= 6) {
						if (counter > max) {
							max = counter;
							maxColor = i;
						}
					}
				}
			}
			if (maxColor != -1) {
				NextVehicleCapacity = max;
				return maxColor;
			}
		}


		var maxSameGuyAmountInQueue = Mathf.Max(ColorCountersInQueue);
		if (maxSameGuyAmountInQueue >= 6) {
			var maxInQueueColorIndex = Array.IndexOf (ColorCountersInQueue, maxSameGuyAmountInQueue);
			if (nextColors.Contains (maxInQueueColorIndex)) {
				if (IsPuzzleMode) {
					
				}
				else{
					// The floored value is 2 to 6; the inclusive upper bound 7 is clamped.
					var rdnVehicleCapacity = (int)Mathf.Floor (UnityEngine.Random.Range (2f, 7f));
					if (rdnVehicleCapacity > 6) { rdnVehicleCapacity = 6; }
					NextVehicleCapacity = rdnVehicleCapacity;
				}

				return maxInQueueColorIndex;
			}
		}



		List<int> friendliestColor = new List<int> ();
		for (var i = 1; i < GuyQueue.Count - 1; i++) {
			var guyColorNumber = GuyQueue [i].colorNumber;

			// Picks colours of a guy that is flanked by two guys of one other colour; sending such
			// a guy away lets its neighbours merge into one friend group.
			if (nextColors.Contains (guyColorNumber) && !friendliestColor.Contains(guyColorNumber) && GuyQueue [i - 1].colorNumber != guyColorNumber && GuyQueue [i - 1].colorNumber == GuyQueue [i + 1].colorNumber) {
				friendliestColor.Add (guyColorNumber);
			}
		}
		if (friendliestColor.Count > 0) {
			//save the color of the random index
			return friendliestColor [(int)Mathf.Floor (UnityEngine.Random.Range (0, (friendliestColor.Count - 0.001f)))];
		} else {
			//return the number for the color
			return nextColors [(int)Mathf.Floor (UnityEngine.Random.Range (0, (nextColors.Count - 0.001f)))];
		}	
	
	}

	/// <summary>
	/// A uniform colour number 0 to 5; the clamp covers Random.Range returning its upper bound 6.
	/// </summary>
	int RandomColor(){
		var next = (int) Mathf.Floor(UnityEngine.Random.Range (0f, 6f));

		if (next > 5) {
			next = 5;
		}
		return next;
	}

	/// <summary>
	/// Turns the colour from RandomVehicleColor into the resource suffix. That call can also set
	/// NextVehicleCapacity for CreateVehicle.
	/// </summary>
	string NextVehicleColor(){
		var colorNumber = RandomVehicleColor();
		string color = "Pink";
		switch(colorNumber){
		case 0: 
			color = "Blue";
			break;
		case 1:
			color = "Green";
			break;
		case 2:
			color = "Pink";
			break;
		case 3:
			color = "Purple";
			break;
		case 4:
			color = "Red";
			break;
		case 5: 
			color = "Yellow";
			break;
		default:
			break;
		}
		return color;
	}

	/// <summary>
	/// Picks a random vehicle prefix for "street" or "water"; any other lane type gives an empty
	/// string.
	/// </summary>
	string VehicleName(string laneType){
		string nextVehicle = string.Empty;

		switch (laneType) {
		case "street":			
			nextVehicle = StreetVehicles[(int) Mathf.Floor(UnityEngine.Random.Range(0, StreetVehicles.Length - 0.001f))]; 
			break;
		case "water": 
			nextVehicle = WaterVehicles[(int) Mathf.Floor(UnityEngine.Random.Range(0, WaterVehicles.Length - 0.001f))]; 
			break;
		default:
			break;
		}
		return nextVehicle;
	}



	/// <summary>
	/// Spawns the guy prefab for a colour at a fixed start point and hands it this script and the
	/// queue path.
	/// </summary>
	Guy InstantiateGuy(int index) {
		GameObject guyObject = (GameObject)Instantiate(Resources.Load(GuyNames[index]), new Vector3(40, -125.0f, 0.0f), Quaternion.identity);
		Guy guyScript = guyObject.GetComponent<Guy>();
		guyScript.SetGameScript (this);

		guyScript.SetPathToFollow (GuyQueuePath);

		return guyScript;
	}

	void UpdateGuySortingOrder(Guy guy) 
	{
		guy.SetSortingOrder ((int)Mathf.Abs (guy.transform.localPosition.y));

	}

	/// <summary>
	/// The lists are sorted ascending, so [0] is the smallest group; 0 means no group of that
	/// colour is queued.
	/// </summary>
	int GetShortestGroupSizeOf(int colorNumber) {
		if (FriendshipsInQueue [colorNumber].Count > 0) {
			return FriendshipsInQueue [colorNumber] [0];
		}
		return 0;
	}

	int GetLongestGroupSizeOf(int colorNumber) {
		if (FriendshipsInQueue [colorNumber].Count > 0) {
			return FriendshipsInQueue [colorNumber] [FriendshipsInQueue [colorNumber].Count - 1];
		}
		return 0;
	}

	int GetColorOfLongestGroupSize() {
		int[] maxAmountForColor = new int[6];
		for (int i = 0; i < 6; i++) {
			maxAmountForColor[i] = GetLongestGroupSizeOf(i);
		}
		return Mathf.Max (maxAmountForColor);
	}

	/// <summary>
	/// Sorting after each insert keeps the shortest and longest lookups valid.
	/// </summary>
	void AddGroupSizeOfColor(int colorNumber, int groupSize) {
		FriendshipsInQueue [colorNumber].Add (groupSize);
		FriendshipsInQueue [colorNumber].Sort ();
	}

	/// <summary>
	/// Removes one entry of each part size and inserts their sum: [1, 2, 3] merged with 1 and 2
	/// gives [3, 3].
	/// </summary>
	void MergeGroupOfColor(int colorNumber, int sizeFirstPart, int sizeSecondPart) {
		FriendshipsInQueue [colorNumber].Remove (sizeFirstPart);
		FriendshipsInQueue [colorNumber].Remove (sizeSecondPart);
		FriendshipsInQueue [colorNumber].Add (sizeFirstPart + sizeSecondPart);
		FriendshipsInQueue [colorNumber].Sort ();
	}

	void RemoveGroupOfColor(int colorNumber, int groupSize) {
		FriendshipsInQueue [colorNumber].Remove (groupSize);
	}

	//-------------------------- popups --- wo gehoert das hin?

	void ShowPausePopup() {		
		PauseBtn.GetComponent<Collider>().enabled = false;
		PausePopup.SetActive (true);
		GamePaused = true;
		PausedTime = Time.time;
		if (!IsPuzzleMode && !CountdownStarted) {
			countDown.PauseCountdown ();
		}
	}

	/// <summary>
	/// E.g. a 12 s pause moves StartTime 12 s later, so the clock goes on from the second shown at
	/// the pause. An unfinished 3-2-1 countdown resumes, or starts if it was never shown.
	/// </summary>
	void ResumeGame() {
		PauseBtn.SetActive (true);
		PauseBtn.GetComponent<Collider>().enabled = true;

		HidePopups ();
		if (!IsPuzzleMode && !CountdownStarted) {
			if (countDown.gameObject.activeSelf) {
				countDown.ResumeCountdown ();
			} else {
				countDown.gameObject.SetActive (true);
			}
		}
		StartTime = StartTime + (Time.time - PausedTime);
		GamePaused = false;
	}

	void HidePopups() {
		PausePopup.SetActive (false);
		goPopup.SetActive (false);
		ScorePopup.gameObject.SetActive (false);
		LevelPopup.SetActive (false);
	}

	void ReplayPressedAfterGO() {
		RestartGame (false);
	}

	public void ReplayPressedFromPause() {
		RestartGame (true);
	}

	/// <summary>
	/// Tears down the running game and starts a new one in the same mode. It clears popups and
	/// pending highscores, removes vehicles (only the octopus is deactivated during its turn) and
	/// guys, resets crabs, counters, score and queue state, then rebuilds as PrepareGame does and
	/// resumes.
	/// </summary>
	void RestartGame(bool interruptedGame) {
		SendAnalyticsCustomEventRestartedGame (interruptedGame);
		LevelKingPopup.gameObject.SetActive (false);
		NewHighscorePopup.gameObject.SetActive (false);
		ReallyShowNewHighscore = false;
		OctoMission.gameObject.SetActive (false);

		if (GameManager.GetGameMode () == "time") {
			GameManager.EvaluateAchievement ("15_min", TotalTime);
		}

		ResetAchievementVariables ();
		ResetAnalyticsVariables ();

		//variablen, damits in Initialisieren passt
		if (IsPuzzleMode) {
			StartLevel = GameManager.StartFromLevel;
			HighlightsGoingOn = true; //else switches zwischen cretae3 und leveclear
			CrabsReversed = false;
		}

		//vehicles
		if (OctopusTime) {
			//wenn wil noch am highlighten sind und die podten sich run machen, ist ein veichahle zuviel im hintergrung
			//nebenwirkung, wenn octoplatz noch nicht da ist, und zu schnell auf replay gedrueckt wird, dann ist der octopos im spiel
			if (Vehicles [1].gameObject != null) {
				Octopus.Deactivate ();
			}
		} else {
			for (int i = 0; i < Vehicles.Length; i++) {
				if (Vehicles [i].gameObject != null) {
					Destroy (Vehicles [i].gameObject);
				}
			}
		}	
		//crabs wieder abstellen
		for (int i = 0; i < 6; i++) {
			Crabs [i].Reset ();
		}

		for (int i = 0; i < GuyQueue.Count; i++) {
			if (GuyQueue [i].gameObject != null) {
				Destroy (GuyQueue [i].gameObject);
			}
		}

		GameOver = false;
		LastDropWasCombo = false;
		LastDropWasSuperCombo = false;
		NextVehicleCapacity = 0;
		GuyQueue = new List<Guy>();
		ColorCountersInQueue = new int[6];
		VehiclesFull = 0;
		VehiclesFullAndReadytoLeave = 0;
		VehiclesReadyForGOCheck = 0;
		FriendshipsInQueue = new List<int>[]{new List<int> (), new List<int> (), new List<int> (), new List<int> (), new List<int> (), new List<int> ()};

		GOObject.SetActive (false);
		ScoreToAdd = 0;
		SetScore(0);
		Level10Score = 0;

		if (GameManager.MusicIsOn ()) {
			MM.UnmuteBGMusic ();
		}

		if (IsPuzzleMode) {
			if (StartLevel > 1) {
				FriendsAllowedInInitializingQueue = true;
			}
			OctopusTime = false;
			Level = StartLevel - 1;
			SetScore (GameManager.GetHighscoreAt10Level (StartLevel));
			MovesUsedInCurrentLevel = 0;
			MovesToAdd= 0;
			Moves = 0;
			MovesLabel.text = string.Empty;
			LevelLabel.text = string.Empty;
			// Level is StartLevel - 1 here, so LevelUp only raises it and shows the level popup;
			// the vehicles come from the CreateThreeVehicles call below.
			LevelUp ();
		} else {
			FriendsAllowedInInitializingQueue = true;
			GameTime = CountdownStartValue;
			TotalTime = 0;

			TimeAlmostUp = false;
			TimeLabel.font = YellowTime;
			DisplayTime ();
			// Time modes wait for a new 3-2-1 countdown, which ResumeGame shows at the end of this
			// method.
			CountdownStarted = false;
		}
		InitializeGuyQueue ();
		CurrentVehicleColors[0] = -1;
		CurrentVehicleColors[1] = -1;
		CurrentVehicleColors[2] = -1;
		StartCoroutine (CreateThreeVehicles (1.0f));
		ResumeGame ();
	}

	/// <summary>
	/// Puzzle mode opens the results popup and tells it whether moves ran out (Moves exactly 0),
	/// time mode shows the score popup, and kids mode goes straight home.
	/// </summary>
	void ShowResults() {
		LevelKingPopup.gameObject.SetActive (false);
		NewHighscorePopup.gameObject.SetActive (false);
		ScorePopup.SetNewHighscore (Score);

		if (IsPuzzleMode) {
			var controller = goPopup.GetComponent<GOPopup>();

			bool outOfMoves;
			if (Moves == 0) {
				outOfMoves = true;
			} else {
				outOfMoves = false;
			}
			controller.SetupContent (outOfMoves, Score, Level);
			goPopup.SetActive (true);
		} else if (GameMode == "time") {
			ScorePopup.gameObject.SetActive (true);
		} else {
			GoHome ();
		}
	}

	void GoBackToResults() {
		ScorePopup.gameObject.SetActive (false);
		LevelPopup.SetActive (false);
		goPopup.SetActive (true);
	}

	void ShowScorePopup() {
		goPopup.SetActive (false);
		ScorePopup.gameObject.SetActive (true);
	}

	void ShowLevelPopup() {
		goPopup.SetActive (false);
		LevelPopup.SetActive (true);
	}

	/// <summary>
	/// Records the time played for the "15_min" achievement in time mode, sets HomeScene as the
	/// next scene and starts the fade, which Update then drives.
	/// </summary>
	public void GoHome() {
	
		if (GameMode == "time") {
			GameManager.EvaluateAchievement ("15_min", TotalTime);
		}
		GameManager.nextSceneToLoad = "HomeScene";
		InitializeFading ();
		playOtherScene = true;
	}

	public void SetFXVolume(float value) {
		SoundFXVolume = value;
	}
	public float GetFXVolume() {
		return SoundFXVolume;
	}
	public float GetOctopusDurationTime() {
		return OctopusDurationTime;
	}

	/// <summary>
	/// The "Moves" value is the new level's budget plus the moves left over.
	/// </summary>
	void SendAnalyticsCustomEventReachedLevel(int levelnr, int leftOverMoves)
	{
		var howManyMovesUsed = LevelSpecs.GetMovesForLevel(levelnr) + leftOverMoves;
		var startlevel = "L" + StartLevel;
		var name = "ReachedLevel";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Level", levelnr);
		analyticsParams.Add ("Moves", howManyMovesUsed);
		analyticsParams.Add ("Score", Score + ScoreToAdd);
		analyticsParams.Add ("Started_At_Level", startlevel);
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventWonPuzzleMode()
	{
		var startlevel = "L" + StartLevel;
		var name = "WonPuzzleMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Left_Moves", Moves);
		analyticsParams.Add ("Score", Score + ScoreToAdd);
		analyticsParams.Add ("Started_At_Level", startlevel);
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventGameOver()
	{
		var name = "GameOver";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Game_Mode", GameMode);
		Analytics.CustomEvent (name, analyticsParams);
	}

	/// <summary>
	/// Free seats are summed over the three lanes at the moment the game ends.
	/// </summary>
	void SendAnalyticsCustomEventGameOverPuzzleMode()
	{
		int freeSeats = Vehicles [0].FreeSeats () + Vehicles [1].FreeSeats () + Vehicles [2].FreeSeats ();
		var name = "GameOverPuzzleMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Level", Level);
		analyticsParams.Add ("Score", Score);
		analyticsParams.Add ("Free_Seats", freeSeats);
		analyticsParams.Add ("Out_Of_Moves", (Moves <= 0));
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventGameOverTimeMode()
	{
		var name = "GameOverTimeMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Spent_Time", TotalTime);
		analyticsParams.Add ("Score", Score);
		analyticsParams.Add ("Time_Was_Up", (GameTime <= 0));
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventGameOverKidsMode()
	{
		var name = "GameOverKidsMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Spent_Time", TotalTime);
		analyticsParams.Add ("Score", Score);
		analyticsParams.Add ("Time_Was_Up", (GameTime <= 0));
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventRestartedGame(bool interrupted)
	{
		var musicOn = GameManager.MusicIsOn ();
		var soundFXOn = GameManager.SoundIsOn();
		var name = "RestartedGame";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Game_Mode", GameMode);
		analyticsParams.Add ("Game_Interrupted", interrupted);
		analyticsParams.Add ("Music_On", musicOn);
		analyticsParams.Add ("SoundFX_On", soundFXOn);

		Analytics.CustomEvent (name, analyticsParams);
	}

	public void InterruptedGameMode()
	{
		if (GameMode == "puzzle") {
			SendAnalyticsCustomEventInterruptedPuzzleMode ();
		} else if (GameMode == "time"){
			SendAnalyticsCustomEventInterruptedTimeMode ();
		}
		if (GameMode == "kids") {
			SendAnalyticsCustomEventInterruptedKidsMode ();
		} 
	}

	/// <summary>
	/// During the octopus Level has already been raised by LevelUp, so the level played is Level -
	/// 1, and no vehicle seats are counted.
	/// </summary>
	void SendAnalyticsCustomEventInterruptedPuzzleMode()
	{
		int level;
		int freeSeats;
		if (OctopusTime) {
			freeSeats = 0;
			level = Level - 1;
		} else {
			freeSeats = Vehicles [0].FreeSeats () + Vehicles [1].FreeSeats () + Vehicles [2].FreeSeats ();
			level = Level;
		}

		var name = "InterruptedPuzzleMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Level", level);
		analyticsParams.Add ("Moves_Left", Moves);
		analyticsParams.Add ("Free_Seats", freeSeats);
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventInterruptedTimeMode()
	{
		var name = "InterruptedTimeMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Spent_Time", TotalTime);
		analyticsParams.Add ("Left_Time", GameTime);
		Analytics.CustomEvent (name, analyticsParams);
	}

	void SendAnalyticsCustomEventInterruptedKidsMode()
	{
		var name = "InterruptedKidsMode";
		var analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add ("Spent_Time", TotalTime);
		analyticsParams.Add ("Left_Time", GameTime);
		Analytics.CustomEvent (name, analyticsParams);
	}
	
	/// <summary>
	/// Raises the overlay alpha by 2 per second, about half a second from transparent, and then
	/// loads the "Empty" scene.
	/// </summary>
	void FadeOut() {
		if (Alpha < 1.0f) {
			GameManager.FadingOut = true;

			LoadingBG.color = new Color (LoadingColor.r, LoadingColor.g, LoadingColor.b, Alpha);
			Alpha += 2.0f * Time.deltaTime;
		} else {
			playOtherScene = false;

			GameManager.FadingOut = false;

			SceneManager.LoadScene ("Empty");
		}
	}

	/// <summary>
	/// Starts the fade from the overlay's current alpha; toggling the object off and on re-enables
	/// it on top.
	/// </summary>
	void InitializeFading() {
		playOtherScene = false;
		Alpha = LoadingBG.color.a;
		LoadingBG.gameObject.SetActive (false);
		LoadingBG.gameObject.SetActive (true);
	}
	/// <summary>
	/// Sets Level to 60 so that the next LevelUp goes to YouWinPuzzleMode, marks the run as
	/// cheated, and hides the button.
	/// </summary>
	void CheatBtnPressed(tk2dUIItem sender) {
		cheated = true;
		Level = 60;
		LevelLabel.text = Level.ToString ();
		sender.gameObject.SetActive (false);
	}
}
