/*
 * Animates the game-over counters for score, best and coins, and saves the totals to PlayerPrefs.
 * SetScore and SetCoins receive a run's results and save the best score, the coin total and a
 * streak of low-score runs right away. Update then counts the shown values up over frames: the
 * score first, and the coins only after the score count has finished. When the coin count-up ends,
 * Update unlocks a theme if a free theme is pending or if the coins cover the unlock cost, and in
 * that case it spends the cost and re-enables the buttons. Counting pauses while an ad is showing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using Bumperball.UI.ThemeSelection;
using Bumperball.UI.ThemeUnlock;
using Bumperball.Managers;
using Bumperball.Services;

namespace Bumperball.UI.GameOver
{
    public class GameOverScreenAnimator : MonoBehaviour
    {
        [SerializeField]
        private Text scoreText;
        [SerializeField]
        private Text bestText;
        [SerializeField]
        private Text coinsText;

        [SerializeField]
        private GameObject[] buttons;
        

        /// <summary>
        /// These are the targets that SetScore and SetCoins set: score is the run's score, best is
        /// the stored best, coins is the stored total before this run, and newCoins is the amount
        /// still to count up.
        /// </summary>
        private float score, best, coins, newCoins;
        /// <summary>
        /// These are the values shown on screen, moved toward the targets each frame.
        /// </summary>
        private float currentScore, currentBest, currentCoins;

        /// <summary>
        /// Puts zero into the coin and best keys on first launch, so the HasKey checks in SetScore
        /// and SetCoins find them.
        /// </summary>
        private void Awake()
        {
            if (!PlayerPrefs.HasKey("coins"))
                PlayerPrefs.SetInt("coins", 0);

            if (!PlayerPrefs.HasKey("best"))
                PlayerPrefs.SetInt("best", 0);
        }

        private void Update()
        {
            // While an ad is showing, counting freezes and later resumes from where it stopped.
            if (Advertisement.isShowing)
                return;

            // The score rises by a fiftieth of its target each frame, so it takes 50 frames; for
            // example, a score of 200 steps by 4, and any step that would overshoot is clamped to
            // exactly 200.
            float stepScore = score / 50f;
            if (currentScore < score && currentScore + stepScore <= score)
                currentScore += stepScore;
            else if (currentScore + stepScore > score)
                currentScore = score;

            // Coins start counting only once the score count equals its target; the clamp above
            // makes it land exactly on that target.
            if(currentScore == score)
            {
                // Coins use the same 50-frame count, going from the stored total up to the total
                // plus newCoins.
                float stepCoins = newCoins / 50f;
                if (currentCoins < coins + newCoins && currentCoins + stepCoins <= coins + newCoins)
                    currentCoins += stepCoins;
                else if (currentCoins + stepCoins > coins + newCoins)
                    currentCoins = coins + newCoins;

                // This block runs once per award, because newCoins is set to zero at its end and
                // later frames skip it.
                if (currentCoins == (coins + newCoins) && newCoins != 0)
                {
                    coins += newCoins;
                    // A pending free theme (flag 1, the value that ThemeUnlockAnimation.SetTheme
                    // later turns into 2) is unlocked without spending coins.
                    if (PlayerPrefs.GetInt("freeTheme") == 1)
                    {
                        SetButtonStatus(true);
                        UIManager.UnlockNewTheme();
                    }
                        
                    // For a paid unlock, the cost is taken from the stored total and from both
                    // coin counters, so the display drops to what remains; for example, 120 coins
                    // with a cost of 100 leaves 20. This can run in the same frame as the free
                    // unlock.
                    if (!ThemeHelper.IsAllThemesUnlocked() && coins >= PlayerPrefs.GetInt("i_themeUnlockCost"))
                    {
                        SetButtonStatus(true);
                        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - PlayerPrefs.GetInt("i_themeUnlockCost"));
                        coins -= PlayerPrefs.GetInt("i_themeUnlockCost");
                        currentCoins = coins;
                        UIManager.UnlockNewTheme();
                    }
                    newCoins = 0;
                }
            }

            // The best counter changes only when the score count lands on best, which happens when
            // this run set a new best; otherwise it keeps the value SetScore gave it.
            if (currentScore == best)
            {
                currentBest = currentScore;
            }

            // The counters are floats, and the cast truncates them, so 3.9 shows as 3.
            scoreText.text = ((int)currentScore).ToString();
            bestText.text = ((int)currentBest).ToString();
            coinsText.text = ((int)currentCoins).ToString();
        }

        /// <summary>
        /// Sets interactable on the Button of every listed object; each object needs to carry a
        /// Button.
        /// </summary>
        public void SetButtonStatus(bool active)
        {
            foreach(GameObject button in buttons)
            {
                button.GetComponent<Button>().interactable = active;
            }
        }

        /// <summary>
        /// Resets the score count to 0 and saves a new best right away, before the animation
        /// reaches it.
        /// </summary>
        public void SetScore(int value)
        {
            if (PlayerPrefs.HasKey("best"))
                best = PlayerPrefs.GetInt("best");

            // The best display starts at the previous best.
            if (best != currentBest)
                currentBest = best;

            currentScore = 0;
            scoreText.text = "0";
            score = value;

            if (value > best)
            {
                best = value;
                PlayerPrefs.SetInt("best", value);
            }

            // Reports the run's score to the social platform's leaderboard; the result is ignored.
            Social.ReportScore(value, "LEADERBOARD_ID", ((bool success) =>
            {
               })
            );

            // Keeps a streak of runs that scored 40 or less. The fifth such run in a row sets both
            // fails and tutorialPassed to 0; for example, fails at 4 plus one more low run gives
            // 5. Any higher score clears the streak.
            if (score <= 40)
            {
                int failedCount = PlayerPrefs.HasKey("fails") ? PlayerPrefs.GetInt("fails") : 0;
                if (++failedCount >= 5)
                {
                    PlayerPrefs.SetInt("fails", 0);
                    PlayerPrefs.SetInt("tutorialPassed", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("fails", failedCount);
                }
            }
            else
            {
                PlayerPrefs.SetInt("fails", 0);
            }
        }

        /// <summary>
        /// Takes the coins earned this run. The stored total is raised at once, and newCoins is
        /// left for Update to count up. If the new total can pay for a theme, the buttons are
        /// disabled until Update performs the unlock.
        /// </summary>
        public void SetCoins(int value)
        {
            if (PlayerPrefs.HasKey("coins"))
                coins = PlayerPrefs.GetInt("coins");
            if (currentCoins != coins)
                currentCoins = coins;

            newCoins = value;
            // Shows the total from before the award; Update counts up from here.
            coinsText.text = PlayerPrefs.GetInt("coins").ToString();
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + value);
            

            if (!ThemeHelper.IsAllThemesUnlocked() && PlayerPrefs.GetInt("coins") >= PlayerPrefs.GetInt("i_themeUnlockCost"))
            {
                SetButtonStatus(false);
            }
        }
    }
}
