/*
 * Runs the title screen. Its buttons choose a game mode, open popups, or route external links
 * through the parental gate. Starting a game stores the mode, sends an analytics event, and sets
 * playOtherScene so that Update fades LoadingBG to opaque. The fade then loads the "Empty" scene,
 * with the real destination saved in GameManager.nextSceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

// Analytics

public class HomeScene : MonoBehaviour {
	
	// Settings
	bool playOtherScene;
	/// <summary>
	/// Current fade opacity. It grows by 2 per second, so a fade from 0 takes about half a second.
	/// </summary>
	float Alpha;
	Color LoadingColor = new Color(1f, 0.99f, 0.91f, 1f);
	
	// Objects
	public tk2dSprite LoadingBG;
	public HighscorePopup ScorePopup;
	public GameObject LevelPopup;
	public GameObject CreditsPopup;
	public GooglePlayPopup GPPopup;
	public GameObject ModeButtons;
	public GameObject StartFromButtons;
	public tk2dTextMesh LevelNr;
	public GameObject FBBtn;
	public GameObject GameCenterBtn;
	public GameObject GooglePlayBtn;
	public ParentalGate PG_Popup;


	void Start () {
		GameCenterBtn.SetActive (false);
		GooglePlayBtn.SetActive (true);
		ModeButtons.SetActive(true);
		StartFromButtons.SetActive(false);
		PG_Popup.gameObject.SetActive (false);
		// The first launch gets a white cover and later visits get LoadingColor. Both start fully
		// opaque.
		if (GameManager.firstTime) {
			LoadingBG.color = new Color (1f, 1f, 1f, 1f);
			GameManager.firstTime = false;
		} else {
			LoadingBG.color = LoadingColor;
		}
		LoadingBG.gameObject.SetActive(true);
	}
	
	void Update () {
		if (playOtherScene) {
			FadeOut ();
		}
	}
	
	void PlayTimeMode() {
		GameManager.SetGameMode ("time");
		GoToGame("time", 0);
	}

	void PlayKidsMode() {
		GameManager.SetGameMode ("kids");
		GoToGame("kids", 0);
	}
	
	void PlayPuzzleMode() {
		int highestLevel = GameManager.GetHighestLevelReached();
		
		// From level 10 up, the player is asked whether to restart or to resume from a level
		// block. Below that, play starts at level 1.
		if (highestLevel >= 10) {
			ShowStartFromButtons(highestLevel);
		}
		else {
			GameManager.SetGameMode ("puzzle");
			GameManager.StartFromLevel = 1;
			GoToGame("puzzle", 1);
		}
	}

	void ShowStartFromButtons(int highestLevel) {
		// Rounds down to a multiple of 10, and 60 is lowered to 50. For example, 37 gives 30 and
		// 64 gives 50.
		int startLevel = highestLevel - (highestLevel % 10);
		
		if (startLevel == 60)
			startLevel = 50;
			
		LevelNr.text = startLevel.ToString ();

		ModeButtons.SetActive(false);
		StartFromButtons.SetActive(true);
	}
	
	void PlayPuzzleModeFromScratch() {
		SendAnalyticsCustomEventStartedPuzzle(true);
		GameManager.SetGameMode ("puzzle");
		GameManager.StartFromLevel = 1;
		GoToGame("puzzle", 1);
	}
	
	void PlayPuzzleModeFromLevelX() {
		SendAnalyticsCustomEventStartedPuzzle(false);
		GameManager.SetGameMode ("puzzle");
		// Reads back the level that ShowStartFromButtons wrote into the label.
		int startLevel = int.Parse(LevelNr.text);
		GameManager.StartFromLevel = startLevel;
		GoToGame("puzzle", startLevel);
	}
	
	void GoToGame(string gameMode, int startLevel) {
		SendAnalyticsCustomEventStartedGame(gameMode);
		GameManager.nextSceneToLoad = "GameScene";
		// InitializeFading clears the flag first and this line then sets it, so the fade starts on
		// the next Update.
		InitializeFading ();
		playOtherScene = true;
	}
	
	void ShowScorePopup() {
		ScorePopup.SetNewHighscore (0);	
		ScorePopup.gameObject.SetActive(true);
	}
	
	void ShowLevelPopup() {
		LevelPopup.SetActive(true);	
	}
	
	void ShowCreditsPopup() {
		CreditsPopup.SetActive(true);	
	}
	
	void HideCreditsPopup() {
		CreditsPopup.SetActive(false);	
	}
	
	/// <summary>
	/// Both buttons open the parental gate with a new pin. The argument picks which destination the
	/// gate leads to after it is passed.
	/// </summary>
	void FBBtnClicked() {
		PG_Popup.LeadToFBPage (true);
		PG_Popup.CreatePinCode ();
		PG_Popup.gameObject.SetActive (true);
	}
	
	void GCBtnClicked() {
		PG_Popup.LeadToFBPage (false);
		PG_Popup.CreatePinCode ();
		PG_Popup.gameObject.SetActive (true);
	}

	public void GoToFBPage() {
		SendAnalyticsCustomEventClickedFB();
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}

	public void GoToGamecenter() {
		ShowGooglePlayPopup();
	}

	void ShowGooglePlayPopup() {
		GPPopup.gameObject.SetActive(true);	
	}
	
	void FadeOut () {
		if (Alpha < 1f) {
			GameManager.FadingOut = true;
			LoadingBG.color = new Color (LoadingColor.r, LoadingColor.g, LoadingColor.b, Alpha);
			// The colour is set before the step, so the last frame drawn may be just below full
			// opacity when the scene loads.
			Alpha += 2f * Time.deltaTime;
		}
		else {
			// Finally Load The Scene (Name Saved in GameManager)
			playOtherScene = false;
			GameManager.FadingOut = false;
			SceneManager.LoadScene("Empty");
		}
	}

	void InitializeFading() {
		playOtherScene = false;
		// The fade resumes from the current opacity. If LoadingBG is already opaque, the next
		// Update loads at once. Toggling the object off and on re-runs its enable callbacks.
		Alpha = LoadingBG.color.a;
		LoadingBG.gameObject.SetActive(false);
		LoadingBG.gameObject.SetActive(true);
	}

	void SendAnalyticsCustomEventStartedGame(string gameMode)	// Analytics
	{
		bool musicOn = GameManager.MusicIsOn();
		bool soundFXOn = GameManager.SoundIsOn();
		string customEventName = "StartedGame";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Game_Mode", gameMode);
		eventData.Add("Music_On", musicOn);
		eventData.Add("SoundFX_On", soundFXOn);
		Analytics.CustomEvent(customEventName, eventData);
	}
	
	void SendAnalyticsCustomEventStartedPuzzle(bool fromScratch)	// Analytics
	{
		string customEventName = "StartedPuzzleFromScratchOrFromHigherLevel";
		var eventData = new Dictionary<string, object>();
		eventData.Add("From_Scratch", fromScratch);
		Analytics.CustomEvent(customEventName, eventData);
	}
	
	void SendAnalyticsCustomEventClickedFB()	// Analytics
	{
		// The PlayerPrefs key marks the first click. It is written only after the event, so only
		// the first event reports true.
		bool firstTime = !PlayerPrefs.HasKey ("FBClicked");
		string customEventName = "ClickedFB";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Clicked_First_Time", firstTime);
		Analytics.CustomEvent(customEventName, eventData);
		if (firstTime) {
			PlayerPrefs.SetInt ("FBClicked", 1);
		}
	}
}
