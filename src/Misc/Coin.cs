/*
 * Any trigger entering the coin plays a sound, calls AddCoin and destroys the coin.
 */
using UnityEngine;
using Bumperball.Manager;

namespace Bumperball.Misc
{
	public class Coin : MonoBehaviour 
	{
		private void OnTriggerEnter2D( Collider2D collider )
		{
			SoundsManager.PlayCoinSound();
			Managers.GameManager.AddCoin();
			Destroy( gameObject );
		}
	}
}
