/*
 * Moves the camera up to follow the ball given to SetBall, never down. Each physics step targets
 * the ball's height minus (maxY − 1), where maxY is the world y at 90% of the viewport at startup.
 * It then lerps toward that target by cameraSpeed, which at 1 snaps straight there.
 */
using UnityEngine;

namespace Bumperball.Controllers {
    public class CameraController : MonoBehaviour {

        [SerializeField]
        private float cameraSpeed = 1f;

        private GameObject ball;
        private float maxY;

        private void Start() {
            maxY = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.9f, 0)).y;
        }

        private void FixedUpdate() {
            if (ball == null) {
                return;
            }

            Vector3 position = new Vector3(transform.position.x, ball.transform.position.y - (maxY - 1), transform.position.z);

            if (position.y > transform.position.y) {
                transform.position = Vector3.Lerp(transform.position, position, cameraSpeed);
            }
        }

        public void SetBall(GameObject ball) {
            this.ball = ball;
        }
    }
}
