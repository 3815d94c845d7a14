/*
 * Shows only one of the three language objects at start: German and Korean each get their own
 * object, and any other language falls back to EN.
 */
using UnityEngine;

public class LocaObjects : MonoBehaviour {

	public GameObject EN;
	public GameObject DE;
	public GameObject KO;

	// Use this for initialization
	void Start () {
		if (I2.Loc.LocalizationManager.CurrentLanguage == "German") {
			EN.SetActive(false);
			DE.SetActive(true);
			KO.SetActive(false);
		} else if (I2.Loc.LocalizationManager.CurrentLanguage == "Korean"){
			EN.SetActive(false);
			DE.SetActive(false);
			KO.SetActive(true);
		} else {
			EN.SetActive(true);
			DE.SetActive(false);
			KO.SetActive(false);
		}
			
	}

}
