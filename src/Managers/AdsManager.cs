/*
 * Shows an interstitial ad every i_interstitialFrequency-th game unless noads is set. OnGameStart
 * and OnGameOver arrive by SendMessage from GameManager, which has already counted the game, so
 * one game both requests the ad at its start and shows it at its end.
 */
using UnityEngine;
using Bumperball.Services;

namespace Bumperball.Managers {
    public class AdsManager : MonoBehaviour {

        private void Start() {
            if (!PlayerPrefs.HasKey("noads")) {
                PlayerPrefs.SetInt("noads", 0);
            }
        }

        private void OnGameStart() {
            if (PlayerPrefs.GetInt("noads") == 0 && GameManager.GamesCount % PlayerPrefs.GetInt("i_interstitialFrequency") == 0) {
                AdMob.RequestInterstitial();
            }
        }

        private void OnGameOver() {
            if (PlayerPrefs.GetInt("noads") == 0 && GameManager.GamesCount % PlayerPrefs.GetInt("i_interstitialFrequency") == 0) {
                AdMob.ShowInterstitial();
            }
        }
    }
}
