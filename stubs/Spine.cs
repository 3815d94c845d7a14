// Stand-in for the Spine runtime (SkeletonAnimation and Spine.AnimationState): named animations on
// tracks, queued with a delay, with the End event. With no skeleton data every animation lasts one
// second.
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	/// <summary>The animation the prefab starts with, and whether it loops.</summary>
	public string AnimationName;
	public bool loop;
	public Spine.AnimationState state;

	void Awake ()
	{
		state = new Spine.AnimationState ();
		if (AnimationName != null) state.SetAnimation (0, AnimationName, loop);
	}

	void Update ()
	{
		state.Update (Time.deltaTime);
	}
}

namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration = 1f;
	}

	public class TrackEntry
	{
		public Animation animation;
		public bool loop;
		public float delay;
		public float time;
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate (AnimationState state, int trackIndex);
		/// <summary>Raised while the ending entry is still current.</summary>
		public event StartEndDelegate End;

		readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry> ();
		readonly Dictionary<int, List<TrackEntry>> queued = new Dictionary<int, List<TrackEntry>> ();

		public TrackEntry GetCurrent (int trackIndex)
		{
			return current.TryGetValue (trackIndex, out TrackEntry entry) ? entry : null;
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			Queue (trackIndex).Clear ();
			var entry = new TrackEntry { animation = new Animation { name = animationName }, loop = loop };
			Replace (trackIndex, entry);
			return entry;
		}

		/// <summary>Follows what is queued; a delay of 0 or less waits for the whole length of the one before.</summary>
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = new TrackEntry { animation = new Animation { name = animationName }, loop = loop, delay = delay };
			if (GetCurrent (trackIndex) == null) Replace (trackIndex, entry);
			else Queue (trackIndex).Add (entry);
			return entry;
		}

		public void Update (float delta)
		{
			foreach (int track in new List<int> (current.Keys)) {
				TrackEntry entry = current [track];
				entry.time += delta;
				List<TrackEntry> next = Queue (track);
				if (next.Count > 0) {
					float start = next [0].delay > 0f ? next [0].delay : entry.animation.duration;
					if (entry.time >= start) {
						TrackEntry following = next [0];
						next.RemoveAt (0);
						Replace (track, following);
					}
				} else if (!entry.loop && entry.time >= entry.animation.duration) {
					Replace (track, null);
				}
			}
		}

		List<TrackEntry> Queue (int trackIndex)
		{
			if (!queued.ContainsKey (trackIndex)) queued [trackIndex] = new List<TrackEntry> ();
			return queued [trackIndex];
		}

		void Replace (int trackIndex, TrackEntry entry)
		{
			if (GetCurrent (trackIndex) != null && End != null) End (this, trackIndex);
			if (entry == null) current.Remove (trackIndex);
			else current [trackIndex] = entry;
		}
	}
}
