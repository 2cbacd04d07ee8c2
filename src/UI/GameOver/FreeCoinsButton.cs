/*
 * Shows a video ad when one is ready and then passes the free coins reward to the game over
 * screen.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Bumperball.Managers;

namespace Bumperball.UI.GameOver
{
	public class FreeCoinsButton : MonoBehaviour
	{
		public void OnClick()
		{
			if( Advertisement.IsReady() ) {
				var options = new ShowOptions();
				options.resultCallback = FreeCoinsAdCallback;
				Advertisement.Show( null, options );
			}
		}

		private void FreeCoinsAdCallback( ShowResult result )
		{
			// A finished or skipped ad sends the amount stored under i_freeCoinsReward, a failed
			// ad sends nothing, and the button hides in every case.
			switch( result ) {
				case ShowResult.Finished:
					UIManager.SetGameOverCoins( PlayerPrefs.GetInt( "i_freeCoinsReward" ) );
					break;

				case ShowResult.Skipped:
					UIManager.SetGameOverCoins( PlayerPrefs.GetInt( "i_freeCoinsReward" ) );
					break;
			}
			
			gameObject.SetActive( false );
		}
	}
}
