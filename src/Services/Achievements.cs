/*
 * Activates Google Play Games as the social platform, signs the user in and reports achievements
 * by index into a ten-entry id list. Init must run first because it fills that list. Score
 * thresholds map to indexes 0 to 4, specific themes map to 5 to 8, and index 9 is reported once
 * every theme is unlocked.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using Bumperball.UI.ThemeSelection;

namespace Bumperball.Services
{
	public static class Achievements
	{
		private static List< string > achievmentsIds;

		public static void Init()
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();

			achievmentsIds = new List< string> { "YOUR_ACHIEVEMENT_ID_0",
												"YOUR_ACHIEVEMENT_ID_1",
												"YOUR_ACHIEVEMENT_ID_2",
												"YOUR_ACHIEVEMENT_ID_3",
												"YOUR_ACHIEVEMENT_ID_4",
												"YOUR_ACHIEVEMENT_ID_5",
												"YOUR_ACHIEVEMENT_ID_6",
												"YOUR_ACHIEVEMENT_ID_7",
												"YOUR_ACHIEVEMENT_ID_8",
												"YOUR_ACHIEVEMENT_ID_9" };

			// The sign-in result is not checked.
			Social.localUser.Authenticate( (bool success) => {
				return;
			});
		}

		public static void CheckGameAchievments( int score, bool reviveUsed )
		{
			// The thresholds add up, so a score of 220 reports indexes 0, 1 and 2 in one call.
			if( score >= 50 ) UnlockAchievment( 0 );

			if( score >= 100 ) UnlockAchievment( 1 );

			if( score >= 200 ) UnlockAchievment( 2 );

			if( score >= 500 ) UnlockAchievment( 3 );

			// Index 4 also requires that a revive was used during the game.
			if( score >= 750 && reviveUsed ) UnlockAchievment( 4 );			
		}

		public static void CheckThemeAchievments( int themeId )
		{
			if( themeId == 15 ) UnlockAchievment( 5 );

			if( themeId == 14 ) UnlockAchievment( 6 );

			if( themeId == 2 ) UnlockAchievment( 7 );

			if( themeId == 3 ) UnlockAchievment( 8 );

			if( ThemeHelper.IsAllThemesUnlocked() ) UnlockAchievment( 9 );
		}

		private static void UnlockAchievment( int id )
		{
			// Reports 100 percent, which fully unlocks the achievement; the outcome is not
			// checked.
			Social.ReportProgress( achievmentsIds[ id ], 100.0f, ( bool success ) => {
				return;
			});
		}
	}
}
