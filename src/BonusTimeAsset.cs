/*
 * Shows a bonus on its label as a plus-signed number, e.g. 5 as +5; HideMe deactivates the object.
 */
using UnityEngine;

public class BonusTimeAsset : MonoBehaviour {

	public tk2dTextMesh BonusLabel;

	public void SetBonusAmount (int value) {
		BonusLabel.text = "+" + value.ToString ();
	}

	void HideMe () {
		gameObject.SetActive (false);
	}
}
