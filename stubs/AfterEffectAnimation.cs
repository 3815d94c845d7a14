// Stand-in for the After Effects animation player: frames advance at its frame rate while it plays;
// reaching the last frame stops it and raises OnAnimationComplete.
using System;
using UnityEngine;

public class AfterEffectAnimation : MonoBehaviour
{
	public int frameCount = 30;
	public float frameRate = 30f;
	public int currentFrame;
	public bool isPlaying;
	public event Action<int> OnEnterFrame;
	public event Action OnAnimationComplete;
	float frameTime;

	public void Play () { isPlaying = true; }
	public void GoToAndStop (int frame) { currentFrame = frame; isPlaying = false; }
	public void GoToAndPlay (int frame) { currentFrame = frame; isPlaying = true; }

	void Update ()
	{
		frameTime += Time.deltaTime * frameRate;
		for (; frameTime >= 1f && isPlaying; frameTime--) {
			currentFrame++;
			if (OnEnterFrame != null) OnEnterFrame (currentFrame);
			if (currentFrame >= frameCount - 1 && isPlaying) {
				isPlaying = false;
				if (OnAnimationComplete != null) OnAnimationComplete ();
			}
		}
		if (!isPlaying) frameTime = 0f;
	}
}
