/*
 * Plays the game's music and sound effects through audio sources assigned in the Inspector. Start
 * stores the component in a static field, and every static Play method reaches its sources through
 * that field, so a call made before Start runs finds a null instance. The main and gameplay themes
 * are switched as a pair, each start stopping the other. The character sound is loaded by theme id
 * at the moment it plays.
 */
using UnityEngine;
using Bumperball.Managers;

namespace Bumperball.Manager
{
	public class SoundsManager : MonoBehaviour 
	{
		/// <summary>
		/// Set in Start and read by every static method below.
		/// </summary>
		static SoundsManager instance;

		[SerializeField] private AudioSource mainTheme;

		[SerializeField] private AudioSource gameplayTheme;

		[SerializeField] private AudioSource ballLaunch;

		[SerializeField] private AudioSource wallBounce;

		[SerializeField] private AudioSource bumperHit;

		[SerializeField] private AudioSource bumperPerfectHit;

		[SerializeField] private AudioSource perfectHit;

		[SerializeField] private AudioSource youreOnFire;

		[SerializeField] private AudioSource youreUnstoppable;

		[SerializeField] private AudioSource gameOver;

		[SerializeField] private AudioSource characterStart;

		[SerializeField] private AudioSource buttonSound;

		[SerializeField] private AudioSource coinSound;

		private void Start()
		{ 
			instance = this;
			PlayMainTheme();
		}

		public void PlayButtonSound()
		{
			buttonSound.Play();
		}

		private void OnGameStart()
		{
			PlayGameplayTheme();
			// Plays the character clip that matches the current theme id, if such a clip exists.
			PlayCharacterStart( GameManager.CurrentTheme );
		}

		private void OnGameOver()
		{
			PlayMainTheme();
		}

		public static void PlayMainTheme()
		{
			// Stopping the other track keeps only one music theme playing at a time.
			instance.mainTheme.Play();
			instance.gameplayTheme.Stop();
		}

		public static void PlayGameplayTheme()
		{
			instance.mainTheme.Stop();
			instance.gameplayTheme.Play();
		}

		public static void PlayCharacterStart( int themeId )
		{
			// The clip is looked up in Resources by theme id; for example, theme 5 loads the path
			// "Sounds/5".
			AudioClip characterSound = Resources.Load<AudioClip>( "Sounds/" + themeId );

			// A theme with no matching clip plays nothing, and the clip assigned earlier stays on
			// the source.
			if( characterSound == null )
				return;

			instance.characterStart.clip = characterSound;
			instance.characterStart.Play();
		}

		public static void PlayBallLaunch()
		{
			instance.ballLaunch.Play();
		}

		public static void PlayWallBounce()
		{
			instance.wallBounce.Play();
		}

		public static void PlayBumperHit()
		{
			instance.bumperHit.Play();
		}

		public static void PlayBumperPerfectHit()
		{
			instance.bumperPerfectHit.Play();
		}

		public static void PlayPerfectHit()
		{
			instance.perfectHit.Play();
		}

		public static void PlayYoureOnFire()
		{
			instance.youreOnFire.Play();
		}

		public static void PlayYoureUnstoppable()
		{
			instance.youreUnstoppable.Play();
		}

		public static void PlayCoinSound()
		{
			instance.coinSound.Play();
		}

		public static void PlayGameOver()
		{
			instance.gameOver.Play();
		}
	}
}
