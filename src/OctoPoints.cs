/*
 * Starts the points animation on each enable and adds 300 to the score at most once per enable,
 * however often AddScore runs.
 */
using UnityEngine;

public class OctoPoints : MonoBehaviour {

	public PassengersGameScene gameScript;

	private bool ScoreAdded = false;
	public Animator animator;

	private int ShowOctoPointsHash = Animator.StringToHash("ShowOctoPoints");

	void OnEnable()
	{
		ScoreAdded = false;
		animator.SetTrigger (ShowOctoPointsHash);
	}

	void AddScore()
	{
		if(!ScoreAdded)
		{
			ScoreAdded = true;
			gameScript.AddScore(300);
		}
	}

}
