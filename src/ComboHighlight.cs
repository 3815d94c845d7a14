using UnityEngine;

/// <summary>
/// Shows a combo's points on its lane; the points reach the score through it, once each time it is
/// shown.
/// </summary>
public class ComboHighlight : MonoBehaviour {

	public Transform[] Lanes = new Transform[3];
	public tk2dTextMesh PointsLabel;
	public GameObject SuperComboLook;
	public GameObject ComboLook;
	public PassengersGameScene gameScript;
	private int PointsToAdd = 0;

	void OnEnable () {
		gameScript.AddScore (PointsToAdd);
		PointsToAdd = 0;
	}

	public void PutOnLane (int lane) {
		transform.position = Lanes [lane].position;
	}

	public void SetPointsToAdd (int score) {
		PointsToAdd = score;
		PointsLabel.text = "+" + score.ToString ();
	}

	public void IsSuperCombo (bool superCombo) {
		SuperComboLook.SetActive (superCombo);
		ComboLook.SetActive (!superCombo);
	}

	void HideMe () {
		gameObject.SetActive (false);
	}
}
