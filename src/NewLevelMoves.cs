/*
 * Shows the new level's moves, any left-over moves, and their sum. SetupMoves fills the texts and
 * decides whether the left-over part is shown. OnEnable passes that choice to the animator, so
 * SetupMoves must run before the object is enabled.
 */
using UnityEngine;

public class NewLevelMoves : MonoBehaviour {

	public tk2dTextMesh NewMoves;
	public tk2dTextMesh LeftOverMoves;
	public tk2dTextMesh Plus;
	public tk2dTextMesh Sum;
	private int SumValue = 0;
	private Animator animator;
	private bool LeftOvers = false;

	public PassengersGameScene gameScript;

	private int leftOverMovesHash = Animator.StringToHash("LeftOverMoves");

	void OnEnable()
	{
		if (animator == null) {
			SetupAnimator ();
		}
		animator.SetBool (leftOverMovesHash, LeftOvers);
	}

	public void SetupMoves(int newMoves, int leftOverMoves)
	{
		NewMoves.text = newMoves.ToString ();
		SumValue = newMoves + leftOverMoves;
		Sum.text = SumValue.ToString ();
		// Example: 5 new and 0 left over shows 5 with sum 5, and the plus and left-over texts are
		// blank.
		if (leftOverMoves > 0) {
			LeftOvers = true;
			LeftOverMoves.text = leftOverMoves.ToString();
			Plus.text = "+";
		} else {
			LeftOvers = false;
			LeftOverMoves.text = string.Empty;
			Plus.text = string.Empty;
		}
	}

	void SetupAnimator()
	{
		animator = GetComponent<Animator> ();
	}

	/// <summary>
	/// Hides the panel or forwards to the game scene's move and level setup.
	/// </summary>
	void HideMe()
	{
		gameObject.SetActive (false);
	}

	void SetMovesInGame()
	{
		gameScript.SetMovesOnNewLevel ();
	}

	void SetNewLevelInGame()
	{
		gameScript.SetNewLevel ();
	}
}
