/*
 * Shows the five best puzzle or time scores under two tabs and marks the newly set score.
 * SetNewHighscore must be called before the popup is enabled, because OnEnable builds the view at
 * once. The tab switch methods rebuild it for the other mode, and the buttons reflect the mode
 * actually in play.
 */
using UnityEngine;

public class HighscorePopup : MonoBehaviour {
	
	// Objects
	public GameObject PuzzleTab;
	public GameObject TimeTab;
	public GameObject PuzzleActiveLabel;
	public GameObject PuzzlePassiveLabel;
	public GameObject TimeActiveLabel;
	public GameObject TimePassiveLabel;
	public tk2dTextMesh Rank1;
	public tk2dTextMesh Rank2;
	public tk2dTextMesh Rank3;
	public tk2dTextMesh Rank4;
	public tk2dTextMesh Rank5;
	public tk2dFontData DefaultScoreFont;
	public tk2dFontData HighlightedScoreFont;
	public GameObject ReplayBtn;
	public GameObject BackBtn;
	
	/// <summary>
	/// Score to mark. A rank whose stored score equals this value gets the highlight font.
	/// </summary>
	int NewHighscore;
	/// <summary>
	/// True means no further highlighting. It starts true when the tab shown is not the mode in
	/// play, and it is set by the first match, so at most one rank is marked.
	/// </summary>
	bool highscoreHighlighted;
	
	void OnEnable() {
		SetMode(GameManager.GameMode);
	}

	public void SetNewHighscore (int value) {
		NewHighscore = value;
	}

	void SetMode(string gamemode) {
		string currentGameMode = GameManager.GetGameMode();
		
		// Puzzle mode offers Back and other modes offer Replay. Both are left alone when BackBtn
		// is not assigned.
		if (BackBtn != null) {
			if (currentGameMode == "puzzle") {
				BackBtn.SetActive(true);
				ReplayBtn.SetActive(false);
			}
			else {
				BackBtn.SetActive(false);
				ReplayBtn.SetActive(true);
			}
		}
		
		if (currentGameMode == gamemode) {
			highscoreHighlighted = false;
		}
		else {
			highscoreHighlighted = true;
		}
		
		// Fonts are reset on every call, so a highlight from the other tab doesn't carry over.
		Rank1.font = DefaultScoreFont;
		Rank2.font = DefaultScoreFont;
		Rank3.font = DefaultScoreFont;
		Rank4.font = DefaultScoreFont;
		Rank5.font = DefaultScoreFont;
		
		int currScore;
		if (gamemode == "puzzle") {
			// The chosen tab gets z -2 and the other gets z -1, so switching tabs swaps their
			// depths.
			PuzzleTab.transform.localPosition = new Vector3 (PuzzleTab.transform.localPosition.x, PuzzleTab.transform.localPosition.y, -2f);
			TimeTab.transform.localPosition = new Vector3 (TimeTab.transform.localPosition.x, TimeTab.transform.localPosition.y, -1f);
			PuzzleActiveLabel.SetActive(true);
			PuzzlePassiveLabel.SetActive(false);
			TimeActiveLabel.SetActive(false);
			TimePassiveLabel.SetActive(true);
			
			currScore = GameManager.GetHighscorePuzzle(0);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank1);
			Rank1.text = currScore.ToString();
			// A stored 0 means an empty slot, so it is shown as blank text.
			if (Rank1.text == "0") Rank1.text = string.Empty;
			
			currScore = GameManager.GetHighscorePuzzle(1);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank2);
			Rank2.text = currScore.ToString();			
			if (Rank2.text == "0") Rank2.text = string.Empty;
			
			currScore = GameManager.GetHighscorePuzzle(2);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank3);
			Rank3.text = currScore.ToString();
			if (Rank3.text == "0") Rank3.text = string.Empty;
			
			currScore = GameManager.GetHighscorePuzzle(3);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank4);
			Rank4.text = currScore.ToString();
			if (Rank4.text == "0") Rank4.text = string.Empty;
			
			currScore = GameManager.GetHighscorePuzzle(4);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank5);
			Rank5.text = currScore.ToString();
			if (Rank5.text == "0") Rank5.text = string.Empty;
		}
		else {
			PuzzleTab.transform.localPosition = new Vector3 (PuzzleTab.transform.localPosition.x, PuzzleTab.transform.localPosition.y, -1f);
			TimeTab.transform.localPosition = new Vector3 (TimeTab.transform.localPosition.x, TimeTab.transform.localPosition.y, -2f);
			PuzzleActiveLabel.SetActive(false);
			PuzzlePassiveLabel.SetActive(true);
			TimeActiveLabel.SetActive(true);
			TimePassiveLabel.SetActive(false);
			
			currScore = GameManager.GetHighscoreTime(0);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank1);
			Rank1.text = currScore.ToString();
			if (Rank1.text == "0") Rank1.text = string.Empty;
			
			currScore = GameManager.GetHighscoreTime(1);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank2);
			Rank2.text = currScore.ToString();
			if (Rank2.text == "0") Rank2.text = string.Empty;
			
			currScore = GameManager.GetHighscoreTime(2);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank3);
			Rank3.text = currScore.ToString();
			if (Rank3.text == "0") Rank3.text = string.Empty;
			
			currScore = GameManager.GetHighscoreTime(3);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank4);
			Rank4.text = currScore.ToString();
			if (Rank4.text == "0") Rank4.text = string.Empty;
			
			currScore = GameManager.GetHighscoreTime(4);
			if (!highscoreHighlighted && currScore == NewHighscore) Highlight (Rank5);
			Rank5.text = currScore.ToString();
			if (Rank5.text == "0") Rank5.text = string.Empty;
		}
	}

	/// <summary>
	/// Marks one rank and closes highlighting for the rest of this SetMode call.
	/// </summary>
	void Highlight (tk2dTextMesh rank) {
		rank.font = HighlightedScoreFont;
		highscoreHighlighted = true;
	}

	void SwitchToPuzzleMode() {
		SetMode("puzzle");
	}
	
	void SwitchToTimeMode() {
		SetMode("time");
	}

	void HideMe() {
		gameObject.SetActive(false);
	}
}
