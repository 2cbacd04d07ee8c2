/*
 * Drives the player's ball as a slingshot. A click on the ball starts a pull, and dragging moves a
 * sling point kept within maxSlingDistance of the ball while a dotted arc previews the shot.
 * Releasing launches the ball with a speed that grows with the pull length. ProcessInput runs this
 * Idle, Pulling, Launched state machine each frame. FixedUpdate keeps the flying ball within
 * per-axis speed limits through ClampVelocity, which the preview also uses. PerfectHit and
 * ComboBreak track a combo count and choose sounds.
 */
using Bumperball.Misc;
using UnityEngine;
using Bumperball.Manager;
using Bumperball.Managers;

namespace Bumperball.Controllers {
    public class BallController : MonoBehaviour {

        [SerializeField]
        private GameObject dotPrefab;
        [SerializeField]
        private float ballSize = 0.75f;
        [SerializeField]
        private float maxSlingDistance = 1.5f;
        [SerializeField]
        private float launchSpeed = 19.8f;

        /// <summary>
        /// Goes from Idle to Pulling to Launched; a pull rejected during the tutorial goes back to
        /// Idle instead.
        /// </summary>
        private BallState ballState;
        private Vector3 slingPosition;
        private Rigidbody2D ballRigidbody;

        /// <summary>
        /// Preview dots, created on the first drag frame and destroyed on release; null whenever no
        /// preview is shown.
        /// </summary>
        private GameObject[] dots;
        private int perfectCombo;

        /// <summary>
        /// Per-axis speed limits used by ClampVelocity; these defaults are replaced in Awake.
        /// </summary>
        private float yPositiveVelocityLimit = 25f;
        private float yNegativeVelocityLimit = -10f;
        private float xPositiveVelocityLimit = 5f;
        private float xNegativeVelocityLimit = -5f;

        private enum BallState { Idle, Pulling, Launched };

        /// <summary>
        /// Replaces the inspector and default values with PlayerPrefs floats, where
        /// Initializer.LoadSettings writes every f_ element of the settings file; a missing key
        /// reads as 0.
        /// </summary>
        private void Awake() {
            ballSize = PlayerPrefs.GetFloat("f_ballSize");
            launchSpeed = PlayerPrefs.GetFloat("f_launchSpeed");

            yPositiveVelocityLimit = PlayerPrefs.GetFloat("f_yPosVelLimit");
            yNegativeVelocityLimit = PlayerPrefs.GetFloat("f_yNegVelLimit");
            xPositiveVelocityLimit = PlayerPrefs.GetFloat("f_xPosVelLimit");
            xNegativeVelocityLimit = PlayerPrefs.GetFloat("f_xNegVelLimit");
        }

        private void Start() {
            // Applied here rather than in Awake so the loaded ballSize, not the inspector value,
            // sets the scale.
            transform.localScale = new Vector3(ballSize, ballSize, ballSize);
            ballRigidbody = GetComponent<Rigidbody2D>();
            ballState = BallState.Idle;
        }

        private void Update() {
            ProcessInput();
        }

        private void FixedUpdate() {
            if (ballState == BallState.Launched) {
                // Clamped each physics step after launch, so speed gained in flight is held within
                // the limits.
                ballRigidbody.velocity = ClampVelocity(ballRigidbody.velocity);
            }
        }

        /// <summary>
        /// Counts consecutive perfect hits: the first plays the perfect-hit line, the second the
        /// on-fire line and any later one the unstoppable line, each on top of the bumper sound;
        /// the trail stays on until ComboBreak.
        /// </summary>
        public void PerfectHit() {
            gameObject.GetComponent<TrailRenderer>().enabled = true;
            ++perfectCombo;

            SoundsManager.PlayBumperPerfectHit();

            if (perfectCombo == 1) {
                SoundsManager.PlayPerfectHit();
            } else if (perfectCombo == 2) {
                SoundsManager.PlayYoureOnFire();
            } else if (perfectCombo >= 3) {
                SoundsManager.PlayYoureUnstoppable();
            }
        }

        public void ComboBreak() {
            GetComponent<TrailRenderer>().enabled = false;
            perfectCombo = 0;

            SoundsManager.PlayBumperHit();
        }

        /// <summary>
        /// Simulates a pull 0.75 units straight below the ball; with the button up, the next Update
        /// takes the release branch and launches upward at launchSpeed × 0.75, or 14.85 with the
        /// default speed.
        /// </summary>
        public void AutoLaunch() {
            slingPosition = transform.position;
            slingPosition.y -= 0.75f;
            ballState = BallState.Pulling;
        }

        private void ProcessInput() {
            if (ballState == BallState.Idle) {
                if (Input.GetMouseButtonDown(0)) {
                    // Hit test at the cursor's world point; the pull starts only if the collider
                    // found there is this ball's own circle collider.
                    Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    if (GetComponent<CircleCollider2D>() == hit) {
                        ballState = BallState.Pulling;
                        SoundsManager.PlayBallLaunch();
                    }
                }
            } else if (ballState == BallState.Pulling && Input.GetMouseButton(0)) {
                slingPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                slingPosition.z = 0;

                // Keeps the sling inside a circle around the ball: a point 3 units away with a 1.5
                // limit is moved back along the same line to 1.5 units.
                if (Vector3.Distance(slingPosition, transform.position) > maxSlingDistance) {
                    slingPosition = (slingPosition - transform.position).normalized * maxSlingDistance + transform.position;
                }

                DisplayTrajectory();
            } else if (ballState == BallState.Pulling) {
                // Tutorial - if the player is doing a wrong move, no harm is done and the tutor won't allow them to move on until they did the correct move
                var launchTrajectoryOK = !GameManager.InputLocked;

                if (GameManager.InputLocked) {
                    launchTrajectoryOK = TutotialManager.instance.LaunchTrajectoryIsOk(slingPosition);
                }

                if (launchTrajectoryOK) {
                    // Velocity points from the sling back through the ball and scales with pull
                    // length: a full 1.5 pull at launchSpeed 19.8 gives 29.7, which FixedUpdate
                    // then clamps.
                    Vector3 direction = transform.position - slingPosition;
                    ballRigidbody.isKinematic = false;
                    ballRigidbody.velocity = new Vector2(direction.x, direction.y).normalized * launchSpeed * Vector3.Distance(transform.position, slingPosition);
                    ballState = BallState.Launched;
                } else {
                    // A rejected tutorial pull returns to Idle, so the player must click the ball
                    // again.
                    slingPosition = Vector2.zero;
                    ballState = BallState.Idle;
                }

                DestroyTrajectory();
            }
        }

        private void DisplayTrajectory() {
            Vector2 direction = slingPosition - transform.position;
            float force = Vector3.Distance(slingPosition, transform.position);

            // A pull not at least 0.4 below the ball is previewed with its vertical part set to
            // -0.4 and a force of 0.4, so the arc always starts upward.
            if (direction.y > -0.4f) {
                direction.y = -0.4f;
                force = 0.4f;
            }

            int dotsNumber = 37;
            Vector2[] positions = new Vector2[dotsNumber];

            if (dots == null) {
                dots = new GameObject[dotsNumber];
                for (int i = 0; i < dotsNumber; ++i) {
                    dots[i] = Instantiate(dotPrefab, new Vector3(0, 0), Quaternion.identity);
                }
            }

            positions[0] = transform.position;
            // Negated so the preview points away from the sling like the real launch, and clamped
            // as FixedUpdate would clamp it.
            Vector2 velocity = ClampVelocity(new Vector2(direction.x, direction.y).normalized * -launchSpeed * force);

            for (int i = 1; i < dotsNumber; ++i) {
                float time = i * Time.fixedDeltaTime;
                Vector2 gravity = Physics2D.gravity;

                // Constant-gravity position at each physics step: p0 + v·t + ½·g·t², with t the
                // dot index times fixedDeltaTime.
                positions[i] = positions[0] + velocity * time + 0.5f * gravity * Mathf.Pow(time, 2);
            }

            for (int i = 0; i < dotsNumber; ++i) {
                // Dot 0 sits on the ball and is hidden; the rest shrink along the arc as 1/(i +
                // 2), from 1/3 for dot 1 to 1/38 for dot 36.
                if (i == 0) {
                    dots[i].SetActive(false);
                } else {
                    float dotSize = 1.0f / (i + 2);
                    dots[i].transform.localScale = new Vector3(dotSize, dotSize, 1);
                    dots[i].transform.position = new Vector3(positions[i].x, positions[i].y);
                }
            }
        }

        private void DestroyTrajectory() {
            if (dots == null) {
                return;
            }

            for (int i = 0; i < dots.Length; ++i) {
                Destroy(dots[i]);
            }

            // Cleared so the next pull creates a fresh set.
            dots = null;
        }

        /// <summary>
        /// Scales the whole vector, not one component, so direction is kept: with an x limit of 5,
        /// (10, 20) becomes (5, 10) before the y check runs on the result.
        /// </summary>
        public Vector2 ClampVelocity(Vector2 velocity) {
            float scale;

            if (velocity.x > xPositiveVelocityLimit || velocity.x < xNegativeVelocityLimit) {
                scale = (velocity.x > 0 ? xPositiveVelocityLimit : xNegativeVelocityLimit) / velocity.x;
                velocity *= scale;
            }

            if (velocity.y > yPositiveVelocityLimit || velocity.y < yNegativeVelocityLimit) {
                scale = (velocity.y > 0 ? yPositiveVelocityLimit : yNegativeVelocityLimit) / velocity.y;
                velocity *= scale;
            }

            return velocity;
        }

        public bool IsLaunched {
            get { return ballState == BallState.Launched; }
        }

        public Vector2 SlingPosition {
            get { return slingPosition; }
            set { slingPosition = value; }
        }
    }
}
