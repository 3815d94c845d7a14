/*
 * Shows a crab's mood on track 0 of a Spine skeleton. Happy and excited reactions play a one-shot
 * dance or cheer and then call the AddIdle hook. The sad flag overrides both with a sad clip that
 * flows into a looping sad idle. Subclasses can override the Enter, MoveOn, AddIdle, Reset and
 * delayed move-on hooks.
 */
using UnityEngine;
using System.Collections;

public class Crab : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Set by BeSad and cleared only by Reset; while true, the reactions show sadness instead.
    /// </summary>
    public bool isSad;

    // Use this for initialization
    public virtual void Start ()
    {
        
    }
	
    // Update is called once per frame
    void Update ()
    {

    }

    public virtual void Reset()
    {
        isSad = false;
    }

    public virtual void Enter()
    {
    }

    public virtual void MoveOn()
    {
    }

    public void BeHappy()
    {
        // Reactions do nothing while track 0 is empty.
        if (skeletonAnimation.state.GetCurrent(0) != null)
        {
            if (!isSad)
            {
                // Skips restarting a dance already playing, so repeated calls don't stutter it.
                if (skeletonAnimation.state.GetCurrent(0).animation.name != "danceLeft")
                {
                    skeletonAnimation.state.SetAnimation(0, "danceLeft", false);
                    AddIdle();
                }
            }
            else
            {
                // Both sad clips count, so the queued sadIdle loop isn't reset to the one-shot.
                if (skeletonAnimation.state.GetCurrent(0).animation.name != "sad" && skeletonAnimation.state.GetCurrent(0).animation.name != "sadIdle")
                {
                    skeletonAnimation.state.SetAnimation(0, "sad", false);
                    skeletonAnimation.state.AddAnimation(0, "sadIdle", true, 0f);
                }
            }
        }
    }

    public void BeExcited()
    {
        if (skeletonAnimation.state.GetCurrent(0) != null)
        {
            if (!isSad)
            {
                if (skeletonAnimation.state.GetCurrent(0).animation.name != "cheerLeft")
                {
                    skeletonAnimation.state.SetAnimation(0, "cheerLeft", false);
                    AddIdle();
                }
            }
            else
            {
                if (skeletonAnimation.state.GetCurrent(0).animation.name != "sad" && skeletonAnimation.state.GetCurrent(0).animation.name != "sadIdle")
                {
                    skeletonAnimation.state.SetAnimation(0, "sad", false);
                    skeletonAnimation.state.AddAnimation(0, "sadIdle", true, 0f);
                }
            }
        }
    }

    public void BeHappyAndMoveOn()
    {
        if (!isSad)
        {
            BeHappy();
            // The base coroutine only waits out the delay.
            StartCoroutine(MoveOnDelayed(1.0f));
        }
    }

    public void Celebrate()
    {
        // Loops the dance and ignores isSad, unlike BeHappy.
        if (skeletonAnimation.state.GetCurrent(0) != null)
            skeletonAnimation.state.SetAnimation(0, "danceLeft", true);
    }

    public virtual IEnumerator MoveOnDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
    }

    public virtual void AddIdle()
    {
    }

    public void BeSad()
    {
        isSad = true;
        // Runs even on an empty track and restarts the sad clip on each call.
        skeletonAnimation.state.SetAnimation(0, "sad", false);
        skeletonAnimation.state.AddAnimation(0, "sadIdle", true, 0f);
    }
}
