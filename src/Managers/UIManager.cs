/*
 * Exposes static setters that show or hide the game's screens and update the score and countdown
 * text. All of them go through a single instance stored in Start. UnlockNewTheme draws a random
 * locked theme, unlocks and selects it, then swaps the game over screen for the theme unlock
 * screen and passes the id to that screen's animation. Score and coin values for the game over
 * screen are forwarded to its animator rather than written to text directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Bumperball.Services;
using Bumperball.UI.ThemeSelection;

namespace Bumperball.Managers
{
	public class UIManager : MonoBehaviour 
	{
		private static UIManager instance;

		[SerializeField] private GameObject titleScreen;

		[SerializeField] private GameObject optionsScreen;

		[SerializeField] private GameObject leaderboardsScreen;

		[SerializeField] private GameObject gameOverScreen;

		[SerializeField] private GameObject headerScore;

		[SerializeField] private GameObject reviveScreen;

		[SerializeField] private GameObject themeUnlockScreen;

		[SerializeField] private Text reviveCountdownText;

		[SerializeField] private Text headerScoreText;

		[SerializeField] private UI.GameOver.GameOverScreenAnimator gameOverAnimator;

		[SerializeField] private UI.ThemeUnlock.ThemeUnlockAnimation themeUnlockAnimator;

		[SerializeField] private GameObject freeCoinsButton;

		[SerializeField] private GameObject rateUsPopup;

		private void Start()
		{
			instance = this;
		}

		public static void SetTitleScreenActive( bool isActive )
		{
			instance.titleScreen.SetActive( isActive );
		}

		public static void SetOptionsScreenActive( bool isActive )
		{
			instance.optionsScreen.SetActive( isActive );
		}

		public static void SetLeaderboardsScreenActive( bool isActive )
		{
			instance.leaderboardsScreen.SetActive( isActive );
		}

		public static void SetGameOverScreenActive( bool isActive )
		{
			instance.gameOverScreen.SetActive( isActive );
			// The free coins button is switched on every time this is called, even when the screen
			// is being hidden.
			instance.freeCoinsButton.SetActive( true );
		}

		public static void SetScoreHeaderActive( bool isActive )
		{
			instance.headerScore.SetActive( isActive );
		}

		public static void SetReviveScreenActive( bool isActive )
		{
			instance.reviveScreen.SetActive( isActive );
		}

		public static void SetThemeUnlockScreenActive( bool isActive )
		{
			instance.themeUnlockScreen.SetActive( isActive );
		}

		public static void SetRateUsPopupActive( bool isActive )
		{
			instance.rateUsPopup.SetActive( isActive );
		}

		public static void SetReviveCountdown( int value )
		{
			instance.reviveCountdownText.text = value.ToString();
			// A negative value hides the text: -1 hides it, while 0 still shows "0".
			instance.reviveCountdownText.gameObject.SetActive( value >= 0 );
		}

		public static void UnlockNewTheme()
		{
			int themeId;

			// Callers must make sure at least one theme from 2 to 20 is still locked, or this loop
			// never exits.
			while( true ) {

				// The integer Random.Range excludes its upper bound, so ids 2 to 20 are drawn.
				themeId = Random.Range( 2, 21 );

				if( !ThemeHelper.IsThemeUnlocked( themeId ) )
				{
					ThemeHelper.UnlockTheme( themeId );
					GameManager.SetTheme( themeId );
					break;
				}
			}

			SetGameOverScreenActive( false );
			SetThemeUnlockScreenActive( true );

			instance.themeUnlockAnimator.SetTheme( themeId );
		}

		public static void SetGameOverButtonsStatus( bool active )
		{
			instance.gameOverAnimator.SetButtonStatus( active );
		}

		public static void SetCurrentScore( int value )
		{
			instance.headerScoreText.text = value.ToString();
		}

		public static void SetGameOverScore( int value )
		{
			instance.gameOverAnimator.SetScore( value );
		}

		public static void SetGameOverCoins( int value )
		{
			instance.gameOverAnimator.SetCoins( value );
		}
	}
}
