using UnityEngine;

namespace Bumperball.Managers {
    public class CoinSpawner : MonoBehaviour {

        [SerializeField]
        private GameObject coinPrefab;

        private void OnCoinsSpawn() {
            // The coin goes where the ball will be a moment later on its flight
            float time = 0.3f;
            Rigidbody2D ballRigidbody = GameManager.Ball.GetComponent<Rigidbody2D>();
            Vector2 position = (Vector2)ballRigidbody.transform.position + ballRigidbody.velocity * time + 0.5f * Physics2D.gravity * Mathf.Pow(time, 2);

            Instantiate(coinPrefab, position, Quaternion.identity);
        }
    }
}
