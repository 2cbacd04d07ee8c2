/*
 * Sends named custom analytics events for menu buttons, theme choices, score submission, revive
 * use and option buttons. Awake stores the component in Instance, and other scripts call the event
 * methods through that property. Events that carry data build a fresh dictionary for each call,
 * holding pairs such as a theme name or a score with its coin count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Bumperball.Services
{
	public class AnalyticsEvents : MonoBehaviour 
	{
		/// <summary>
		/// Set in Awake; if several components exist, the last one to wake replaces the others.
		/// </summary>
		public static AnalyticsEvents Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void EventPlayButtonPressed()
		{
			Analytics.CustomEvent( "startedGame" );
		}

		public void EventThemesButtonPressed_title()
		{
			Analytics.CustomEvent( "openedThemeSelectScreen_title" );
		}

		public void EventOptionsButtonPressed()
		{
			Analytics.CustomEvent( "openedOptions" );
		}

		public void EventLeaderboardsButtonPressed_title()
		{
			// The suffix keeps this event apart from the one sent by
			// EventLeaderboardsButtonPressed_gameOver.
			Analytics.CustomEvent( "leaderboards_title" );
		}

		public void EventThemeSelect( string name )
		{
			Dictionary< string, object > data = new Dictionary<string, object>();
			// The theme name is sent under the key "Theme", the same key that themeBuy uses.
			data.Add( "Theme", name );
			Analytics.CustomEvent( "themeSelect", data );
		}

		public void EventThemeBuy( string name )
		{
			Dictionary< string, object > data = new Dictionary<string, object>();
			data.Add( "Theme", name );
			Analytics.CustomEvent( "themeBuy", data );
		}

		public void EventSubmitScore( int score, int coins )
		{
			Dictionary< string, object > data = new Dictionary<string, object>();
			// Score and coins are sent together as a single "score" event.
			data.Add( "Score", score );
			data.Add( "Coins", coins );
			Analytics.CustomEvent( "score", data );
		}

		public void EventRetryButtonPressed()
		{
			Analytics.CustomEvent( "retry" );
		}

		public void EventLeaderboardsButtonPressed_gameOver()
		{
			Analytics.CustomEvent( "leaderboards_gameOver" );
		}

		public void EventNoAdsButtonPressed()
		{
			Analytics.CustomEvent( "noAds" );
		}

		public void EventRateUsButtonPressed_gameOver()
		{
			Analytics.CustomEvent( "rateUs_gameOver" );
		}

		public void EventMenuButtonPressed()
		{
			Analytics.CustomEvent( "menu" );
		}

		public void EventThemesButtonPressed_gameOver()
		{
			Analytics.CustomEvent( "openedThemeSelectScreen_gameOver" );
		}

		public void EventFreeCoinsButtonPressed()
		{
			Analytics.CustomEvent( "freeCoins" );
		}

		public void EventReviveUsed( bool isUsed )
		{
			Dictionary< string, object > data = new Dictionary<string, object>();
			// Sent as the strings Yes or No rather than as a boolean.
			data.Add( "IsUsed", isUsed ? "Yes" : "No" );
			Analytics.CustomEvent( "revive", data );
		}

		public void EventSoundButtonPressed()
		{
			Analytics.CustomEvent( "sound" );
		}

		public void EventRateUsButtonPressed_options()
		{
			Analytics.CustomEvent( "rateUs_options" );
		}

		public void EventMoreGamesButtonPressed()
		{
			Analytics.CustomEvent( "moreGames" );
		}

		public void EventRestorePurchasesButtonPressed()
		{
			Analytics.CustomEvent( "restorePurchases" );
		}
	}
}
