/*
 * Marks a navigation dot as selected or not by enabling exactly one of its two renderers.
 */
using UnityEngine;

public class NaviDot : MonoBehaviour {

	public Renderer DefaultDotRenderer;
	public Renderer SelectedDotRenderer;

	public void Select()
	{
		DefaultDotRenderer.enabled = false;
		SelectedDotRenderer.enabled = true;
	}

	public void Deselect()
	{
		DefaultDotRenderer.enabled = true;
		SelectedDotRenderer.enabled = false;
	}
}
