/*
 * Runs one colour-collection mission. SetMission sets a colour index and a target count, and
 * Collect counts down pick-ups of that colour. Reaching zero marks the mission done, shows the
 * super ring and returns bonus moves. Update scales the Task object up or down by 4 per second
 * while its appearing or disappearing flag is set. HideTask and MissionEnd close the mission;
 * MissionEnd sends the result to Unity Analytics and, on success, keeps the object visible for two
 * more seconds. Sprite IDs are looked up on enable or on the first SetMission, whichever comes
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mission : MonoBehaviour {

	public tk2dSprite GuySprite;

	private int Amount = 0;
	private int CurrentLevelNumber = 0;
	public tk2dTextMesh AmountSprite;
	public tk2dTextMesh XSprite;
	public tk2dFontData BlueMissionFont;
	public tk2dFontData GreenMissionFont;
	public tk2dFontData PinkMissionFont;
	public tk2dFontData PurpleMissionFont;
	public tk2dFontData RedMissionFont;
	public tk2dFontData YellowMissionFont;
	/// <summary>
	/// Indexed by colour number in the same order as the switch in SetupGuyColor: 0 blue, 1 green,
	/// 2 pink, 3 purple, 4 red, 5 yellow.
	/// </summary>
	private tk2dFontData[] MissionFonts = new tk2dFontData[6];
	/// <summary>
	/// Stays -1 until SetMission runs, so no colour from 0 to 5 matches in Collect before a mission
	/// is set.
	/// </summary>
	private int GuyColor = -1;
	private int BlueID;
	private int GreenID;
	private int PinkID;
	private int PurpleID;
	private int RedID;
	private int YellowID;
	private bool IDsSet = false;
	public Animator animator;
	private bool MissionAccomplished = false;
	public PassengersGameScene GameScript;
	public GameObject Task;
	private bool TaskIsAppearing = false;
	private bool TaskIsDisappearing = false;
	public OctoSuperRing SuperRing;
	public OctoBonus OctoBonusBatch;
	private int getMoveHash = Animator.StringToHash("GetMove");
	private int resetHighlightHash = Animator.StringToHash("ResetHighlight");

	// Use this for initialization
	void Start () {
		MissionFonts [0] = BlueMissionFont;
		MissionFonts [1] = GreenMissionFont;
		MissionFonts [2] = PinkMissionFont;
		MissionFonts [3] = PurpleMissionFont;
		MissionFonts [4] = RedMissionFont;
		MissionFonts [5] = YellowMissionFont;
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {

		if(TaskIsAppearing)
		{
			if(Task.transform.localScale.x < 1)
			{
				// Grows x and y by 4 per second, so the pop-in from 0 takes about a quarter
				// second; the else branch snaps to exactly 1 to drop any overshoot.
				Task.transform.localScale = new Vector3(Task.transform.localScale.x + 4*Time.deltaTime,
														Task.transform.localScale.y + 4*Time.deltaTime,
														Task.transform.localScale.y);
			}
			else
			{
				Task.transform.localScale = new Vector3(1,1,1);
				TaskIsAppearing = false;

			}
		}

		if(TaskIsDisappearing)
		{
			if(Task.transform.localScale.x > 0)
			{
				// Shrinks at the same 4 per second, and the else branch clamps to 0 so the task
				// ends fully hidden.
				Task.transform.localScale = new Vector3(Task.transform.localScale.x - 4*Time.deltaTime,
					Task.transform.localScale.y - 4*Time.deltaTime,
					Task.transform.localScale.y);
			}
			else
			{
				Task.transform.localScale = new Vector3(0,0,1);
				TaskIsDisappearing = false;
			}
		}


	}

	void OnEnable()
	{
		// Runs on every enable, so the ring and bonus badge left over from an earlier mission are
		// hidden again.
		SetupSpriteIDs ();
		SuperRing.gameObject.SetActive (false);
		OctoBonusBatch.gameObject.SetActive (false);
		animator.SetTrigger (resetHighlightHash);
	}

	void SetupSpriteIDs()
	{
		// IDs
		BlueID = GuySprite.GetSpriteIdByName("guy_blue");
		GreenID = GuySprite.GetSpriteIdByName("guy_green");
		PinkID = GuySprite.GetSpriteIdByName("guy_pink");
		PurpleID = GuySprite.GetSpriteIdByName("guy_purple");
		RedID = GuySprite.GetSpriteIdByName("guy_red");
		YellowID = GuySprite.GetSpriteIdByName("guy_yellow");
		IDsSet = true;
	}

	public void SetMission(int levelNr, int amount, int colNr)
	{
		if(!IDsSet)
		{
			SetupSpriteIDs();
		}
		SetColor(colNr);
		SetAmount(amount);
		CurrentLevelNumber = levelNr;
		MissionAccomplished = false;
		// The Task starts at zero scale before the object is activated, so each new mission pops
		// in from nothing; clearing MissionAccomplished lets the next completion pay out again.
		Task.transform.localScale = new Vector3(0,0,1);
		TaskIsAppearing = true;
		this.gameObject.SetActive(true);
	}

	//Returns the bonus moves earned when this pick-up completes the mission, otherwise 0
	public int Collect(int val, int colNr)
	{
		// Example: with Amount 3, Collect(2, same colour) leaves 1 and returns 0. A further
		// Collect(2) clamps Amount to 0, sets the flag and returns 1 or 2. Later calls at zero
		// return 0 because the flag is already set.
		if(colNr == GuyColor)
		{
			SetAmount(Amount-val);
			if(Amount == 0)
			{
				if(!MissionAccomplished)
				{
					MissionAccomplished = true;
					TaskIsDisappearing = true;
					SuperRing.gameObject.SetActive(true);
					animator.SetTrigger(getMoveHash);
					// Play Sound
					PlaySound();
					return GetOctoBonusMoves();
				}
			}
		}
		return 0;
	}

	public void HideTask()
	{
		// On success the task has already shrunk in Collect, so only the ring is stopped and the
		// bonus badge is shown.
		if(MissionAccomplished)
		{
			MissionEndSuperRing();
		}
		else
		{
			TaskIsDisappearing = true;
		}
	}

	void MissionEndSuperRing()
	{
		SuperRing.StopLooping();
		if(MissionAccomplished)
		{
			OctoBonusBatch.SetBonusMoves(GetOctoBonusMoves());
			OctoBonusBatch.gameObject.SetActive(true);
		}
	}

	public bool MissionEnd()
	{
		SendAnalyticsCustomEventOctopusMission (MissionAccomplished);
		// A completed mission stays visible for 2 seconds through HideDelayed; a failed one
		// disappears at once.
		if (MissionAccomplished) {
			GameManager.AddOctosAccomplished();
			StartCoroutine(HideDelayed());
		} else {
			this.gameObject.SetActive(false);
		}

		return MissionAccomplished;
	}

	IEnumerator HideDelayed()
	{
		yield return new WaitForSeconds(2.0f);
		this.gameObject.SetActive (false);
	}

	void SetAmount(int amount)
	{
		// Clamped at 0, so collecting too much (Amount 1, val 3) still ends at exactly 0 and meets
		// the completion check in Collect.
		Amount = Mathf.Max(0,amount);
		AmountSprite.text = Amount.ToString ();
	}

	void SetColor(int colNr)
	{
		GuyColor = colNr;
		SetupGuyColor ();
	}

	public int GetColor()
	{
		return GuyColor;
	}

	int GetOctoBonusMoves()
	{
		// Levels below 33 earn 1 bonus move; level 33 and above earn 2.
		if(CurrentLevelNumber < 33)
		{
			return 1;
		}
		else
		{
			return 2;
		}
	}

	void SetupGuyColor()
	{
		// GuyColor must be 0 to 5 because it indexes MissionFonts directly; the default case below
		// only chooses the sprite.
		AmountSprite.font = MissionFonts [GuyColor];
		XSprite.font = MissionFonts [GuyColor];
		switch(GuyColor)
		{
		case 0:
			GuySprite.SetSprite(BlueID);
			break;
		case 1:
			GuySprite.SetSprite(GreenID);
			break;
		case 2:
			GuySprite.SetSprite(PinkID);
			break;
		case 3:
			GuySprite.SetSprite(PurpleID);
			break;
		case 4:
			GuySprite.SetSprite(RedID);
			break;
		case 5:
			GuySprite.SetSprite(YellowID);
			break;
		default:
			GuySprite.SetSprite(BlueID);
			break;
		}
	}

	void PlaySound()
	{
		GetComponent<AudioSource> ().volume = GameScript.GetFXVolume ();
		GetComponent<AudioSource> ().Play ();
	}

	private void SendAnalyticsCustomEventOctopusMission(bool accomplished){
		string eventName = "OctopusMission";
		var paramDict = new Dictionary<string, object>(); 
		paramDict.Add("Accomplished", accomplished); 
		UnityEngine.Analytics.Analytics.CustomEvent(eventName,paramDict);
	}
}
