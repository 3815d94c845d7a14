// Stand-in for 2D Toolkit: sprites from a blank collection in which every name has an id, text
// meshes, fonts and UI buttons.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	static readonly List<string> collection = new List<string> ();
	public Color color = new Color (1f, 1f, 1f, 1f);
	public int spriteId;

	public int GetSpriteIdByName (string name)
	{
		if (!collection.Contains (name)) collection.Add (name);
		return collection.IndexOf (name);
	}

	public void SetSprite (int newSpriteId) { spriteId = newSpriteId; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public tk2dFontData font;
	public Vector3 scale = new Vector3 (1f, 1f, 1f);
}

/// <summary>A blank font asset with a name.</summary>
public class tk2dFontData : Object
{
	public tk2dFontData (string name) { this.name = name; }
}

/// <summary>A button: the example presses it by sending its message.</summary>
public class tk2dUIItem : MonoBehaviour { }
