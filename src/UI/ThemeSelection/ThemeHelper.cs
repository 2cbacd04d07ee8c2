/*
 * Stores theme unlocks as a bitmask in the themes PlayerPrefs integer, using bit themeId − 1 for
 * each theme, so theme 3 is the bit with value 4. VerifyUnlocks seeds the mask with theme 1 on
 * first run, and UnlockTheme also runs the achievement checks.
 */
using UnityEngine;

namespace Bumperball.UI.ThemeSelection
{
    public class ThemeHelper
    {
        public static void VerifyUnlocks()
        {
            if (!PlayerPrefs.HasKey("themes"))
            {
                PlayerPrefs.SetInt("themes", 0);
                UnlockTheme(1);
            }
        }

        public static void UnlockTheme(int themeId)
        {
            var themes = PlayerPrefs.GetInt("themes");
            themes = themes | (1 << (themeId - 1));
            PlayerPrefs.SetInt("themes", themes);
            Services.Achievements.CheckThemeAchievments(themeId);
        }

        public static bool IsThemeUnlocked(int themeId)
        {
            var themes = PlayerPrefs.GetInt("themes");
            return (themes & (1 << (themeId - 1))) != 0;
        }

        /// <summary>
        /// Checks ids 1 through 20 one at a time, so it returns true only when all 20 bits are set.
        /// </summary>
        public static bool IsAllThemesUnlocked()
        {
            int unlocked = 0;
            for (int i = 1; i <= 20; i++)
            {
                if (IsThemeUnlocked(i))
                    unlocked++;
            }

            return unlocked == 20;
        }
    }

}
