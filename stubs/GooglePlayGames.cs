// Stand-in for the Google Play Games plug-in: the platform answers from the Social stand-in's
// local player.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform ();
		public bool IsAuthenticated () { return Social.SignedIn; }
		public void SignOut () { Social.SignedIn = false; }
	}
}
