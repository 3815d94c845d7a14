using UnityEngine;

/// <summary>
/// Tells in which compass direction a guy's neighbour in the queue stands, from the positions of
/// the queue path's waypoints. Queue place i stands at the path's waypoint Count - 1 - i.
/// </summary>
public class QueueFriendshipLayout : MonoBehaviour {

	public EditorPathScript QueuePath;

	/// <summary>
	/// side 0 is the place ahead (guyIndex - 1), side 1 the place behind (guyIndex + 1). East or
	/// west wins where the horizontal distance is the larger.
	/// </summary>
	public string GetFriendDirection (int guyIndex, int side) {
		int friendIndex = (side == 0) ? guyIndex - 1 : guyIndex + 1;
		Vector3 guyPlace = QueuePath.path_objs [QueuePath.path_objs.Count - 1 - guyIndex].position;
		Vector3 friendPlace = QueuePath.path_objs [QueuePath.path_objs.Count - 1 - friendIndex].position;
		float deltaX = friendPlace.x - guyPlace.x;
		float deltaY = friendPlace.y - guyPlace.y;
		if (Mathf.Abs (deltaX) > Mathf.Abs (deltaY)) {
			return deltaX > 0 ? "east" : "west";
		}
		return deltaY > 0 ? "north" : "south";
	}
}
