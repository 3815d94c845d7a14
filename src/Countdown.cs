using UnityEngine;

/// <summary>
/// Counts 3, 2, 1, Go, a step a second, from each showing; then tells the game scene and hides.
/// Paused time does not count.
/// </summary>
public class Countdown : MonoBehaviour {

	public tk2dTextMesh Label;
	public PassengersGameScene gameScript;
	private int step;
	private float stepTime;
	private bool paused;

	void OnEnable () {
		step = 0;
		stepTime = 0f;
		paused = false;
		ShowStep ();
	}

	void Update () {
		if (paused) {
			return;
		}
		stepTime += Time.deltaTime;
		if (stepTime >= 1f) {
			stepTime -= 1f;
			step++;
			if (step > 3) {
				gameScript.Countdown321GoFinished ();
				gameObject.SetActive (false);
			} else {
				ShowStep ();
			}
		}
	}

	void ShowStep () {
		Label.text = (step < 3) ? (3 - step).ToString () : "Go";
	}

	public void PauseCountdown () {
		paused = true;
	}

	public void ResumeCountdown () {
		paused = false;
	}
}
