using UnityEngine;
using System.Collections;

/// <summary>
/// Loads GameManager.nextSceneToLoad asynchronously, starting from the first Update after Start has
/// asked Unity to unload unused assets.
/// </summary>
public class LoadingSceneFromEmpty : MonoBehaviour {

	private bool _startCoroutine;
	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
		_startCoroutine = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (_startCoroutine) {
			StartCoroutine (DisplayLoadingScreen (GameManager.nextSceneToLoad));
			_startCoroutine = false;
		}
	}

	IEnumerator DisplayLoadingScreen(string level){
		//no loading bubble shown
		//actually start loading the new scene
		AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
		
		// This loop only waits; nothing runs after the load completes.
		while (!async.isDone){            
			yield return null;
		}
	}
}
