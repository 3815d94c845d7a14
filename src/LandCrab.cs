/*
 * Extends Crab with an Animator-driven walk on and off the scene, plus Spine enter, exit and idle
 * clips. The progress field (0–3), set by the SetProgressTo methods, decides how Enter and MoveOn
 * act. The first entry picks a side from StartsLeft, and later entries happen only at progress 3,
 * always from the left. Reset clears progress and re-enables the object.
 */
using UnityEngine;
using System.Collections;

public class LandCrab : Crab 
{
	public Animator animator;
	
	private int progress;
	private Easy2DShadow shadow;
	private int StartLeftHash = Animator.StringToHash("startLeft");
	private int StartRightHash = Animator.StringToHash("startRight");
	private int MoveOnHash = Animator.StringToHash("moveOn");
	
	public bool StartsLeft = true;
	private bool EntersFirstTime = true;
	
	public override void Start()
	{
		base.Start();
		shadow = GetComponent<Easy2DShadow>();
	}
	
	public override void Reset()
	{
		base.Reset();
		// Turning the object off and on sends components such as the Animator through their
		// disable and enable steps again.
		gameObject.SetActive(false);
		EntersFirstTime = true;
		progress = 0;
		gameObject.SetActive (true);
	}
	
	void SetProgressTo1()
	{
		progress = 1;
	}
	
	void SetProgressTo2()
	{
		progress = 2;
	}
	
	void SetProgressTo3()
	{
		progress = 3;
	}
	
	public override void Enter()
	{
		if(EntersFirstTime)
		{
			if(StartsLeft)
			{
				animator.SetBool(StartLeftHash,true);
			}
			else
			{
				animator.SetBool(StartRightHash,true);
			}
			EntersFirstTime = false;
		}
		else if(progress == 3)
		{
			// Later entries come only from the left.
			animator.SetBool(StartLeftHash,true);
		}
	}
	
	public override void MoveOn()
	{
		animator.SetBool(StartLeftHash,false);
		animator.SetBool(StartRightHash,false);
		// At progress 2 the exit is triggered at once. Otherwise it waits one second.
		if(progress == 2)
			animator.SetTrigger(MoveOnHash);
		else
			StartCoroutine(MoveOnDelayed(1f));
	}
	
	public override IEnumerator MoveOnDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		// The start flags are cleared again so that one set by Enter during the wait doesn't
		// remain.
		animator.SetBool(StartLeftHash,false);
		animator.SetBool(StartRightHash,false);
		animator.SetTrigger(MoveOnHash);
	}
	
	public override void AddIdle()
	{
		skeletonAnimation.state.AddAnimation(0,"idleLeft", true, 0f);
	}
	
	void AnimateEnterSpine()
	{
		skeletonAnimation.state.SetAnimation(0,"enter", false);
		if(!isSad)
		{
			AddIdle();
		}
		else
		{
			// Queues a one-shot sad clip, then a looping sadIdle, unless the current entry is
			// already one of those.
			if(skeletonAnimation.state.GetCurrent(0).animation.name != "sad" && skeletonAnimation.state.GetCurrent(0).animation.name != "sadIdle")
			{
				skeletonAnimation.state.AddAnimation(0,"sad", false, 0f);
				skeletonAnimation.state.AddAnimation(0,"sadIdle", true, 0f);
			}
		}
	}
	
	void AnimateExitSpine()
	{
		skeletonAnimation.state.SetAnimation(0,"exit", false);
	}
	
	void ShowShadow()
	{
		if(shadow!=null)
		{
			shadow.enabled=true;
		}
	}
	
	void HideShadow()
	{
		if(shadow!=null)
		{
			shadow.enabled=false;
		}
	}
}
