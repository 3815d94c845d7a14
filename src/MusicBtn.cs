/*
 * Music toggle: Awake applies the saved setting, and each turn stores the setting through
 * GameManager, shows the slash only when off, and asks MusicManager to fade.
 */
using UnityEngine;

public class MusicBtn : MonoBehaviour {

	public GameObject Slash;
	public MusicManager MM;

	public bool isOn = true;

	// Use this for initialization
	void Awake () {
		Turn (GameManager.MusicIsOn());
	}

	void Turn(bool on)
	{
		if(on)
		{
			TurnOn();
		}
		else
		{
			TurnOff();
		}
	}

	void TurnOn()
	{
		isOn = true;
		Slash.SetActive (false);
		GameManager.TurnMusic (1);
		MM.UnmuteBGMusic();
	}
	
	void TurnOff()
	{
		isOn = false;
		Slash.SetActive (true);
		GameManager.TurnMusic (0);
		MM.MuteBGMusic();
	}

	bool IsOn()
	{
		return isOn;
	}

	void Switch()
	{
		Turn (!isOn);
	}
}
