/*
 * A gate that needs three colour buttons pressed in the order shown before the home scene opens
 * the social page or the game centre. Start reads each button's localized colour name.
 * CreatePinCode builds a random order and prints it. Each press is checked against the next
 * expected entry, and any mismatch or a cancel resets progress and closes the gate.
 */
using UnityEngine;

public class ParentalGate : MonoBehaviour {

	private int progress = 0;
	private int[] pinCode = new int[3];
	public GameObject btn0;
	public GameObject btn1;
	public GameObject btn2;
	private string[] ColorArray = new string[3];
	public AudioClip PosSound;
	public AudioClip NegSound;
	public tk2dTextMesh Text;
	private bool LeadToFB = false;

	public HomeScene gameScript;

	// Use this for initialization
	void Start () {
		ColorArray [0] = I2.Loc.ScriptLocalization.Get (btn0.GetComponentsInChildren<I2.Loc.Localize> () [0].Term, false);
		ColorArray [1] = I2.Loc.ScriptLocalization.Get (btn1.GetComponentsInChildren<I2.Loc.Localize> () [0].Term, false);
		ColorArray [2] = I2.Loc.ScriptLocalization.Get (btn2.GetComponentsInChildren<I2.Loc.Localize> () [0].Term, false);
		int RandomNumber = (int)(Mathf.Round (Random.Range (0.0f, 1000.0f)));
		Random.seed = RandomNumber;
	}

	public void CreatePinCode()
	{
		progress = 0;
		// The offset of 1 or 2 makes the second entry differ from the first, and the third is what
		// remains of 0+1+2 = 3. Example: a first entry of 2 with offset 2 gives a second entry of
		// 1 and a third of 0.
		pinCode [0] = (int)(Mathf.Floor (Random.value * 10) + 1) % 3;
		pinCode [1] = (pinCode [0] + (int)(Mathf.Floor (Random.Range (1.0f, 3.0f)))) % 3;
		pinCode [2] = 3 - pinCode [0] - pinCode [1];
		string pin = GetPinColor(pinCode[0]) + " - " + GetPinColor(pinCode[1]) + " - " + GetPinColor(pinCode[2]);
		Text.text = pin;
	}

	int GetPin(int i)
	{
		return pinCode [i];
	}

	string GetPinColor(int i)
	{
		return ColorArray [i];
	}

	void CheckValidity(int pinVal)
	{
		// progress indexes the next expected entry; reaching 3 unlocks, and Unlock also resets and
		// hides the gate.
		if (pinVal == pinCode [progress]) {
			progress++;
			if(progress == 3){
				Debug.Log("UNLOCKED!");
				Unlock();
			}
		} else {
			Debug.Log("PIN FAILED!");
			ResetGate();
		}
	}

	void Btn0Clicked()
	{
		CheckValidity (0);
	}

	void Btn1Clicked()
	{
		CheckValidity (1);
	}

	void Btn2Clicked()
	{
		CheckValidity (2);
	}

	void CancelClicked()
	{
		ResetGate();
	}

	void ResetGate()
	{
		progress = 0;
		gameObject.SetActive (false);
	}

	void Unlock()
	{
		if(LeadToFB){
			gameScript.GoToFBPage();
		}
		else{
			gameScript.GoToGamecenter();
		}
		ResetGate ();
	}

	public void LeadToFBPage(bool fb)
	{
		LeadToFB = fb;
	}
}
