/*
 * Opens the social platform's leaderboard screen when its button is clicked.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Bumperball.UI
{
    public class LeaderboardsButton : MonoBehaviour
    {

        public void OnClick()
        {
            Social.ShowLeaderboardUI();
        }
    }
}
