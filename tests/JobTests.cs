/*
 * Plays each game feature end to end on a device of its own: a Session starts with stored
 * preferences and a device language, Do sends it command lines and returns what they print, and
 * Screen reads a show printout into scene, objects, labels, queue, lanes, crabs and music. Log
 * keeps everything printed so far, and some tests end one Session and open another on the
 * preferences file the first wrote, to check what lasts.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>One test a job, each on a device of its own, through the example's commands.</summary>
public class JobTests
{
	/// <summary>
	/// A missing label reads as 0: N(null) is 0, N("6") is 6.
	/// </summary>
	static int N (string text) { return int.Parse (text ?? "0"); }

	[Fact]
	public void Start_HomeSceneOpensWithTheModeButtonsAndMusic ()
	{
		using var game = new Session ();
		Screen home = new Screen (game.Do ("show"));
		Assert.Equal ("HomeScene", home.Scene);
		Assert.True (home.Has ("ModeButtons") && !home.Has ("StartFromButtons") && !home.Has ("ParentalGate"));
		Assert.Contains ("Title(TitleEN)", home.Objects);
		// Volume 1 prints as 1, since show drops trailing zeros.
		Assert.Equal ("HomeMusic, volume 1", home.Music);
	}

	[Fact]
	public void Puzzle_DragThrowAndDoubleTapSeatGuysAndThreeFullVehiclesClearTheLevel ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Puzzle");
		Assert.Equal (("1", "6"), (screen.Label ("Level"), screen.Label ("Moves")));
		// Each gesture fills {0} with the queue place and {1} with the lane from NextMove, e.g. "3
		// 1" gives drag 3 1; throw and tap use only the place, and the tap pair is a double tap.
		foreach (string gesture in new [] { "drag {0} {1}", "throw {0}", "tap {0}\ntap {0}" }) {
			string[] move = Session.NextMove (screen).Split (' ');
			Screen after = new Screen (game.Do (string.Format (gesture, move [0], move [1]) + "\nwait 1\nshow"));
			// Every gesture spends one move and raises the score.
			Assert.Equal (N (screen.Label ("Moves")) - 1, N (after.Label ("Moves")));
			Assert.True (N (after.Label ("Score")) > N (screen.Label ("Score")));
			screen = after;
		}
		screen = game.PlayLevel ();
		Assert.Equal ("2", screen.Label ("Level"));
		// The new-level popup adds the level's moves to those left over, and one second later
		// Moves shows the sum.
		Assert.Equal (N (screen.Label ("NewMoves")) + N (screen.Label ("LeftOverMoves")), N (screen.Label ("Sum")));
		Assert.Equal (screen.Label ("Sum"), new Screen (game.Do ("wait 1\nshow")).Label ("Moves"));
	}

	[Fact]
	public void PuzzleFromALaterLevel_StartsThereWithItsStoredScoreAndExtraMoves ()
	{
		// Stored preferences as space-separated key=value pairs, for a device that has played
		// before.
		using var game = new Session ("highestLevelReached=23 highscoreAtLevel10=100 highscoreAtLevel20=450 watchedPuzzleTutorial=1");
		Screen home = new Screen (game.Do ("wait 1\nclick HomeScene PlayPuzzleMode\nshow"));
		Assert.True (home.Has ("StartFromButtons") && !home.Has ("ModeButtons"));
		Screen screen = new Screen (game.Do ("click HomeScene PlayPuzzleModeFromLevelX\nwait 7\nshow"));
		// Starts at level 20, below the highest reached, 23, with level 20's stored score.
		Assert.Equal (("20", "450", "8"), (screen.Label ("Level"), screen.Label ("Score"), screen.Label ("Moves")));
	}

	[Fact]
	public void OctopusBonus_TakesAnyGroupForEightSecondsAndTheMissionGivesAMove ()
	{
		using var game = new Session ();
		game.Start ("Puzzle", 4);
		for (int level = 1; level <= 3; level++) game.PlayLevel ();
		// The whole log is searched, since the octopus and its mission come and go between shows.
		Assert.Contains ("lane 1: Octopus", game.Log.ToString ());
		Assert.Contains ("Analytics OctopusMission: Accomplished=True", game.Log.ToString ());
		Assert.Contains ("OctoBonusMoves=+1", game.Log.ToString ());
		Assert.Equal ("4", game.Look ().Label ("Level"));
	}

	[Fact]
	public void PuzzleGameOver_ShowsLevelKingNewHighscoreAndResultsThenReplays ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Puzzle", 2);
		while (!screen.Has ("GameOver")) screen = game.PlayLevel ();
		string level = screen.Label ("Level"), score = screen.Label ("Score");
		// 1.1 seconds on, the LevelKing label shows the last level; 3.2 seconds after that the new
		// highscore shows.
		Assert.Equal (level, new Screen (game.Do ("wait 1.1\nshow")).Label ("LevelKingNr"));
		Assert.True (new Screen (game.Do ("wait 3.2\nshow")).Has ("NewHighscore"));
		Screen results = new Screen (game.Do ("click GameScene ShowResults\nshow"));
		Assert.Equal ((score, level), (results.Label ("ResultScore"), results.Label ("ResultLevel")));
		// Out of moves, so NoMoreSpace stays hidden.
		Assert.Contains ("GOPopup(ResultScore ResultLevel OutOfMoves)", results.Objects);
		Screen replay = new Screen (game.Do ("click GameScene ReplayPressedAfterGO\nwait 5\nshow"));
		// Replay begins again at level 1, score 0, six moves.
		Assert.Equal (("1", "0", "6"), (replay.Label ("Level"), replay.Label ("Score"), replay.Label ("Moves")));
	}

	[Fact]
	public void PuzzleWon_TheCheatButtonMakesThisLevelTheLastAndClearingItShowsYouWin ()
	{
		using var game = new Session ();
		game.Start ("Puzzle");
		// CheatBtn as the sender, so the game gets that object's tk2dUIItem.
		Screen screen = new Screen (game.Do ("click GameScene CheatBtnPressed CheatBtn\nshow"));
		Assert.True (screen.Label ("Level") == "60" && !screen.Has ("CheatBtn"));
		screen = game.PlayLevel ();
		Assert.True (screen.Has ("YouWin") && !screen.Has ("PauseBtn"));
		Assert.Contains ("crabs: danceLeft danceLeft", screen.Text);
	}

	[Fact]
	public void TimeMode_CountsDownAddsBonusSecondsReplacesVehiclesAndEndsWithTheResults ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Time");
		Assert.Contains ("CountdownText=", screen.Text);
		// Three seconds of countdown later the clock shows the full 60.
		Assert.Equal ("60", new Screen (game.Do ("wait 3\nshow")).Label ("Time"));
		for (int i = 0; i < 15; i++) {
			// Move reports false when it finds no move; half a second then lets new vehicles come
			// in.
			if (!game.Move ()) game.Do ("wait 0.5");
		}
		Assert.Contains ("BonusSeconds=+", game.Log.ToString ());
		Assert.Contains (" leaving", game.Log.ToString ());
		// 120 seconds outlasts the clock even with bonus seconds added.
		screen = new Screen (game.Do ("wait 120\nshow"));
		Assert.True (screen.Has ("GameOver") && screen.Label ("Time") == "0");
		Assert.Contains ("Nicht lange genug durchgehalten", game.Log.ToString ());
		Screen results = new Screen (game.Do ("click GameScene ShowResults\nshow"));
		// On a fresh device the only score ranks first.
		Assert.Equal (screen.Label ("Score"), results.Label ("Rank1"));
	}

	[Fact]
	public void KidsMode_RunsFiveMinutesAndEachVehicleTakesOneGroup ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Kids", 3);
		Assert.True (screen.Lanes.All (l => l.Free == 99));
		screen = new Screen (game.Do ("wait 2.5\nshow"));
		Assert.Equal ("300", screen.Label ("Time"));
		string move = Session.NextMove (screen);
		Screen after = new Screen (game.Do ("drag " + move + "\nwait 0.8\nshow"));
		// The lane is the second word of the move; that vehicle leaves after taking one group.
		Assert.Equal ("leaving", after.Lanes.First (l => l.Lane == int.Parse (move.Split (' ') [1])).State);
		Assert.True (new Screen (game.Do ("wait 300\nshow")).Has ("GameOver"));
		Assert.Equal ("HomeScene", new Screen (game.Do ("click GameScene ShowResults\nwait 2\nshow")).Scene);
	}

	[Fact]
	public void PauseStopsTheClockResumeGoesOnRestartBeginsAgainAndHomeLeaves ()
	{
		using var game = new Session ();
		game.Start ("Time");
		string time = new Screen (game.Do ("wait 4\nshow")).Label ("Time");
		Screen paused = new Screen (game.Do ("click GameScene ShowPausePopup\nwait 5\nshow"));
		Assert.True (paused.Has ("PausePopup") && paused.Label ("Time") == time);
		// The five paused seconds did not count: two seconds of play take two off.
		Assert.Equal (N (time) - 2, N (new Screen (game.Do ("click GameScene ResumeGame\nwait 2\nshow")).Label ("Time")));
		Screen restarted = new Screen (game.Do ("click GameScene ShowPausePopup\nclick GameScene ReplayPressedFromPause\nshow"));
		// Restarting from pause resets the clock and closes the popup.
		Assert.True (restarted.Label ("Time") == "60" && !restarted.Has ("PausePopup"));
		string home = game.Do ("click GameScene ShowPausePopup\nclick GameScene InterruptedGameMode\nclick GameScene GoHome\nwait 2\nshow");
		Assert.Contains ("Analytics InterruptedTimeMode", home);
		Assert.Equal ("HomeScene", new Screen (home).Scene);
	}

	[Fact]
	public void Highscores_KeepTheFiveBestOnTheDeviceAndHighlightTheNewOne ()
	{
		// Two stored ranks, 900 and 20; a score between them goes in second, so Rank1 is 900,
		// Rank2 the new one highlighted, and 20 moves down to Rank3.
		string prefs = "highscoreTimeRank0=900 highscoreTimeRank1=20 highestLevelReached=12 watchedTimeTutorial=1";
		using (var game = new Session (prefs)) {
			game.Start ("Time");
			for (int i = 0; i < 4; i++) game.Move ();
			Screen results = new Screen (game.Do ("wait 80\nclick GameScene ShowResults\nshow"));
			Assert.Equal ("900{DefaultScoreFont}", results.Labels ["Rank1"]);
			Assert.EndsWith ("{HighlightedScoreFont}", results.Labels ["Rank2"]);
			Assert.Equal ("20", results.Label ("Rank3"));
			// The preferences file, one pair a line, becomes the next session's start, showing the
			// ranks were stored.
			prefs = File.ReadAllText (game.Prefs).Replace ('\n', ' ');
		}
		using (var game = new Session (prefs)) {
			Screen home = new Screen (game.Do ("wait 1\nclick HomeScene ShowScorePopup\nclick ScorePopup SwitchToTimeMode\nshow"));
			Assert.Equal (("900", "20"), (home.Label ("Rank1"), home.Label ("Rank3")));
			Assert.Equal ("12", new Screen (game.Do ("click ScorePopup HideMe\nclick HomeScene ShowLevelPopup\nshow")).Label ("HighestLevel"));
		}
	}

	[Fact]
	public void Tutorial_IsShownTheFirstTimeInEachMode ()
	{
		using var game = new Session ();
		Screen first = new Screen (game.Do ("click HomeScene PlayPuzzleMode\nwait 3\nshow"));
		Assert.True (first.Has ("Tutorial") && first.Queue.Count == 0 && first.Music == "PuzzleModeMusicClip, volume 1");
		Assert.NotEmpty (new Screen (game.Do ("click GameScene TutorialFinished\nclick Tutorial HideMe\nwait 5\nshow")).Queue);
		Screen again = new Screen (game.Do ("click GameScene GoHome\nwait 2\nclick HomeScene PlayPuzzleMode\nwait 3\nshow"));
		Assert.True (!again.Has ("Tutorial") && again.Queue.Count > 0);
		Assert.True (new Screen (game.Do ("click GameScene GoHome\nwait 2\nclick HomeScene PlayTimeMode\nwait 3\nshow")).Has ("Tutorial"));
	}

	[Fact]
	public void Music_TheButtonSwitchesItAndTheSettingAndTheMusicObjectLast ()
	{
		string prefs;
		using (var game = new Session ()) {
			// The music button mutes to volume 0.
			Assert.Equal ("HomeMusic, volume 0", new Screen (game.Do ("click MusicBtn Switch\nwait 1\nshow")).Music);
			Screen inGame = game.Start ("Puzzle");
			// GameMusic outlives the scene change, still first among the top-level objects and
			// still muted.
			Assert.Equal (("GameMusic", "HomeMusic, volume 0"), (inGame.Objects [0], inGame.Music));
			prefs = File.ReadAllText (game.Prefs).Replace ('\n', ' ');
		}
		using (var game = new Session (prefs)) {
			Screen home = new Screen (game.Do ("wait 1\nshow"));
			Assert.True (home.Has ("MusicBtn(Slash)") && home.Music == "HomeMusic, volume 0");
			Assert.Equal ("HomeMusic, volume 1", new Screen (game.Do ("click MusicBtn Switch\nwait 2\nshow")).Music);
		}
	}

	/// <summary>The gate's code names button colours: button 0 is red, 1 green, 2 blue.</summary>
	static string Code (Screen gate, int wrongAt = -1)
	{
		string[] colors = { "Red", "Green", "Blue" };
		// The PinCode label names colours joined by " - "; each becomes a click on its button, and
		// wrongAt shifts that one press to the next button, e.g. Red at 0 presses Btn1 instead of
		// Btn0.
		return string.Join ("\n", gate.Label ("PinCode").Split (" - ").Select ((color, i) =>
			"click ParentalGate Btn" + ((System.Array.IndexOf (colors, color) + (i == wrongAt ? 1 : 0)) % 3) + "Clicked"));
	}

	[Fact]
	public void ParentalGate_TheRightCodeOpensFacebookAndGooglePlayAWrongPressCloses ()
	{
		using var game = new Session ();
		Screen gate = new Screen (game.Do ("wait 1\nclick HomeScene FBBtnClicked\nshow"));
		string wrong = game.Do (Code (gate, 0) + "\nshow");
		// A wrong press opens nothing and closes the gate.
		Assert.DoesNotContain ("OpenURL", wrong);
		Assert.False (new Screen (wrong).Has ("ParentalGate"));
		gate = new Screen (game.Do ("click HomeScene FBBtnClicked\nshow"));
		Assert.Contains ("OpenURL https://www.facebook.com/", game.Do (Code (gate)));
		gate = new Screen (game.Do ("click HomeScene GCBtnClicked\nshow"));
		Screen popup = new Screen (game.Do (Code (gate) + "\nshow"));
		// The right code after GCBtn opens the popup signed out.
		Assert.True (popup.Has ("GooglePlayPopup(LoginBtn)") && !popup.Has ("ParentalGate"));
	}

	[Fact]
	public void GooglePlayPopup_SignsInShowsLeaderboardsAndAchievementsAndSignsOut ()
	{
		using var game = new Session ();
		Screen gate = new Screen (game.Do ("wait 1\nclick HomeScene GCBtnClicked\nshow"));
		game.Do (Code (gate));
		Assert.True (new Screen (game.Do ("click GooglePlayPopup Login\nshow")).Has ("GooglePlayPopup(LoggedInBtns)"));
		string shown = game.Do ("click GooglePlayPopup ShowLeaderBoards\nclick GooglePlayPopup ShowAchievements");
		Assert.Contains ("Leaderboards:", shown);
		Assert.Contains ("Achievements:", shown);
		Assert.True (new Screen (game.Do ("click GooglePlayPopup Logout\nshow")).Has ("GooglePlayPopup(LoginBtn)"));
	}

	[Fact]
	public void AchievementsAndLeaderboards_AreCountedAndReportedWhenSignedIn ()
	{
		// 99 of each colour sent off, so one more guy of any colour makes 100.
		string counts = string.Join (" ", new [] { "blue", "green", "pink", "purple", "red", "yellow" }.Select (c => c + "GuysSentOff=99 100_" + c + "_guys=0"));
		using var game = new Session (counts + " watchedTimeTutorial=1");
		game.Do ("wait 1\nclick HomeScene GCBtnClicked");
		// Signs in and closes the popup before the game starts.
		game.Do (Code (game.Look ()) + "\nclick GooglePlayPopup Login\nclick GooglePlayPopup HideMe");
		game.Start ("Time");
		for (int i = 0; i < 6; i++) {
			if (!game.Move ()) game.Do ("wait 0.5");
		}
		string end = game.Do ("wait 90");
		Assert.Contains ("Leaderboard LEADERBOARD_TIME_ID", end);
		Assert.Contains ("Achievement ACHIEVEMENT_100_", end);
		string prefs = File.ReadAllText (game.Prefs);
		Assert.Matches ("_guys=1", prefs);
		Assert.Matches ("SentOff=1\n", prefs);
	}

	[Fact]
	public void Analytics_EventsArePrintedAsTheyAreSent ()
	{
		using var game = new Session ();
		game.Start ("Puzzle");
		string log = game.Log.ToString ();
		Assert.Contains ("Analytics StartedGame: Game_Mode=puzzle, Music_On=True, SoundFX_On=True", log);
		Assert.Contains ("Analytics ReachedLevel: Level=1, Moves=6, Score=0, Started_At_Level=L1", log);
	}

	[Fact]
	public void Localisation_FollowsTheDeviceLanguage ()
	{
		// lang sets the device language that the localisation follows.
		using (var game = new Session (lang: "de_DE.UTF-8")) {
			Screen home = new Screen (game.Do ("wait 1\nclick HomeScene FBBtnClicked\nshow"));
			Assert.True (home.Has ("Title(TitleDE)"));
			Assert.Matches ("^(Rot|Grün|Blau) - ", home.Label ("PinCode"));
			game.Start ("Puzzle");
			game.PlayLevel ();
			// The Woe popup's wording comes out in German.
			Assert.Matches ("Wording=(Spektakulär|Klasse|Juhuu|Hurra|Wow)!", game.Log.ToString ());
		}
		using (var game = new Session (lang: "ko_KR.UTF-8")) {
			Assert.True (new Screen (game.Do ("wait 1\nshow")).Has ("Title(TitleKO)"));
		}
	}

	[Fact]
	public void CrabsReactAndHighlightsShowThemselvesForAMoment ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Puzzle");
		Screen after = new Screen (game.Do ("drag " + Session.NextMove (screen) + "\nwait 0.6\nshow"));
		Assert.Matches ("danceLeft|cheerLeft", after.Crabs);
		// Up to 30 moves, stopping once the friendship highlight has appeared.
		for (int i = 0; i < 30 && !game.Log.ToString ().Contains ("FriendshipHighlight"); i++) {
			if (!game.Move ()) game.Do ("wait 0.5");
		}
		Assert.Contains ("FriendshipHighlight", game.Log.ToString ());
		// Gone 1.5 seconds later, its clip having hidden it at one.
		Assert.False (new Screen (game.Do ("wait 1.5\nshow")).Has ("FriendshipHighlight"));
	}
}
