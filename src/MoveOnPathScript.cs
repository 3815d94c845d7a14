/*
 * Steers the object toward each waypoint of PathToFollow in turn and advances once within
 * reachDistance, stopping at targetWayPointID.
 */
using UnityEngine;

public class MoveOnPathScript : MonoBehaviour {

	public EditorPathScript PathToFollow;
	public int currentWayPointID;
	public float speed;
	public int targetWayPointID;
	private Vector3 currPosition;
	private float reachDistance = 10.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The distance is measured before the move, so the index advances one frame after the
		// waypoint comes within 10 units.
		float distance = Vector3.Distance(PathToFollow.path_objs[currentWayPointID].position, transform.position);
		transform.position = Vector3.MoveTowards(transform.position, PathToFollow.path_objs[currentWayPointID].position, Time.deltaTime * speed);

		if (distance <= reachDistance && currentWayPointID < targetWayPointID) {
			currentWayPointID++;
		}

	}
}
