/*
 * Offers a revive in return for watching an ad; the default ad placement is shown, and its result
 * decides what happens next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using Bumperball.Managers;

namespace Bumperball.UI.Revive
{
    public class ReviveScreen : MonoBehaviour
    {
        [SerializeField]
        private GameManager gameManager;
        

        public void ShowReviveAd()
        {
            ShowOptions options = new ShowOptions { resultCallback = ReviveAdCallback };
            Advertisement.Show(null, options);
        }

        /// <summary>
        /// A finished or skipped ad revives the player through the game manager. A failed ad hides
        /// the score header and shows the game-over screen instead.
        /// </summary>
        void ReviveAdCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    gameManager.Revive();
                    break;
                case ShowResult.Skipped:
                    gameManager.Revive();
                    break;
                case ShowResult.Failed:
                    UIManager.SetScoreHeaderActive(false);
                    UIManager.SetGameOverScreenActive(true);
                    break;
            }
        }
    }
}
