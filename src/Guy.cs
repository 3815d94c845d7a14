/*
 * Controls one passenger: its Spine animation on track 0, its walk along a waypoint path, pointer
 * input, following a group leader, and sliding into a vehicle seat. Update does the per-frame
 * movement, and the mouse callbacks turn touches into pick-ups, stretches, taps and throws that
 * are passed to PassengersGameScene through GuyPicked and GuyReleased. Public methods such as
 * PickedUp, SetLeader, DropBackToQueue and SeatMeAt set the same flags from outside. The flags
 * pickedUp, movingInQueue, isStretching and seated are the shared state. Seated blocks most input,
 * and isHappyEverAfter stops every Update step except the seating slide.
 */
using UnityEngine;
using System.Collections;

public class Guy : MonoBehaviour {

	public SkeletonAnimation skeletonAnimation;
	public PassengersGameScene gameScript;
	public int colorNumber;
	public float speed = 200f; //when on the go
	/// <summary>
	/// Distance at which a move target counts as reached. It is used for both path waypoints and
	/// the seat.
	/// </summary>
	public float reachDistance = 10f;
	/// <summary>
	/// Overwritten by SeatMeAt with 700, or 3000 for a vehicle named "Octopus".
	/// </summary>
	public float speedWhenSeated = 700f;
	/// <summary>
	/// World point of the latest press or drag. OnMouseUp uses it as the start point of a throw.
	/// </summary>
	public Vector3 positionWhenTouched = new Vector3 (0f, 0f, 0f);
	public bool movingInQueue;
	public bool pickedUp;
	public bool isStretching;
	public bool seated;
	public bool arrivedAtVehicle;
	public Vehicle ImInThisVehicle;
	public bool ImLastOfMyGroup;
	public float pickedUpGroupShift = 15f;
	public bool pickedWithOthers;
	public int[] Friendships = new int[2]; // amount followed by position in group
	public Guy LeaderGuy;
	public EditorPathScript PathToFollow;
	/// <summary>
	/// Advances by one each time the current waypoint is reached, until it equals targetWayPointID.
	/// </summary>
	public int currentWayPointID;
	public int targetWayPointID;
	public Vector3 currPosition;
	public Easy2DShadow shadow;
	public Renderer renderer;
	/// <summary>
	/// Set on press and on PickedUp. Dragging and group following wait 0.15 s after it, and a
	/// release within 0.2 s counts as a tap.
	/// </summary>
	public float touchedTime;
	public bool isHappyEverAfter = false;
	public bool puzzleWon = false;
	/// <summary>
	/// Time of the previous tap. A second tap within 0.25 s of it counts as a double tap.
	/// </summary>
	public float LastTapTime;
	
	void Start () {
		touchedTime = Time.time;
		LastTapTime = Time.time;
	}
	
	void Update () 
	{
		
		// Seat slide toward the parent's origin at speedWhenSeated per second. The distance is
		// measured before the move, so the snap happens on the frame after the guy gets within
		// reachDistance. At 700 and 60 fps that is about 11.7 units per frame. arrivedAtVehicle
		// stops this block from running again, so LastOfGroupAdded fires at most once per guy.
		if (seated && !arrivedAtVehicle)
		{
			float distance = Vector3.Distance(new Vector3 (0f, 0f, 0f), transform.localPosition);
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, new Vector3 (0f, 0f, 0f), Time.deltaTime * speedWhenSeated);
			if (distance <= reachDistance) {
				arrivedAtVehicle = true;
				transform.localPosition = new Vector3 (0f, 0f, 0f);
				transform.localRotation = Quaternion.identity;
				transform.localScale = new Vector3 (transform.localScale.x * 0.8f, transform.localScale.y * 0.8f, 1f);
				if (ImInThisVehicle != null) {
					renderer.sortingLayerName = ImInThisVehicle.GetSortingLayerName ();
					renderer.sortingOrder = ImInThisVehicle.GetSortingOrder ();
					if (ImLastOfMyGroup) {
						ImInThisVehicle.LastOfGroupAdded ();
					}
				}
			}
		}

		// Once happy ever after, idle fidgets, queue walking and group following all stop.
		if (!isHappyEverAfter) {


			// Fidgets start only from the idle03 loop, and each one queues idle03 again. A floored
			// roll in 0–600 hits one of five cases, about one frame in 120. While seated the roll
			// is 0–300, about one frame in 60. A standing guy waves only if the scene reports it
			// can be dropped.
			if (skeletonAnimation.state.GetCurrent (0).animation.name == "idle03") {
				
				if (!seated) {
					int randomAnimation = (int)Mathf.Floor (Random.Range (0f, 600f));
					switch (randomAnimation) {

					case 10:
						skeletonAnimation.state.SetAnimation (0, "idle01", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 20:
						skeletonAnimation.state.SetAnimation (0, "idle02", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 30:
						skeletonAnimation.state.SetAnimation (0, "idle04", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 40:
						if (gameScript.GuyCanBeDropped (this)) {
							skeletonAnimation.state.SetAnimation (0, "waving", false);
							skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						}
						break;
			
					case 50:
						if (gameScript.GuyCanBeDropped (this)) {
							skeletonAnimation.state.SetAnimation (0, "wavingAlt", false);
							skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						}
						break;
			
					default:// DO NOTHING
						break;
			
					}
				} else {
					int randomAnimation = (int)Mathf.Floor (Random.Range (0f, 300f));
					switch (randomAnimation) {

					case 10:
						skeletonAnimation.state.SetAnimation (0, "waving", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 20:
						skeletonAnimation.state.SetAnimation (0, "wavingAlt", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 30:
						skeletonAnimation.state.SetAnimation (0, "idle01", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 40:
						skeletonAnimation.state.SetAnimation (0, "idle02", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					case 50:
						skeletonAnimation.state.SetAnimation (0, "idle04", false);
						skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
						break;
			
					default:// DO NOTHING
						break;
			
					}
				}
			}

			// Walks the path one waypoint at a time. At the target waypoint, a guy still flagged
			// pickedUp goes back to the GuyQueue layer and gets its shadow back, which ends the
			// pick-up.
			if (movingInQueue && !isStretching) {
				float distance = Vector3.Distance (PathToFollow.path_objs [currentWayPointID].position, (transform.position));
				transform.position = Vector3.MoveTowards (transform.position, PathToFollow.path_objs [currentWayPointID].position, Time.deltaTime * speed);
				if (distance <= reachDistance) {
					if (currentWayPointID < targetWayPointID) {
						currentWayPointID++;
					} else {
						if (pickedUp) {
							renderer.sortingLayerName = "GuyQueue";
							shadow.enabled = true;
							pickedUp = false;
						}
					}
				}
				// Sorting order comes from the absolute local y. For example, y of -120 gives
				// order 120, so guys further from y 0 draw over nearer ones.
				renderer.sortingOrder = (int) Mathf.Abs (gameObject.transform.localPosition.y);
				if (skeletonAnimation.state.GetCurrent (0).animation.name == "hold") {
					skeletonAnimation.state.SetAnimation (0, "idle03", true);
				} 
			}
			
			if (pickedWithOthers) { 
				if (LeaderGuy != null) {
					if (Time.time > touchedTime + 0.15f) { 
						// Takes a slot relative to the leader. x moves by pickedUpGroupShift per
						// place of difference, and y drops by 2 per place. Example: leader at
						// place 2, this guy at place 0 gives x+30 and y-4 with the default shift
						// of 15.
						Vector3 target = new Vector3 (LeaderGuy.gameObject.transform.position.x + pickedUpGroupShift * (LeaderGuy.GetPositionInGroup () - Friendships [1]), LeaderGuy.gameObject.transform.position.y - 2f * Mathf.Abs (LeaderGuy.GetPositionInGroup () - Friendships [1]), LeaderGuy.gameObject.transform.position.z);
						transform.position = Vector3.MoveTowards (transform.position, target, Time.deltaTime * 300f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ignored while seated. A pick-up happens only if the scene allows it, and GuyPicked then
	/// tells the scene.
	/// </summary>
	void OnMouseDown () 
	{
		if (!seated) {
			isStretching = false;
			positionWhenTouched = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			touchedTime = Time.time;
			if (!pickedUp) {
				if (gameScript.GuyCanBeDropped (this)) {
					pickedUp = true;
					gameScript.GuyPicked (this);
				}
			}
		}
	}

	void OnMouseDrag () 
	{
		// Saved before the update so the upward-drag check below compares this frame's touch with
		// the last one.
		Vector3 previousPositionWhenTouched = positionWhenTouched;
		if (!seated) {

			positionWhenTouched = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// There are three drag modes. A carried guy follows the pointer at 300 units/s after
			// the 0.15 s delay, keeping its z. A stretching guy is lifted above its waypoint.
			// Otherwise, an upward drag starts a stretch.
			if (pickedUp) {
				if (Time.time > touchedTime + 0.15f) { 
					Vector3 position = new Vector3 (positionWhenTouched.x, positionWhenTouched.y, transform.position.z);
					transform.position = Vector3.MoveTowards (transform.position, position, Time.deltaTime * 300f);
				}
			} else if (isStretching) {
				// The lift is the pointer's distance from the waypoint divided by 10, capped at
				// 10. A pointer 60 units away gives a lift of 6, and 150 units away gives 10.
				float deltaY = Mathf.Min(10f, Vector2.Distance (new Vector2 (PathToFollow.path_objs [currentWayPointID].position.x, PathToFollow.path_objs [currentWayPointID].position.y), new Vector2 (positionWhenTouched.x, positionWhenTouched.y)) / 10f);
				transform.position = new Vector3(transform.position.x, PathToFollow.path_objs [currentWayPointID].position.y + deltaY , transform.position.z);
			} else if (positionWhenTouched.y > previousPositionWhenTouched.y) {
				Stretch ();
			}
		}
	}

	void OnMouseUp() 
	{
		Vector3 releasedPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// A guy on the ground ends any stretch with a sound when sound is on. Only a quick tap
		// under 0.2 s jumps and is reported with strength 0.
		if (!pickedUp) {
			// it was OnGround
			if (isStretching) {
				isStretching = false;
				if (GameManager.SoundIsOn ()) {
					GetComponent<AudioSource> ().Play ();
				}
			}
			if (Time.time < touchedTime + 0.2f) {
				Jump();
				LastTapTime = Time.time;
				gameScript.GuyReleased(this, releasedPosition, 0f);
			}
		}
		else if (!seated) {
			// The throw strength: squared drag length times frame time.
			float throwStrength = (positionWhenTouched - releasedPosition).sqrMagnitude * Time.deltaTime;
			// A quick tap on a carried guy first checks for a double tap. If there is one, the
			// release has already been reported with strength 1.
			if (Time.time < touchedTime + 0.2f && ReactOnDoubleTap(Camera.main.ScreenToWorldPoint (Input.mousePosition))) {
				return;
			}
			// A release at or below the press point zeroes the strength, so only upward flicks
			// throw.
			if (positionWhenTouched.y >= releasedPosition.y) {
				throwStrength = 0f;
			}
			gameScript.GuyReleased(this, releasedPosition, throwStrength);
		}
	}

	/// <summary>
	/// Example: taps at 5.00 s and 5.20 s make a double tap, which is reported as a release with
	/// strength 1 and returns true. A single tap records its time, jumps, and returns false so the
	/// caller goes on to the normal release.
	/// </summary>
	bool ReactOnDoubleTap (Vector3 pos)
	{
		if(Time.time < LastTapTime + 0.25f) 
		{
			LastTapTime = Time.time;
			gameScript.GuyReleased(this, pos, 1f);
			return true;
		}
		LastTapTime = Time.time;
		Jump();
		return false;
	}
	
	public void SetGameScript (PassengersGameScene script) {
		gameScript = script;
	}

	public void SetPathToFollow (EditorPathScript path) {
		PathToFollow = path;
	}

	public void SetTargetWayPointID (int id) {
		targetWayPointID = id;
	}

	public Vector3 GetTargetPosition () {
		return PathToFollow.path_objs [targetWayPointID].position;
	}

	public int GetFriendsAmount () {
		return Friendships [0];
	}

	public int GetPositionInGroup () {
		return Friendships [1];
	}

	/// <summary>
	/// Friends ahead also push this guy's place back. For example, {1,0} plus 2 becomes {3,2}.
	/// AddFriendsBehind only raises the count.
	/// </summary>
	public void AddFriendsAhead (int amount) {
		Friendships [0] += amount;
		Friendships [1] += amount;
	}

	public void AddFriendsBehind (int amount) {
		Friendships [0] += amount;
	}

	//SKELETAL ANIMATIONS

	public void Jump () {
		skeletonAnimation.state.SetAnimation (0, "jumping", false);
		AddIdle ();
	}

	public void JumpForever () {
		skeletonAnimation.state.SetAnimation (0, "jumping", true);
	}

	public void ReleaseAndLand () {
		skeletonAnimation.state.SetAnimation (0, "release", false);
		skeletonAnimation.state.AddAnimation (0, "landing", true, 0f);
		AddIdle ();
	}

	void Release () {
		skeletonAnimation.state.SetAnimation (0, "release", false);
		AddIdle ();
	}

	public void Stretch () {
		isStretching = true;
		skeletonAnimation.state.SetAnimation (0, "stretch", false);
		AddIdle ();
	}
	
	public void Connect (int sideNum) {
		switch (sideNum) {
			case 1:
				skeletonAnimation.state.SetAnimation (0, "connectRight", false);
				AddIdle ();
				break;
			case 2:
				skeletonAnimation.state.SetAnimation (0, "connectLeft", false);
				AddIdle ();
				break;
			default:
				skeletonAnimation.state.SetAnimation (0, "connecting", false);
				AddIdle ();
				break;
		}
	}

	public void BeHappy () {
		skeletonAnimation.state.SetAnimation (0, "happy", false);
		AddIdle ();
	}

	/// <summary>
	/// Turning off the collider stops all further mouse callbacks. The jumping animation loops
	/// until something else replaces it.
	/// </summary>
	public void Celebrate () {
		puzzleWon = true;
		gameObject.GetComponent<Collider2D> ().enabled = false;
		skeletonAnimation.state.SetAnimation (0, "jumping", true);
	}

	/// <summary>
	/// The flag takes effect at once, so fidgets stop during the 0.3 s wait before the happy loop
	/// starts.
	/// </summary>
	public void BeHappyEverAfter () {
		isHappyEverAfter = true;
		StartCoroutine(BeHappyEverAfterDelayed());
	}
	
	IEnumerator BeHappyEverAfterDelayed () {
		yield return new WaitForSeconds(0.3f);
		skeletonAnimation.state.SetAnimation (0, "happy", true);
	}
	
	/// <summary>
	/// The group place turns into a staggered start: delay × 0.2 s plus a random 0–0.1 s. Place 3
	/// starts after 0.6–0.7 s. Resetting touchedTime makes followers and dragging wait 0.15 s from
	/// now.
	/// </summary>
	public void PickedUp (int delay) {
		StopMoveInQueue ();
		shadow.enabled = false;
		pickedUp = true;
		touchedTime = Time.time;
		renderer.sortingLayerName = "Interaction";
		if (delay > 0) {
			StartCoroutine(PickedUpWithDelay(delay * 0.2f));
		} else {
			skeletonAnimation.state.SetAnimation (0, "tap", false);
			skeletonAnimation.state.AddAnimation (0, "hold", true, 0f);
		}
	}
	
	IEnumerator PickedUpWithDelay (float delay) {
		yield return new WaitForSeconds(delay + UnityEngine.Random.Range(0f, 0.1f));
		skeletonAnimation.state.SetAnimation (0, "tap", false);
		skeletonAnimation.state.AddAnimation (0, "hold", true, 0f);
	}
	
	void AddIdle () {
		skeletonAnimation.state.AddAnimation (0, "idle03", true, 0f);
	}

	/// <summary>
	/// A running jump is left to play out. MoveInQueue then clears any group following so the guy
	/// walks the path again.
	/// </summary>
	public void DropBackToQueue () {
		if (skeletonAnimation.state.GetCurrent (0).animation.name != "jumping") {
			skeletonAnimation.state.SetAnimation (0, "idle03", true);
		}
		MoveInQueue ();
	}

	public void MoveInQueue () {
		movingInQueue = true;
		pickedWithOthers = false;
		LeaderGuy = null;
	}
	
	public void StopMoveInQueue () {
		movingInQueue = false;
	}

	public void SetLeader(Guy leader) {
		LeaderGuy = leader;
		pickedWithOthers = true;
	}

	/// <summary>
	/// Turning off the box collider ends input for good. Setting seated starts the slide in Update.
	/// ImLastOfMyGroup is only ever set here, never cleared.
	/// </summary>
	public void SeatMeAt (Vehicle vehicle, bool lastGuyOfGroup)
	{
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		pickedWithOthers = false;
		LeaderGuy = null;
		ImInThisVehicle = vehicle;
		speedWhenSeated = 700f;
		if (vehicle.gameObject.name == "Octopus") {
			speedWhenSeated = 3000f;
		}
		if (lastGuyOfGroup) {
			ImLastOfMyGroup = true;
		}
		seated = true;
		StopMoveInQueue ();
	}
	
	public void SetSortingOrder(int order)
	{
		renderer.sortingOrder = order;
	}
}
