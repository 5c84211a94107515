/*
 * Stand-in for the ads SDK's activity on the phone's Java side: eixtGame ends the game, as the
 * SDK's exit does.
 */
using UnityEngine;

namespace com.eldario.yxads
{
	public class mosads_mymain_activity
	{
		public static void eixtGame(string reason)
		{
			Debug.Log(reason);
			Application.Quit();
		}
	}
}
