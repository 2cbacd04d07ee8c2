/*
 * Shows the theme won in the unlock sequence: its display name from the list below and its ball
 * sprite, loaded from Resources by id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bumperball.UI.ThemeUnlock
{
    public class RewardBall : MonoBehaviour
    {
        [SerializeField]
        private Text themeName;

        /// <summary>
        /// The names are in theme order at index themeId − 1, so ids run from 1 to 20.
        /// </summary>
        string[] themeNames = new string[]
        {
            "Pinball",
            "Can'ya East Vest",
            "The Ring",
            "Meow Cat",
            "Chaq O'Stand",
            "Punk Robot",
            "Luke Moonwalker",
            "The Wrecking Ball",
            "The Great Wizard",
            "Tonald Drumpf",
            "Eagle Eye",
            "Ash Catch'em",
            "Bronaldo",
            "Marty Cant'fly",
            "Much Doge",
            "Dat Video Game Dude",
            "88-10",
            "Shia The Buff",
            "No-Deflato",
            "Knockout Artist"
        };

        public void SetTheme(int themeId)
        {
            // Theme 1 reads index 0, and the sprite path is Graphics/Themes/Balls/ followed by the
            // id.
            themeName.text = themeNames[themeId - 1];
            GetComponent<Image>().sprite = Resources.Load<Sprite>("Graphics/Themes/Balls/" + themeId);
        }
    }
}
