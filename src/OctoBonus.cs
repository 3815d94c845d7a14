/*
 * Shows a "+N" bonus-moves badge with an after-effect animation. The animation is the first one
 * found on this object or its children on first enable, and it is rewound to frame 0 on each
 * enable and after it completes. Other methods play it, hide the badge and play its sound at the
 * effects volume.
 */
using UnityEngine;

public class OctoBonus : MonoBehaviour {

	private AfterEffectAnimation AEAnim;
	public PassengersGameScene GameScript;
	public tk2dTextMesh BonusMoves;

	void OnEnable()
	{
		if (AEAnim == null) {
			SetupAEAnim ();
		}
		AEAnim.GoToAndStop (0);
	}

	public void SetBonusMoves(int value)
	{
		BonusMoves.text = "+" + value.ToString ();
	}

	void SetupAEAnim()
	{
		AEAnim = transform.GetComponentsInChildren<AfterEffectAnimation> ()[0];
		AEAnim.OnAnimationComplete += OnAnimationComplete;
	}

	void StartAEAnim()
	{
		AEAnim.Play ();
	}

	void HideMe()
	{
		gameObject.SetActive (false);
	}

	void OnAnimationComplete()
	{
		AEAnim.GoToAndStop (0);
	}

	void PlaySound()
	{
		GetComponent<AudioSource> ().volume = GameScript.GetFXVolume ();
		GetComponent<AudioSource> ().Play ();
	}
}
