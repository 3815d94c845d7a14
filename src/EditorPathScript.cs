using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Waypoints in order, filled by the scene. The guy queue's path has 25; its front is the last.
/// </summary>
public class EditorPathScript : MonoBehaviour {

	public List<Transform> path_objs = new List<Transform> ();
}
