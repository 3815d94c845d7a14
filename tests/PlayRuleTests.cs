/*
 * Each test drives a Session on a device of its own with text commands such as "wait", "click",
 * "drag" and "show", then reads the returned text as a Screen to check one rule of play. Groups
 * reduces the queue to one entry per group. PlayMoves picks each move with Session.NextMove and
 * leaves the dragging to its check. Every search loop has a fixed number of tries and waits
 * whenever no move can be made.
 */
using System.Linq;
using Xunit;

/// <summary>The rules of play, each on a device of its own, through the example's commands.</summary>
public class PlayRuleTests
{
	/// <summary>
	/// Base points by group size, from 0 to 6; a group of 3 earns 40, or 80 when it fills an empty
	/// vehicle (see the score assertion below).
	/// </summary>
	static readonly int[] BaseScore = { 0, 10, 25, 40, 60, 80, 120 };

	[Theory]
	[InlineData (47, "40")]
	[InlineData (60, "50")]
	public void StartFromLevel_OfferedAtHomeIsTheHighestLevelRoundedDownToTensBelow60 (int highest, string offered)
	{
		using var game = new Session ("highestLevelReached=" + highest);
		// With 47 stored the home screen offers 40, and with 60 it offers 50, so the offer stays
		// below the highest level reached.
		Assert.Equal (offered, new Screen (game.Do ("wait 1\nclick HomeScene PlayPuzzleMode\nshow")).Label ("LevelNr"));
	}

	/// <summary>The groups of the queue: the first place of each, its colour and its size.</summary>
	static (int Place, string Color, int Size)[] Groups (Screen screen)
	{
		// Only a group's first member has Position 1, so each group appears exactly once.
		return screen.Queue.Where (g => g.Position == 1).Select (g => (g.Place, g.Color, g.Size)).ToArray ();
	}

	[Fact]
	public void Friendship_GroupsOfOneColourJoinWhenTheGapBetweenThemCloses ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Puzzle");
		for (int tries = 0; tries < 40; tries++, screen = game.Look ()) {
			var groups = Groups (screen);
			for (int g = 1; g < groups.Length - 1; g++) {
				// If no ready lane fits, FirstOrDefault returns the default entry, which is
				// recognised by its null Kind.
				var lane = screen.Lanes.FirstOrDefault (l => l.State == "ready" && l.Color == groups [g].Color && l.Free >= groups [g].Size);
				// Only a middle group whose two neighbours share a colour leaves a gap that closes
				// when it is moved away.
				if (lane.Kind == null || groups [g - 1].Color != groups [g + 1].Color) continue;
				var after = Groups (new Screen (game.Do ("drag " + groups [g].Place + " " + lane.Lane + "\nwait 1\nshow")));
				// The joined group keeps the earlier group's place and adds the sizes, so groups
				// of 2 and 3 become one group of 5.
				Assert.Contains ((groups [g - 1].Place, groups [g - 1].Color, groups [g - 1].Size + groups [g + 1].Size), after);
				return;
			}
			// With no gap found, a move reshapes the queue; if no move is possible, time is
			// advanced instead.
			if (!game.Move ()) game.Do ("wait 0.5");
		}
		Assert.Fail ("no gap to close");
	}

	/// <summary>Plays the next moves, handing each with its group's size and whether it fills its empty vehicle at once.</summary>
	static void PlayMoves (Session game, int count, System.Action<int, bool, Screen> check)
	{
		for (int i = 0; i < count; i++) {
			Screen screen = game.Look ();
			string move = Session.NextMove (screen);
			// Waits count toward the move count, and play pauses while any lane shows an Octopus.
			if (move == null || screen.Lanes.Any (l => l.Kind == "Octopus")) {
				game.Do ("wait 0.5");
				continue;
			}
			// A move reads "place lane": the first token is the queue place and the second is the
			// lane number.
			int size = screen.Queue.First (g => g.Place == int.Parse (move.Split (' ') [0])).Size;
			var lane = screen.Lanes.First (l => l.Lane == int.Parse (move.Split (' ') [1]) && l.State == "ready");
			// The check must make the drag itself, or the next pass sees the same screen again.
			check (size, size == lane.Seats, screen);
		}
	}

	[Fact]
	public void ScoreAndBonusSeconds_GrowWithTheGroupAndDoubleWhenItFillsAnEmptyVehicle ()
	{
		// Bonus seconds, indexed by group size; a group of 4 gives 4 seconds, or 10 when it fills
		// its vehicle.
		int[] bonus = { 0, 0, 2, 3, 4, 5, 0 }, filledBonus = { 0, 0, 5, 7, 10, 12, 15 };
		using var game = new Session ();
		game.Start ("Time", 4);
		game.Do ("wait 3");
		var seen = new System.Collections.Generic.HashSet<string> ();
		PlayMoves (game, 14, (size, fills, screen) => {
			string look = size == 1 ? "Single" : fills ? "SuperCombo" : "Combo";
			Screen shown = new Screen (game.Do ("drag " + Session.NextMove (screen) + "\nwait 0.1\nshow"));
			Assert.Equal (size > 1, shown.Has ("ComboHighlight(ComboPoints " + look + ")"));
			Assert.Equal ((fills ? filledBonus : bonus) [size], int.Parse (shown.Label ("BonusSeconds") ?? "0"));
			// The later wait lets the score finish counting, and the difference is taken against
			// the screen from before the drag.
			Screen counted = new Screen (game.Do ("wait 1.7\nshow"));
			Assert.Equal (BaseScore [size] * (fills && size > 1 ? 2 : 1), int.Parse (counted.Label ("Score")) - int.Parse (screen.Label ("Score")));
			seen.Add (look);
		});
		// All three looks, Single, Combo and SuperCombo, must appear within the 14 moves.
		Assert.Equal (3, seen.Count);
	}

	[Fact]
	public void NoSpaceLeft_EndsATimeGameBeforeTheClock ()
	{
		using var game = new Session ();
		Screen screen = game.Start ("Time", 36);
		for (int i = 0; i < 80 && !screen.Has ("GameOver"); i++, screen = game.Look ()) {
			// Deliberately bad moves fill the lanes until no space is left.
			if (!game.Move (worst: true)) game.Do ("wait 0.5");
		}
		Assert.True (screen.Has ("GameOver") && int.Parse (screen.Label ("Time")) > 0);
		Assert.Contains ("TROTZDEM KEIN PLATZ", game.Log.ToString ());
		Assert.Contains ("Time_Was_Up=False", game.Log.ToString ());
	}
}
