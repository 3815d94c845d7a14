using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The game as the README starts it: the example in a process of its own, on a device (a PlayerPrefs
/// file) of its own, fed commands; or, where a test must reach inside, the example in this process.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string Prefs = Path.GetTempFileName ();
	readonly Process process;
	/// <summary>All that the game printed.</summary>
	public readonly StringBuilder Log = new StringBuilder ();
	static bool startedHere;

	public Session (string prefs = "", string lang = "en_US.UTF-8", bool inProcess = false)
	{
		File.WriteAllText (Prefs, prefs.Replace (' ', '\n'));
		if (inProcess) {
			if (startedHere) throw new InvalidOperationException ("one engine a process");
			startedHere = true;
			Environment.SetEnvironmentVariable ("PLAYERPREFS", Prefs);
			Capture (Program.Start);
			return;
		}
		var info = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "Example.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true
		};
		info.Environment ["PLAYERPREFS"] = Prefs;
		info.Environment ["LANG"] = lang;
		process = Process.Start (info);
	}

	/// <summary>Runs the commands and returns what the game printed.</summary>
	public string Do (string commands)
	{
		string output = Run (commands);
		Log.Append (output);
		return output;
	}

	string Run (string commands)
	{
		if (process == null) return Capture (() => { foreach (string line in commands.Split ('\n')) Program.Execute (line); });
		process.StandardInput.WriteLine (commands.Trim () + "\nwait 0");
		var output = new StringBuilder ();
		for (string line = process.StandardOutput.ReadLine (); line != "> wait 0"; line = process.StandardOutput.ReadLine ()) {
			if (line == null) throw new InvalidOperationException ("the game stopped:\n" + output);
			output.AppendLine (line);
		}
		return output.ToString ();
	}

	static string Capture (Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		try { action (); } finally { Console.SetOut (console); }
		return output.ToString ();
	}

	public Screen Look () { return new Screen (Do ("show")); }

	/// <summary>Starts a game in a mode ("Puzzle", "Time", "Kids"), past the tutorial, with its vehicles ready.</summary>
	public Screen Start (string mode, int seed = 1)
	{
		Screen screen = new Screen (Do ("seed " + seed + "\nclick HomeScene Play" + mode + "Mode\nwait 2\nshow"));
		if (screen.Has ("Tutorial")) Do ("click GameScene TutorialFinished\nclick Tutorial HideMe");
		return new Screen (Do ("wait 5\nshow"));
	}

	/// <summary>
	/// "PLACE LANE": the first guy of a queue group and a ready vehicle of its colour with room for
	/// it, the one that seats most guys over the next three moves, counting the friendships that
	/// closing a gap makes; the octopus takes the mission's colour first. Null when none fits.
	/// </summary>
	public static string NextMove (Screen screen, bool worst = false)
	{
		var groups = screen.Queue.Where (g => g.Position == 1).Select (g => (g.Color, g.Size, g.Place)).ToList ();
		var lanes = screen.Lanes.Where (l => l.State == "ready").ToList ();
		if (lanes.Any (l => l.Kind == "Octopus")) {
			string mission = (screen.Labels.GetValueOrDefault ("MissionAmount") ?? "").ToLower ();
			return groups.OrderByDescending (g => mission.Contains ("{" + g.Color)).ThenByDescending (g => g.Size)
				.Select (g => g.Place + " 1").FirstOrDefault ();
		}
		(int seats, string move) best = (0, null);
		for (int g = 0; g < groups.Count; g++) {
			foreach (var lane in lanes.Where (l => l.Color == groups [g].Color && l.Free >= groups [g].Size)) {
				int seats = groups [g].Size + Seats (Without (groups, g), lanes.Select (l => (l.Color, l.Free - (l == lane ? groups [g].Size : 0))).ToList (), 2);
				if (best.move == null || (worst ? seats < best.seats : seats > best.seats)) best = (seats, groups [g].Place + " " + lane.Lane);
			}
		}
		return best.move;
	}

	static int Seats (List<(string Color, int Size, int Place)> groups, List<(string Color, int Free)> lanes, int depth)
	{
		int best = 0;
		for (int g = 0; depth > 0 && g < groups.Count; g++) {
			int lane = lanes.FindIndex (l => l.Color == groups [g].Color && l.Free >= groups [g].Size);
			if (lane < 0) continue;
			var after = lanes.ToList ();
			after [lane] = (after [lane].Color, after [lane].Free - groups [g].Size);
			best = Math.Max (best, groups [g].Size + Seats (Without (groups, g), after, depth - 1));
		}
		return best;
	}

	/// <summary>The queue's groups once group g has gone: the groups on either side of it join when their colours match.</summary>
	static List<(string Color, int Size, int Place)> Without (List<(string Color, int Size, int Place)> groups, int g)
	{
		var after = groups.ToList ();
		after.RemoveAt (g);
		if (g > 0 && g < after.Count && after [g - 1].Color == after [g].Color) {
			after [g - 1] = (after [g].Color, after [g - 1].Size + after [g].Size, after [g - 1].Place);
			after.RemoveAt (g);
		}
		return after;
	}

	/// <summary>Drags the next move's group into its vehicle; false when none fits.</summary>
	public bool Move (bool worst = false)
	{
		string move = NextMove (Look (), worst);
		if (move != null) Do ("drag " + move + "\nwait 0.3");
		return move != null;
	}

	/// <summary>Moves until the level label shows the next level, the game is over or won.</summary>
	public Screen PlayLevel ()
	{
		Screen screen = Look ();
		string level = screen.Label ("Level");
		for (int tries = 0; tries < 200 && screen.Label ("Level") == level && !screen.Has ("GameOver") && !screen.Has ("YouWin"); tries++) {
			if (!Move ()) Do ("wait 0.5");
			screen = Look ();
		}
		return screen;
	}

	public void Dispose ()
	{
		if (process != null) {
			process.StandardInput.Close ();
			process.WaitForExit ();
		}
		File.Delete (Prefs);
	}
}

/// <summary>What the example's show command printed.</summary>
public class Screen
{
	public string Scene;
	public List<string> Objects = new List<string> ();
	public Dictionary<string, string> Labels = new Dictionary<string, string> ();
	public List<(int Place, string Color, int Position, int Size)> Queue = new List<(int, string, int, int)> ();
	public List<(int Lane, string Color, string Kind, int Free, int Seats, string State)> Lanes = new List<(int, string, string, int, int, string)> ();
	public string Crabs = "", Music = "";
	public readonly string Text;

	public Screen (string text)
	{
		Text = text;
		foreach (string line in text.Split ('\n').Select (l => l.TrimEnd ())) {
			string[] parts = line.Split (": ", 2);
			string[] words = line.Split (' ');
			switch (parts [0]) {
			case "scene": Scene = parts [1]; break;
			case "objects": Objects = parts [1].Split (", ").ToList (); break;
			case "labels": Labels = parts [1].Split (", ").Where (l => l.Contains ('=')).ToDictionary (l => l.Split ('=') [0], l => l.Split ('=', 2) [1]); break;
			case "crabs": Crabs = parts [1]; break;
			case "music": Music = parts [1]; break;
			case "queue":
				foreach (string guy in words.Skip (1)) {
					string[] f = guy.Split (':', '(', '/', ')');
					Queue.Add ((int.Parse (f [0]), f [1], f.Length > 2 ? int.Parse (f [2]) : 1, f.Length > 2 ? int.Parse (f [3]) : 1));
				}
				break;
			default:
				if (line.StartsWith ("lane ")) {
					bool octopus = words [2] == "Octopus";
					string[] load = words [octopus ? 3 : 4].Split ('/');
					Lanes.Add ((int.Parse (words [1].TrimEnd (':')), octopus ? "" : words [2], words [octopus ? 2 : 3],
						load [1] == "any" ? (load [0] == "0" ? 99 : 0) : int.Parse (load [1]) - int.Parse (load [0]),
						load [1] == "any" ? 0 : int.Parse (load [1]), words.Last ()));
				}
				break;
			}
		}
	}

	/// <summary>Whether the object is on screen (at the top level).</summary>
	public bool Has (string name) { return Objects.Any (o => o == name || o.StartsWith (name + "(")); }

	/// <summary>A label's text, without the {font} that follows it.</summary>
	public string Label (string name) { return Labels.TryGetValue (name, out string text) ? text.Split ('{') [0] : null; }
}
