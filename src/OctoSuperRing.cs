/*
 * Plays a ring animation with a SuperYay graphic that pops in on enable. While IsLooping is set,
 * reaching frame 29 jumps back to frame 15, so frames 15 to 29 repeat. StopLooping lets the
 * animation run on to its end, where the object deactivates itself, and shrinks SuperYay at 4 per
 * second. The event handlers are attached only on the first enable, because AEAnim stays set after
 * that.
 */
using UnityEngine;

public class OctoSuperRing : MonoBehaviour {

	public GameObject SuperYay;

	private AfterEffectAnimation AEAnim;
	private bool IsLooping = false;
	private bool IsAppearing = false;
	private bool IsDisappearing = false;

	void OnEnable()
	{
		IsLooping = true;
		IsAppearing = true;
		IsDisappearing = false;
		SuperYay.transform.localScale = new Vector3 (0, 0, 1);

		if (AEAnim == null) {
			SetupAEAnim ();
		}

		// Rewinds before playing, so a re-enabled ring starts at frame 0 and not where it was last
		// deactivated.
		AEAnim.GoToAndStop (0);
		AEAnim.Play ();
	}

	// Update is called once per frame
	void Update () {
		if(IsAppearing)
		{
			if(SuperYay.transform.localScale.x < 1)
			{
				SuperYay.transform.localScale = new Vector3(SuperYay.transform.localScale.x + 4*Time.deltaTime,
															SuperYay.transform.localScale.y + 4*Time.deltaTime,
															SuperYay.transform.localScale.y);
			}
			else
			{
				SuperYay.transform.localScale = new Vector3(1,1,1);
				IsAppearing = false;
				
			}
		}
		
		if(IsDisappearing)
		{
			if(SuperYay.transform.localScale.x > 0)
			{
				SuperYay.transform.localScale = new Vector3(SuperYay.transform.localScale.x - 4*Time.deltaTime,
															SuperYay.transform.localScale.y - 4*Time.deltaTime,
															SuperYay.transform.localScale.y);
			}
			else
			{
				SuperYay.transform.localScale = new Vector3(0,0,1);
				IsDisappearing = false;
			}
		}
	}

	void SetupAEAnim()
	{
		AEAnim = transform.GetComponentsInChildren<AfterEffectAnimation> ()[0];
		AEAnim.OnAnimationComplete += OnAnimationComplete;
		AEAnim.OnEnterFrame += OnEnterFrame;
	}

	void OnAnimationComplete()
	{
		AEAnim.GoToAndStop (0);
		gameObject.SetActive (false);
	}

	void OnEnterFrame(int index)
	{
		if (index == 29) {
			if(IsLooping)
			{
				AEAnim.GoToAndPlay(15);
			}
		}
	}

	public void StopLooping()
	{
		IsLooping = false;
		IsDisappearing = true;
	}
}
