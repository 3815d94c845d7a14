// Stand-in for Unity's value types and static helpers (UnityEngine): Vector2, Vector3, Quaternion,
// Color, Mathf, Random, Time, Input and Camera; only the members the scripts and the example call.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) : this (x, y, 0f) { }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static float Distance (Vector3 a, Vector3 b) { return (float)Math.Sqrt ((a - b).sqrMagnitude); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01 (t); return a + (b - a) * t; }
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance (current, target);
			if (distance <= maxDistanceDelta || distance == 0f) return target;
			return current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up { get { return new Vector2 (0f, 1f); } }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static float Distance (Vector2 a, Vector2 b) { return Vector3.Distance (new Vector3 (a.x, a.y), new Vector3 (b.x, b.y)); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		/// <summary>
		/// An empty array throws here, where Unity's Mathf.Max returns 0.
		/// </summary>
		public static int Max (params int[] values) { int max = values [0]; foreach (int v in values) max = Math.Max (max, v); return max; }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static float Clamp01 (float f) { return Math.Clamp (f, 0f, 1f); }
	}

	/// <summary>One generator for the whole game; setting seed restarts it, for repeatable runs.</summary>
	public static class Random
	{
		static System.Random generator = new System.Random ();
		static int currentSeed;
		public static int seed { get { return currentSeed; } set { currentSeed = value; generator = new System.Random (value); } }
		/// <summary>A float from min to max, both included, as Unity's float Range.</summary>
		public static float Range (float min, float max) { return min + (float)(generator.Next (0, 1000001) / 1000000.0) * (max - min); }
		public static float value { get { return Range (0f, 1f); } }
	}

	public static class Time
	{
		/// <summary>The example runs 30 frames a second of game time.</summary>
		public const float FrameLength = 1f / 30f;
		internal static long frameCount;
		public static float time { get { return frameCount / 30f; } }
		/// <summary>
		/// Fixed at one thirtieth, whereas Unity's deltaTime follows the real time of each frame.
		/// </summary>
		public static float deltaTime { get { return FrameLength; } }
	}

	public static class Input
	{
		/// <summary>Set by the example: where the finger is.</summary>
		public static Vector3 mousePosition;
	}

	/// <summary>Screen and world coincide.</summary>
	public class Camera
	{
		/// <summary>
		/// Always this one instance, while Unity's Camera.main looks up the camera tagged
		/// MainCamera and can be null.
		/// </summary>
		public static Camera main = new Camera ();
		public Vector3 ScreenToWorldPoint (Vector3 position) { return position; }
	}
}
