/*
 * Controls the AudioSource of the persistent GameMusic object through three flags that Update
 * works on frame by frame. A change or a mute fades the volume down at 1.5 per second. At zero, a
 * change swaps in NewMusic at full volume, while a mute just stays silent. An unmute fades back up
 * to 1, but only while no change or mute is in progress, because those take priority.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public AudioClip NewMusic;

	private bool changeBGMusic;
	private bool muteBGMusic;
	private bool unmuteBGMusic;

	private GameObject musicObject;
	private AudioSource audioSrc;

	void Awake()
	{
		changeBGMusic = false;
		muteBGMusic = false;
		unmuteBGMusic = false;

		musicObject = GameObject.Find ("GameMusic");

		if (musicObject != null) {
			audioSrc = musicObject.GetComponent<AudioSource>();
			if(!GameManager.MusicIsOn())
			{
				audioSrc.volume = 0;
			}
			else
			{
				FadeBGMusic();
			}
		}
	}

	void Update()
	{
		if (musicObject != null) {
			if(changeBGMusic || muteBGMusic)
			{
				if(audioSrc.volume > 0)
				{
					audioSrc.volume = audioSrc.volume - 1.5f * Time.deltaTime;
				}
				else
				{
					if(changeBGMusic)
					{
						audioSrc.Stop();
						audioSrc.clip = NewMusic;
						audioSrc.volume = 1;
						audioSrc.Play();
						changeBGMusic = false;
					}
					else if (muteBGMusic)
					{
						muteBGMusic = false;
					}
				} 
			}
			else if(unmuteBGMusic)
			{
				if(audioSrc.volume < 1)
				{
					audioSrc.volume = audioSrc.volume + 1.5f * Time.deltaTime;
				}
				else
				{
					unmuteBGMusic = false;
				}
			}
		}
	}

	public void SwitchBGMusic(AudioClip newClip)
	{
		NewMusic = newClip;
		FadeBGMusic ();
	}

	void FadeBGMusic()
	{
		if(musicObject != null)
		{
			// Starts a change only when the clip differs or the music is silent, so a scene with
			// the same clip keeps playing without a break.
			if(audioSrc.clip != NewMusic || audioSrc.volume <= 0)
			{
				if(GameManager.MusicIsOn())
				{
					changeBGMusic = true;
				}
			}
		}
	}

	public void MuteBGMusic()
	{
		muteBGMusic = true;
	}

	public void UnmuteBGMusic()
	{
		unmuteBGMusic = true;
	}
}
