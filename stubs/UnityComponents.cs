// Stand-in for Unity's built-in components and services (UnityEngine): renderers, colliders and the
// 2D raycast, audio, the Animator with its clip events, PlayerPrefs kept in a file, Resources,
// scene loading, Debug, Application, Shader, analytics and the Social (Play Games) service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class Collider : Behaviour { }

	public class Collider2D : Behaviour { }

	/// <summary>An axis-aligned box around the object's position plus offset.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1f, 1f);
		public Vector2 offset;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The enabled boxes of active objects on a layer in the mask that the ray crosses.</summary>
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D> ();
			foreach (GameObject o in Engine.ActiveObjects ()) {
				BoxCollider2D box = o.GetComponent<BoxCollider2D> ();
				if (box == null || !box.enabled || (layerMask & (1 << o.layer)) == 0) continue;
				float centerX = o.transform.position.x + box.offset.x, centerY = o.transform.position.y + box.offset.y;
				float enter = 0f, exit = distance;
				if (Crosses (origin.x, direction.x, centerX - box.size.x / 2, centerX + box.size.x / 2, ref enter, ref exit)
					&& Crosses (origin.y, direction.y, centerY - box.size.y / 2, centerY + box.size.y / 2, ref enter, ref exit)) {
					hits.Add (new RaycastHit2D { collider = box });
				}
			}
			return hits.ToArray ();
		}

		static bool Crosses (float start, float step, float min, float max, ref float enter, ref float exit)
		{
			if (step == 0f) return start >= min && start <= max;
			float t1 = (min - start) / step, t2 = (max - start) / step;
			enter = Math.Max (enter, Math.Min (t1, t2));
			exit = Math.Min (exit, Math.Max (t1, t2));
			return enter <= exit;
		}
	}

	/// <summary>A blank sound with a name.</summary>
	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		float level = 1f;
		/// <summary>From 0 to 1, as in Unity.</summary>
		public float volume { get { return level; } set { level = Math.Clamp (value, 0f, 1f); } }
		public AudioClip clip;
		public bool isPlaying;
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip, float volumeScale) { }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>
	/// Keeps its parameters; its clip plays from the start each time its object is enabled and sends
	/// each event's function to its object at the event's time.
	/// </summary>
	public class Animator : Behaviour
	{
		/// <summary>The clip's events, in time order.</summary>
		public List<AnimationEvent> clip = new List<AnimationEvent> ();
		readonly Dictionary<int, bool> parameters = new Dictionary<int, bool> ();
		float clipTime;
		int nextEvent;
		static readonly List<string> names = new List<string> ();

		public static int StringToHash (string name)
		{
			if (!names.Contains (name)) names.Add (name);
			return names.IndexOf (name);
		}

		public void SetBool (int id, bool value) { parameters [id] = value; }
		public void SetTrigger (int id) { parameters [id] = true; }

		void OnEnable ()
		{
			clipTime = 0f;
			nextEvent = 0;
		}

		void Update ()
		{
			while (nextEvent < clip.Count && clip [nextEvent].time <= clipTime && isOn) {
				gameObject.SendMessage (clip [nextEvent++].functionName);
			}
			clipTime += Time.deltaTime;
		}
	}

	/// <summary>Kept in a small text file (PLAYERPREFS, else PlayerPrefs.txt) so they last from run to run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string FilePath { get { return Environment.GetEnvironmentVariable ("PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int> ();
					if (File.Exists (FilePath)) {
						foreach (string line in File.ReadAllLines (FilePath)) {
							int cut = line.LastIndexOf ('=');
							if (cut > 0) values [line.Substring (0, cut)] = int.Parse (line.Substring (cut + 1));
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		public static int GetInt (string key) { return Values.TryGetValue (key, out int value) ? value : 0; }
		public static void SetInt (string key, int value)
		{
			Values [key] = value;
			File.WriteAllLines (FilePath, Values.Select (pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Resources
	{
		/// <summary>The prefab that the example registered under that name.</summary>
		public static Object Load (string path) { return Engine.prefabs [path]; }
		public static void UnloadUnusedAssets () { }
	}

	public class AsyncOperation
	{
		public bool isDone;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Application
	{
		/// <summary>There is no browser: the address is printed.</summary>
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
	}

	public static class Shader
	{
		/// <summary>Nothing to warm.</summary>
		public static void WarmupAllShaders () { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	/// <summary>Stands in for the Play Games service: a local player, and what was reported to it.</summary>
	public static class Social
	{
		internal class LocalUser : ILocalUser
		{
			public bool authenticated;
			public void Authenticate (Action<bool> callback)
			{
				authenticated = true;
				callback (true);
			}
		}

		static readonly LocalUser player = new LocalUser ();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long> ();
		static readonly Dictionary<string, double> achievements = new Dictionary<string, double> ();

		public static ILocalUser localUser { get { return player; } }
		internal static bool SignedIn { get { return player.authenticated; } set { player.authenticated = value; } }

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			if (player.authenticated) {
				scores [board] = Math.Max (score, scores.TryGetValue (board, out long best) ? best : 0);
				Console.WriteLine ("Leaderboard " + board + ": " + score);
			}
			callback (player.authenticated);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			if (player.authenticated) {
				achievements [achievementID] = progress;
				Console.WriteLine ("Achievement " + achievementID + ": " + progress);
			}
			callback (player.authenticated);
		}

		public static void ShowLeaderboardUI ()
		{
			Console.WriteLine ("Leaderboards: " + string.Join (", ", scores.Select (s => s.Key + " " + s.Value)));
		}

		public static void ShowAchievementsUI ()
		{
			Console.WriteLine ("Achievements: " + string.Join (", ", achievements.Keys));
		}
	}

	namespace SocialPlatforms
	{
		public interface ILocalUser
		{
			void Authenticate (Action<bool> callback);
		}
	}

	namespace SceneManagement
	{
		/// <summary>Loads happen at the end of the frame: every object not kept is destroyed and the scene is built.</summary>
		public static class SceneManager
		{
			public static void LoadScene (string sceneName) { Engine.LoadScene (sceneName); }

			public static AsyncOperation LoadSceneAsync (string sceneName)
			{
				Engine.LoadScene (sceneName);
				return Engine.loading = new AsyncOperation ();
			}
		}
	}

	namespace Analytics
	{
		public static class Analytics
		{
			/// <summary>Prints the event and its parameters on one line.</summary>
			public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
			{
				Console.WriteLine ("Analytics " + customEventName + ": " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
			}
		}
	}
}
