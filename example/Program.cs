// The engine's part, second half: loads HomeScene, runs the frames (30 a second) and turns the typed
// commands into touches and button presses. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>
	/// Indexed by colorNumber; the order must match Scenes.Colors, which numbers the prefabs, or
	/// show prints the wrong colour.
	/// </summary>
	static readonly string[] ColorNames = { "blue", "green", "pink", "purple", "red", "yellow" };

	public static void Main ()
	{
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) Execute (line);
	}

	/// <summary>Registers the scenes and prefabs and loads HomeScene.</summary>
	public static void Start ()
	{
		// The invariant culture makes 'wait 1.5' parse and volumes print with a dot even when the
		// device language is German.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register ();
		SceneManager.LoadScene ("HomeScene");
		// The scene is built at the end of the first frame; its Start and first Update come in the second.
		Engine.Frame ();
		Engine.Frame ();
	}

	public static void Execute (string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words [0].StartsWith ("#")) return;
		Console.WriteLine ("> " + line.Trim ());
		try {
			Command (words);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine ("usage: seed N | wait S | click OBJECT METHOD [SENDER] | tap I | drag I L | throw I | show");
		}
	}

	static void Command (string[] words)
	{
		switch (words [0]) {
		case "seed":
			// Reseeds the game's one generator, so the same seed and the same commands repeat a
			// run.
			UnityEngine.Random.seed = int.Parse (words [1]);
			break;
		case "wait":
			// Seconds to frames at 30 a second, rounded: 'wait 1.1' runs 33 frames, 'wait 0.5' 15.
			Frames ((int)Math.Round (double.Parse (words [1]) * 30));
			break;
		case "click":
			GameObject target = GameObject.Find (words [1]), sender = words.Length > 3 ? GameObject.Find (words [3]) : target;
			if (target == null || sender == null) {
				Console.WriteLine ("no active object named " + (target == null ? words [1] : words [3]));
			} else if (words.Length > 3) {
				// Only with a fourth word does the method get an argument, the sender's
				// tk2dUIItem.
				target.SendMessage (words [2], sender.GetComponent<tk2dUIItem> ());
			} else {
				target.SendMessage (words [2]);
			}
			Frames (1);
			break;
		case "tap":
			// A one-place path: the drag loop runs zero times and the finger lifts where it
			// pressed.
			Touch (int.Parse (words [1]), position => new [] { position });
			break;
		case "drag":
			Vehicle vehicle = All<Vehicle> ().LastOrDefault (v => v.laneNumber == int.Parse (words [2]) && !v.IsLeaving);
			// The drag path has twelve points at step/10 of the way to the vehicle: step 5 is
			// halfway, and steps 10 to 12 all sit on the vehicle because Lerp clamps.
			if (vehicle == null) Console.WriteLine ("no vehicle on lane " + words [2]);
			else Touch (int.Parse (words [1]), position => Enumerable.Range (1, 12).Select (step =>
				Vector3.Lerp (position, vehicle.transform.position, step / 10f)).ToArray ());
			break;
		case "throw":
			// An upward flick: one drag frame 10 above the guy, then the lift 40 above.
			Touch (int.Parse (words [1]), position => new [] { position + new Vector3 (0f, 10f, 0f), position + new Vector3 (0f, 40f, 0f) });
			break;
		case "show":
			Show ();
			break;
		default:
			throw new FormatException ();
		}
	}

	static void Frames (int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame ();
	}

	static IEnumerable<T> All<T> ()
	{
		return Engine.ActiveObjects ().Select (o => o.GetComponent<T> ()).Where (c => c != null);
	}

	/// <summary>
	/// Touches the guy at queue place I where he stands, moves the finger through the given places,
	/// a frame each, and lifts it at the last.
	/// </summary>
	static void Touch (int place, Func<Vector3, Vector3[]> moves)
	{
		Guy guy = All<Guy> ().FirstOrDefault (g => !g.seated && g.targetWayPointID == 24 - place);
		if (guy == null) {
			Console.WriteLine ("no guy at place " + place);
			return;
		}
		Input.mousePosition = guy.transform.position;
		guy.gameObject.SendMessage ("OnMouseDown");
		Frames (1);
		Vector3[] path = moves (Input.mousePosition);
		// All points but the last are drag points, a frame each; once the guy is seated the drags
		// stop but the frames still run.
		for (int i = 0; i < path.Length - 1; i++) {
			Input.mousePosition = path [i];
			if (!guy.seated) guy.gameObject.SendMessage ("OnMouseDrag");
			Frames (1);
		}
		Input.mousePosition = path [path.Length - 1];
		guy.gameObject.SendMessage ("OnMouseUp");
		Frames (1);
	}

	/// <summary>The active children of a top-level object, in brackets; a path's waypoints are left out.</summary>
	static string Children (GameObject parent)
	{
		// GetComponentsInChildren includes the parent's own Transform and grandchildren, so only
		// direct children are kept.
		List<string> names = parent.GetComponentsInChildren<Transform> ().Where (t => t.parent == parent.transform).Select (t => t.gameObject.name).ToList ();
		return names.Count == 0 || parent.GetComponent<EditorPathScript> () != null ? "" : "(" + string.Join (" ", names) + ")";
	}

	/// <summary>Prints the screen: scene, active top-level objects, labels, queue, lanes, crabs and music.</summary>
	static void Show ()
	{
		List<GameObject> active = Engine.ActiveObjects ().ToList ();
		Console.WriteLine ("scene: " + Engine.Scene);
		// Top-level objects only, and guys and vehicles are left out since the queue and lane
		// lines list them.
		Console.WriteLine ("objects: " + string.Join (", ", active.Where (o => o.transform.parent == null && o.GetComponent<Guy> () == null
			&& o.GetComponent<Vehicle> () == null).Select (o => o.name + Children (o))));
		Console.WriteLine ("labels: " + string.Join (", ", All<tk2dTextMesh> ().Where (l => l.text != "").Select (l => l.gameObject.name + "=" + l.text + (l.font != null ? "{" + l.font.name + "}" : ""))));
		List<Guy> queue = All<Guy> ().Where (g => !g.seated).OrderByDescending (g => g.targetWayPointID).ToList ();
		if (queue.Count > 0) {
			// A grouped guy prints as place:colour(k/n): the second of three, red, at place 2 is
			// 2:red(2/3).
			Console.WriteLine ("queue: " + string.Join (" ", queue.Select (g => (24 - g.targetWayPointID) + ":" + ColorNames [g.colorNumber]
				+ (g.GetFriendsAmount () > 0 ? "(" + (g.GetPositionInGroup () + 1) + "/" + (g.GetFriendsAmount () + 1) + ")" : ""))));
		}
		foreach (Vehicle v in All<Vehicle> ()) {
			// A capacity of 0 prints as any; leaving is checked before ready, e.g. lane 2: red Cat
			// 3/6 ready.
			Console.WriteLine ("lane " + v.laneNumber + ": " + (v is Octopus ? "" : ColorNames [v.colorNumber] + " ") + v.VehicleKind + " "
				+ v.passengersOnBoard + "/" + (v.GetMaxPassengerCount () == 0 ? "any" : v.GetMaxPassengerCount ().ToString ())
				+ (v.IsLeaving ? " leaving" : v.IsReady () ? " ready" : " entering"));
		}
		List<Crab> crabs = All<Crab> ().ToList ();
		if (crabs.Count > 0) {
			Console.WriteLine ("crabs: " + string.Join (" ", crabs.Select (c => c.skeletonAnimation.state.GetCurrent (0) == null ? "-" : c.skeletonAnimation.state.GetCurrent (0).animation.name)));
		}
		GameObject music = GameObject.Find ("GameMusic");
		if (music != null) {
			AudioSource source = music.GetComponent<AudioSource> ();
			// The format drops trailing zeros: volume 1 prints as 1, 0.5 as 0.5.
			Console.WriteLine ("music: " + (source.isPlaying && source.clip != null ? source.clip.name : "none") + ", volume " + source.volume.ToString ("0.##"));
		}
	}
}
