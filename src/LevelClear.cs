/*
 * Plays the level-clear banner. On each enable it finds the first AfterEffectAnimation in its
 * children, once only, and rewinds it to frame 0. It shows the level number, plays its sound at
 * the game's effects volume, and tells PassengersGameScene that the level has started.
 */
using UnityEngine;

public class LevelClear : MonoBehaviour {
	
	// Objects
	AfterEffectAnimation AEAnim;
	public tk2dTextMesh LevelNr;
	public PassengersGameScene GameScript;
	
	void OnEnable () {
		// The null check means the completion handler is subscribed only once, however often the
		// banner is re-enabled.
		if (AEAnim == null) SetupAEAnim ();
		AEAnim.GoToAndStop (0);
	}

	public void SetLevelNr (int value) {
		LevelNr.text = value.ToString ();
	}
	
	void SetupAEAnim () {
		AEAnim = transform.GetComponentsInChildren<AfterEffectAnimation>()[0];
		AEAnim.OnAnimationComplete += OnAnimationComplete;
	}
	
	void StartAEAnim () {
		AEAnim.Play ();
	}
	
	void HideMe() {
		gameObject.SetActive(false);
	}
	
	void OnAnimationComplete () {
		AEAnim.GoToAndStop (0);
	}
	
	void PlaySound () {
		// The volume is read again each time, so a change in the settings applies to the next
		// play.
		GetComponent<AudioSource>().volume = GameScript.GetFXVolume();
		GetComponent<AudioSource>().Play ();
	}
	
	void LetLevelStart() {
		GameScript.SetLevelStarted (true);
	}

}
