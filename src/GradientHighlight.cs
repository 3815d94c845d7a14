/*
 * Hides its own GameObject when HideMe is called.
 */
using UnityEngine;

public class GradientHighlight : MonoBehaviour
{
	void HideMe ()
	{
		gameObject.SetActive (false);
	}
}
