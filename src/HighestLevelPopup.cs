/*
 * Each time the popup is enabled, it shows the highest level reached and can hide itself.
 */
using UnityEngine;

public class HighestLevelPopup : MonoBehaviour {
	
	// Objects
	public tk2dTextMesh Level;
	
	
	void OnEnable() {
		Level.text = GameManager.GetHighestLevelReached().ToString();
	}
	
	void HideMe() {
		gameObject.SetActive(false);
	}
}
