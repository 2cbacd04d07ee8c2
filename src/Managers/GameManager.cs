/*
 * Runs a play session and exposes shared state through static members backed by the instance set
 * in Awake. StartGame resets the camera, gravity, score and coins, counts the game and spawns the
 * ball. It then broadcasts OnGameStart, which reaches components on the same GameObject through
 * SendMessage, as OnGameOver and OnRevive also do. The score is the highest whole-unit height the
 * ball reaches. GameOver either offers one revive, which respawns and relaunches the ball after a
 * countdown, or ends the game with scoring, achievements and popups.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using Bumperball.Controllers;
using Bumperball.Services;
using Bumperball.Manager;
using Bumperball.Misc;

namespace Bumperball.Managers {
    public class GameManager : MonoBehaviour {

        /// <summary>
        /// Assigned in Awake; every static member reads it, so none works before then.
        /// </summary>
        private static GameManager instance;
        
        [SerializeField]
        private GameObject ballPrefab;
        [SerializeField]
        private GameObject bumperPrefab;
        private int currentTheme;
        [SerializeField]
        private CrossPromotion crossPromotion;

        private GameObject ball;
        private int score;
        private int coinsCollected;
        private int gamesCount;
        private bool reviveUsed;
        private bool inputLocked;

        private void Awake() {
            instance = this;
        }

        private void Start() {
            if (!PlayerPrefs.HasKey("tutorialPassed")) {
                PlayerPrefs.SetInt("tutorialPassed", 0);
            }
            if (PlayerPrefs.HasKey("currentTheme")) {
                SetTheme(PlayerPrefs.GetInt("currentTheme"));
            } else {
                SetTheme(1);
            }

            Authenticate();
        }

        private void Update() {
            if (IsGameRunning) {
                // Keeps the maximum: a ball that reaches y 12.7 and falls back to 8 leaves the
                // score at 12.
                score = (int)ball.transform.position.y > score ? (int)ball.transform.position.y : score;
                UIManager.SetCurrentScore(score);
            }
        }

        private void OnBumperHit() {
            score = (int)ball.transform.position.y > score ? (int)ball.transform.position.y : score;
            UIManager.SetCurrentScore(score);
        }

        private void Authenticate() {
            Achievements.Init();
        }

        public static void SetTheme(int id) {
            instance.currentTheme = id;
            PlayerPrefs.SetInt("currentTheme", id);
        }

        public void StartGame() {
            // Tutorial - initiates only once after installation
            if (PlayerPrefs.GetInt("tutorialPassed") == 0) {
                GetComponent<TutotialManager>().InitiateTutorial();
            }

            // Load and set the gravity
            if (Physics2D.gravity.y != PlayerPrefs.GetFloat("f_gravity")) {
                // Only vertical gravity is loaded; the x part is always 0.
                Physics2D.gravity = new Vector2(0, PlayerPrefs.GetFloat("f_gravity"));
            }

            Camera.main.transform.position = new Vector3(0, 0, -10);
            Camera.main.GetComponentInChildren<DynamicWalls>().Set(currentTheme-1);
            score = 0;
            coinsCollected = 0;
            reviveUsed = false;
            UIManager.SetCurrentScore(score);
            // Incremented before OnGameStart, so receivers such as AdsManager see this game's
            // number.
            gamesCount++;
            CreateBall(-2);
            SendMessage("OnGameStart", SendMessageOptions.DontRequireReceiver);
        }

        private void CreateBall(float height) {
            // The camera sits at z −10, so adding 10 puts the ball on z 0, here 2 below the camera
            // centre and 7 below on revive.
            Vector3 position = Camera.main.transform.position + new Vector3(0, height, 10);
            ball = Instantiate(ballPrefab, position, Quaternion.identity);

            SpriteRenderer ballRenderer = ball.GetComponent<SpriteRenderer>();
            ballRenderer.sprite = Resources.Load<Sprite>("Graphics/Themes/Balls/" + currentTheme);

            Camera.main.GetComponent<CameraController>().SetBall(ball);
        }

        public static void AddCoin() {
            instance.coinsCollected++;
        }

        public void Revive() {
            SoundsManager.PlayGameplayTheme();
            CreateBall(-7);
            StartCoroutine(ReviveCountdown());
        }

        /// <summary>
        /// Shows 3, 2, 1 a second apart, then -1; only then does it launch the ball and send
        /// OnRevive.
        /// </summary>
        private IEnumerator ReviveCountdown() {
            for (int i = 3; i > 0; --i) {
                UIManager.SetReviveCountdown(i);
                yield return new WaitForSeconds(1f);
            }

            UIManager.SetReviveCountdown(-1);
            ball.GetComponent<BallController>().AutoLaunch();
            SendMessage("OnRevive", SendMessageOptions.DontRequireReceiver);
        }

        public void GameOver() {
            SoundsManager.PlayGameOver();
            SendMessage("OnGameOver", SendMessageOptions.DontRequireReceiver);
            UIManager.SetGameOverScore(score);
            UIManager.SetGameOverCoins(coinsCollected);

            // A revive is offered at most once per game, on even-numbered games when an ad is
            // ready; setting reviveUsed makes the next GameOver of this game take the final
            // branch.
            if (!reviveUsed && gamesCount % 2 == 0 && Advertisement.IsReady()) {
                UIManager.SetScoreHeaderActive(false);
                UIManager.SetReviveScreenActive(true);
                reviveUsed = true;
            } else {
                AnalyticsEvents.Instance.EventSubmitScore(score, coinsCollected);
                Achievements.CheckGameAchievments(score, reviveUsed);

                // Only after the first game since this component started, and only once the
                // tutorial has been passed.
                if (gamesCount == 1 && PlayerPrefs.GetInt("tutorialPassed") == 1) {
                    crossPromotion.ShowPromo();
                }

                if (PlayerPrefs.GetInt("tutorialPassed") == 0) { // Shows the tutorial only once
                    if (PlayerPrefs.GetInt("freeTheme") == 0) {
                        PlayerPrefs.SetInt("freeTheme", 1);
                        UIManager.SetGameOverButtonsStatus(false);
                    }
                    
                    PlayerPrefs.SetInt("tutorialPassed", 1);
                }

                // Every fifth game until the player rates.
                if (PlayerPrefs.GetInt("rated") == 0 && gamesCount % 5 == 0) {
                    UIManager.SetRateUsPopupActive(true);
                }

                UIManager.SetScoreHeaderActive(false);
                UIManager.SetGameOverScreenActive(true);
            }
        }

        public static bool InputLocked {
            get { return instance.inputLocked; }
            set { instance.inputLocked = value; }
        }

        public static int CurrentTheme {
            get { return instance.currentTheme; }
            set { instance.currentTheme = value; }
        }

        public static int GamesCount {
            get { return instance.gamesCount; }
        }

        public static bool IsGameRunning {
            // A game counts as running whenever a ball exists; the managers' Update methods check
            // this before acting.
            get { return instance.ball != null; }
        }

        public static GameObject Ball {
            get { return instance.ball; }
        }
    }
}
