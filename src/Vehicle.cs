using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A vehicle on one lane: takes guys of its colour up to its capacity, tells the game scene when it
/// is full and when a group has reached its seats, and drives off when sent. Capacity 0 (kids mode)
/// takes the first group of its colour whatever its size, and that group fills it.
/// </summary>
public class Vehicle : MonoBehaviour {

	public int colorNumber;
	public int laneNumber;
	/// <summary>
	/// The prefab's kind, as GameManager.AddVehicleSentOff counts it: "Cat", "Rollerskate",
	/// "Pencil", "Carton", "Formula", "Fish", "Rahmen", "Seehorse" or "Teapot".
	/// </summary>
	public string VehicleKind;
	public Transform[] Slots = new Transform[6];
	public List<Guy> GuysSeated = new List<Guy> ();
	public int passengersOnBoard;
	public bool IsLeaving;
	public Animator animator;
	public float EnterTime = 1.0f;
	public float LeaveTime = 1.0f;
	public PassengersGameScene gameScript;

	private int maxPassengers;
	private bool entered = false;
	private bool registeredAsFull = false;
	private bool filledAtOnce = false;
	private int enterHash = Animator.StringToHash ("enter");
	private int leaveHash = Animator.StringToHash ("leave");
	private int happyHash = Animator.StringToHash ("happy");
	private int celebrateHash = Animator.StringToHash ("celebrate");

	public virtual void Start () {
	}

	public void SetGameScript (PassengersGameScene script) {
		gameScript = script;
	}

	public void SetLaneNumber (int lane) {
		laneNumber = lane;
	}

	public virtual void SetMaxPassengersCount (int num) {
		maxPassengers = num;
	}

	public int GetMaxPassengerCount () {
		return maxPassengers;
	}

	public int FreeSeats () {
		return Mathf.Max (0, maxPassengers - passengersOnBoard);
	}

	public void GoToSortingLayer (string layerName) {
		GetComponent<Renderer> ().sortingLayerName = layerName;
	}

	public virtual string GetSortingLayerName () {
		return GetComponent<Renderer> ().sortingLayerName;
	}

	public int GetSortingOrder () {
		return GetComponent<Renderer> ().sortingOrder;
	}

	/// <summary>
	/// Shows one seat per place offered: the first capacity slots, or all of them for capacity 0.
	/// </summary>
	public void InitializationDone () {
		for (int i = 0; i < Slots.Length; i++) {
			Slots [i].gameObject.SetActive (maxPassengers == 0 || i < maxPassengers);
		}
	}

	public void DoEnter () {
		animator.SetTrigger (enterHash);
		StartCoroutine (EnterDelayed ());
	}

	IEnumerator EnterDelayed () {
		yield return new WaitForSeconds (EnterTime);
		entered = true;
	}

	public virtual bool IsReady () {
		return entered && !IsLeaving;
	}

	public virtual bool IsFull () {
		return passengersOnBoard > 0 && passengersOnBoard >= maxPassengers;
	}

	/// <summary>
	/// Ignores whether the vehicle has finished entering; a group of 0 never fits.
	/// </summary>
	public virtual bool IsPotentiallyAvailableFor (int num) {
		return num > 0 && !IsLeaving && !IsFull () && (maxPassengers == 0 || num <= FreeSeats ());
	}

	public virtual bool IsAvailableFor (int num) {
		return IsReady () && IsPotentiallyAvailableFor (num);
	}

	/// <summary>
	/// Called for each guy of a dropped group straight after the drop; the game scene hears at once,
	/// and once, when the vehicle becomes full.
	/// </summary>
	public virtual void AddPassenger (Guy guy) {
		guy.gameObject.transform.parent = Slots [passengersOnBoard % Slots.Length];
		SeatGuy (guy);
		passengersOnBoard++;
		if (IsFull () && !registeredAsFull) {
			registeredAsFull = true;
			gameScript.RegisterAsFull ();
		}
	}

	public virtual void SeatGuy (Guy guy) {
		GuysSeated.Add (guy);
	}

	public void FillAtOnce () {
		filledAtOnce = true;
	}

	/// <summary>
	/// The group's last guy has reached his seat.
	/// </summary>
	public virtual void LastOfGroupAdded () {
		if (IsFull ()) {
			gameScript.RegisterAsReadyToLeave (laneNumber, filledAtOnce);
		} else {
			BeHappy ();
			MakeMyPassengersHappy ();
			gameScript.HappyTriggered (laneNumber);
		}
	}

	protected void MakeMyPassengersHappy () {
		for (int i = 0; i < GuysSeated.Count; i++) {
			GuysSeated [i].BeHappy ();
		}
	}

	/// <summary>
	/// Puzzle mode, at the level's end: the scene plays the take-off sound itself.
	/// </summary>
	public virtual void BeHappyAndLeaveLane () {
		if (!IsLeaving) {
			for (int i = 0; i < GuysSeated.Count; i++) {
				GuysSeated [i].BeHappyEverAfter ();
			}
			Leave (false);
		}
	}

	public virtual void LeaveLane () {
		Leave (true);
	}

	void Leave (bool playWheee) {
		if (IsLeaving) {
			return;
		}
		IsLeaving = true;
		GameManager.AddVehicleSentOff (VehicleKind);
		if (playWheee) {
			gameScript.PlayWheee (passengersOnBoard);
		}
		animator.SetTrigger (leaveHash);
		StartCoroutine (LeaveDelayed ());
	}

	/// <summary>
	/// The seated guys are children of the slots, so they go with the vehicle.
	/// </summary>
	IEnumerator LeaveDelayed () {
		yield return new WaitForSeconds (LeaveTime);
		gameScript.VehicleDestroyed (laneNumber);
		Destroy (gameObject);
	}

	public virtual void BeHappy () {
		animator.SetTrigger (happyHash);
	}

	public virtual void Celebrate () {
		animator.SetTrigger (celebrateHash);
		for (int i = 0; i < GuysSeated.Count; i++) {
			GuysSeated [i].Celebrate ();
		}
	}
}
