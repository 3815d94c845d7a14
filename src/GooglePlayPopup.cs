/*
 * Switches a popup between a login button and a set of signed-in buttons according to Google Play
 * Games authentication, and opens the leaderboard and achievement screens after authenticating.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GooglePlayPopup : MonoBehaviour
{
	public GameObject LoginBtn;
	public GameObject LoggedInBtns;

	void OnEnable ()
	{
		// Checked every time the popup is enabled, so the buttons reflect a sign-in or sign-out
		// made elsewhere.
		if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated ())
		{
			ShowLoggedInBtns ();
		}
		else
		{
			HideLoggedInBtns ();
		}
	}

	void Login ()
	{
		Social.localUser.Authenticate (success =>
		                               {
			// A failed login shows the login button again.
			if (success)
			{
				ShowLoggedInBtns ();
			}
			else
			{
				HideLoggedInBtns ();
			}
			                               });
	}

	void Logout ()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		HideLoggedInBtns ();
	}

	void ShowLoggedInBtns ()
	{
		LoggedInBtns.SetActive (true);
		LoginBtn.SetActive (false);
	}

	void HideLoggedInBtns ()
	{
		LoggedInBtns.SetActive (false);
		LoginBtn.SetActive (true);
	}

	void ShowLeaderBoards ()
	{
		// authenticate user:
		Social.localUser.Authenticate (success =>
		                               {
			// Authenticates before each request; on failure nothing is shown.
			if (success) Social.ShowLeaderboardUI ();
			                               });
	}
	
	void ShowAchievements ()
	{
		// authenticate user:
		Social.localUser.Authenticate (success =>
		                               {
			if (success) Social.ShowAchievementsUI ();
			                               });
	}

	void HideMe ()
	{
		gameObject.SetActive (false);
	}
}
