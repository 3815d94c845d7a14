using UnityEngine;

/// <summary>
/// Puzzle mode results: the score, the level reached, and why the game ended.
/// </summary>
public class GOPopup : MonoBehaviour {

	public tk2dTextMesh Score;
	public tk2dTextMesh Level;
	public GameObject OutOfMovesText;
	public GameObject NoSpaceText;

	public void SetupContent (bool outOfMoves, int score, int level) {
		Score.text = score.ToString ();
		Level.text = level.ToString ();
		OutOfMovesText.SetActive (outOfMoves);
		NoSpaceText.SetActive (!outOfMoves);
	}
}
