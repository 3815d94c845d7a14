/*
 * Moves the object toward targetPos at speed units per second and jumps it back to startPos once
 * it is within reachDistance, looping forever.
 */
using UnityEngine;

public class MoveLinear : MonoBehaviour {

	public Vector3 startPos;
	public Vector3 targetPos;
	public float speed = 1.0f;
	public float reachDistance = 10.0f;

	// Update is called once per frame
	void Update () {
		transform.position = Vector3.MoveTowards (transform.position, targetPos, Time.deltaTime * speed);
		if (Vector3.Distance(targetPos, transform.position) <= reachDistance) {
			transform.position = startPos;
		}
	}
}
