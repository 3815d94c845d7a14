using UnityEngine;

/// <summary>
/// The praise popup: shows the localised wording of a WOE_ term.
/// </summary>
public class Woe : MonoBehaviour {

	public tk2dTextMesh Wording;

	public void SetupWording (string term) {
		Wording.text = I2.Loc.ScriptLocalization.Get (term, false);
	}

	void HideMe () {
		gameObject.SetActive (false);
	}
}
