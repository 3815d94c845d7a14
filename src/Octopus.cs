/*
 * A Vehicle that takes any number of passengers while it is on screen, then exits. WakeUp plays
 * "enter", then loops "comeWithMe" and starts the countdown shown in timeLabel. LeaveLane or
 * BeHappyAndLeaveLane switch to "exit"; when it finishes, the game scene is told and Deactivate
 * destroys the seated guys and hides the octopus. Update fades its audio in toward the effects
 * volume, and out during the exit.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;

public class Octopus : Vehicle {

	public SkeletonAnimation skeletonAnimation;
	public tk2dTextMesh timeLabel;
	private float StartTime;
	private bool visible = true;
	public AudioSource MyAudioSource;
	private float FXVolume;
	private bool IsAvailable;

	// Use this for initialization
	public override void Start () {
		base.Start ();
		// Subscribed once in Start; AnimationFinished acts only when track 0 is playing "exit".
		skeletonAnimation.state.End += AnimationFinished;
		this.gameObject.SetActive (false);
	}
	
	public void WakeUp()
	{
		skeletonAnimation.state.SetAnimation(0, "enter", false);
		skeletonAnimation.state.AddAnimation(0, "comeWithMe", true, 0f);
		FXVolume = gameScript.GetFXVolume ();
		StartTime = Time.time;
		IsAvailable = true;
		IsLeaving = false;
	}

	public void Update()
	{
		// Remaining seconds rounded up: with a 10 s duration and 3.2 s elapsed, the label shows 7.
		timeLabel.text = Mathf.CeilToInt (gameScript.GetOctopusDurationTime () - (Time.time - StartTime)).ToString ();

		if(skeletonAnimation.state.GetCurrent (0).animation.name == "exit")
		{
			if (MyAudioSource.volume > 0) {
				MyAudioSource.volume = MyAudioSource.volume - Time.deltaTime;
			}
		}
		else
		{
			if (MyAudioSource.volume < FXVolume) {
				MyAudioSource.volume = MyAudioSource.volume + Time.deltaTime;
			}

			if(!visible)
			{
				gameObject.GetComponent<Renderer> ().enabled = true;
				visible = true;
			}
		}
	}

	public void Deactivate()
	{
		for (int i = 0; i < GuysSeated.Count; i++) {
			Destroy (GuysSeated [i].gameObject);
		}
		passengersOnBoard = 0;
		GuysSeated = new List<Guy> ();
		// The renderer stays off until Update sees a non-exit animation after reuse, so the
		// octopus is not drawn before its next entrance.
		gameObject.GetComponent<Renderer> ().enabled = false;
		visible = false;
		this.gameObject.SetActive (false);
	}

	private void AnimationFinished (Spine.AnimationState state, int trackIndex) {
		if (state.GetCurrent (0).animation.name == "exit") {
			gameScript.OctopusDestroyed ();
			Deactivate ();
		}
	}

	/// <summary>
	/// Capacity is not limited here; IsFull always returns false.
	/// </summary>
	public override void SetMaxPassengersCount(int num)
	{
		//DO NOTHING
		num = 100;
	}
	
	public override void AddPassenger(Guy guy)
	{
		int slot = SlotToFill();
		guy.gameObject.transform.parent = Slots[slot];
		SeatGuy (guy);
		passengersOnBoard++;
	}

	public override void LastOfGroupAdded()
	{
		if (IsLeaving == false) {
			BeHappy ();
			MakeMyPassengersHappy();
		}
	}
	
	/// <summary>
	/// Fills slots in order until they run out, then cycles through slots 3, 4 and 5. Example with
	/// 6 slots: passenger 6 goes to slot 3, 7 to 4, 8 to 5 and 9 to 3 again.
	/// </summary>
	private int SlotToFill() {
		if (passengersOnBoard < Slots.Length) {
			return passengersOnBoard;
		} else {
			return passengersOnBoard % 3 + 3;
		}
	}
	
	public override void SeatGuy(Guy guy) {
		// Each time the seated count reaches a multiple of 3 at or beyond the slot count, every
		// seated guy is moved by (0, -3, -1) in world space, clearing the slot positions that the
		// next three will reuse.
		if (GuysSeated.Count >= Slots.Length && GuysSeated.Count % 3 == 0) {
			for (int i = 0; i < GuysSeated.Count; i++) {
				GuysSeated [i].transform.Translate (new Vector3 (0, -3, -1), Space.World);
			}
		}
		GuysSeated.Add (guy);
	}

	public override string GetSortingLayerName()
	{
		return "Water4";
	}

	/// <summary>
	/// Set by WakeUp and cleared once leaving starts; the group size is ignored.
	/// </summary>
	public override bool IsAvailableFor(int num)
	{
		return IsAvailable;
	}

	public override bool IsPotentiallyAvailableFor(int num)
	{
		return true;
	}

	public override bool IsFull()
	{
		return false;
	}

	public override void BeHappyAndLeaveLane()
	{
		if (IsLeaving == false) {
			IsAvailable = false;
			IsLeaving = true;
			skeletonAnimation.state.SetAnimation(0, "exit", false);
		}
	}

	public override void LeaveLane()
	{
		if (IsLeaving == false) {
			IsAvailable = false;
			IsLeaving = true;
			skeletonAnimation.state.SetAnimation(0, "exit", false);
		}
	}

	public override void BeHappy()
	{
		// The happy reaction is skipped while "enter" is still playing, so the entrance is not cut
		// short; "comeWithMe" is queued so the loop resumes afterwards.
		if (IsLeaving == false && skeletonAnimation.state.GetCurrent (0).animation.name != "enter") {
			skeletonAnimation.state.SetAnimation (0, "happy", false);
			skeletonAnimation.state.AddAnimation (0, "comeWithMe", true, 0f);
		}
	}

	public override void Celebrate()
	{
		
	}

	public override bool IsReady()
	{
		if(skeletonAnimation != null)
		{
			// Not ready during "exit" or any animation other than these three.
			return (skeletonAnimation.state.GetCurrent (0).animation.name == "comeWithMe" || skeletonAnimation.state.GetCurrent (0).animation.name == "happy" || skeletonAnimation.state.GetCurrent (0).animation.name == "enter");
		}
		else
		{
			return false;
		}
	}
}
