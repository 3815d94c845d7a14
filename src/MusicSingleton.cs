/*
 * Keeps the first instance alive across scene loads and destroys any later copy, so the music
 * continues between scenes.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour {

	private static MusicSingleton instance;

	public static MusicSingleton GetInstance()
	{
		return instance;
	}

	void Start () {
		if (instance != null) {
			if(instance != this) 
			{
				Destroy (this.gameObject);
			}
		}
		else 
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
