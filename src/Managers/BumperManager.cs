/*
 * Lets the player place one bumper at a time under the rising ball during a game. Pressing while
 * placement is allowed creates a faded blueprint with no collider at a fixed screen height, and it
 * follows the cursor horizontally. Releasing either makes it solid or discards it. When the ball
 * triggers the solid bumper, it shows its activated sprite and is removed a quarter second later.
 * Every second hit sends OnCoinsSpawn. GameManager's messages reset this state or grant a more
 * lenient placement after a revive.
 */
using UnityEngine;
using Bumperball.Misc;

namespace Bumperball.Managers {
    public class BumperManager : MonoBehaviour {

        [SerializeField]
        private GameObject bumperPrefab;
        [SerializeField]
        private GameObject safeLine;
        [SerializeField]
        private float bumperPlacementVelocityNormal = 3.0f;
        [SerializeField]
        private float bumperPlacementVelocityRevive = 6.0f;
        
        private GameObject bumper;
        private int selectedBumperSprite;
        /// <summary>
        /// Idle when no bumper exists, Blueprint while one is dragged, Created once it is solid and
        /// waiting for the ball.
        /// </summary>
        private BumperState bumperState;
        /// <summary>
        /// Set by OnRevive and cleared by the next placement, raising the allowed upward speed to
        /// the revive value for that one bumper.
        /// </summary>
        private bool reviveBumperAvailable;
        private float bumperPositionY;
        private int bumpersHit;

        private enum BumperState { Idle, Blueprint, Created };

        private void Start() {
            // A screen-pixel height at 15% of the viewport, converted to world space each frame
            // because the camera keeps moving.
            bumperPositionY = Camera.main.ViewportToScreenPoint(new Vector3(1, 0.15f)).y;
        }

        private void Update() {
            if (GameManager.IsGameRunning) {
                ManageBumper();
            }
        }

        private void OnGameStart() {
            if (bumper != null) {
                Destroy(bumper);
            }

            bumperState = BumperState.Idle;
            // Integer Random.Range excludes the max, so sprite set 1, 2 or 3 is picked per game.
            selectedBumperSprite = Random.Range(1, 4); // exclusive
            bumpersHit = 0;
        }

        private void OnGameOver() {
            if (bumper != null) {
                Destroy(bumper);
            }

            bumperState = BumperState.Idle;
        }

        private void OnRevive() {
            reviveBumperAvailable = true;
        }

        private void ManageBumper() {
            Rigidbody2D ballRigidbody = GameManager.Ball.GetComponent<Rigidbody2D>();

            if (bumper != null && bumper.GetComponent<Bumper>().Triggered) {
                // Must run before bumper is cleared, since SetBumperSprite reads that field; the
                // delayed Destroy keeps the activated sprite visible while a new bumper can
                // already be placed.
                SetBumperSprite(true);
                bumperState = BumperState.Idle;
                Destroy(bumper, 0.25f);
                bumper = null;

                if (++bumpersHit % 2 == 0) {
                    SendMessage("OnCoinsSpawn", SendMessageOptions.DontRequireReceiver);
                }
            }
            
            // Tutorial - do bumper object actions like in the game
            bool safeToLaunch = false;
            if (GameManager.InputLocked) {
                safeToLaunch = TutotialManager.instance.CanPlaceBumper();
            } else {
                double targetHeight = Camera.main.ScreenToWorldPoint(new Vector3(0, bumperPositionY)).y;
                // Requires a launched (non-kinematic) ball above the bumper line and rising slower
                // than the limit, such as below 3 units/s normally or 6 after a revive; any
                // falling speed passes.
                safeToLaunch = ballRigidbody.transform.position.y > targetHeight && ballRigidbody.velocity.y < (reviveBumperAvailable ? bumperPlacementVelocityRevive : bumperPlacementVelocityNormal) && !ballRigidbody.isKinematic;
            }

            safeLine.SetActive(safeToLaunch);

            if (safeToLaunch && bumperState == BumperState.Idle && Input.GetMouseButton(0)) {
                    if (reviveBumperAvailable) {
                        reviveBumperAvailable = false;
                    }

                Vector3 startPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, bumperPositionY));
                bumper = Instantiate(bumperPrefab, startPosition, Quaternion.identity);

                Color bumperColor = bumper.GetComponent<SpriteRenderer>().color;
                bumperColor.a = 0.3f;
                bumper.GetComponent<SpriteRenderer>().color = bumperColor;
                bumper.GetComponent<CircleCollider2D>().enabled = false;

                SetBumperSprite(false);
                bumperState = BumperState.Blueprint;
            }

            if (bumperState == BumperState.Blueprint && Input.GetMouseButton(0)) {
                float mousePositionX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                Vector3 position = new Vector3(mousePositionX, bumper.transform.position.y);
                bumper.transform.position = position;
            }

            if (bumperState == BumperState.Blueprint && Input.GetMouseButtonUp(0)) {
                // Outside the tutorial, the bumper must end more than one unit from the ball. In
                // the tutorial, the tutor decides, and an accepted bumper is centred at x = 0.
                var canReleaseBumper = !GameManager.InputLocked && Vector3.Distance(bumper.transform.position, ballRigidbody.transform.position) > 1.0f;

                if (GameManager.InputLocked) {
                    canReleaseBumper = TutotialManager.instance.CanReleaseBumper(bumper.transform.position);
                    
                    if (canReleaseBumper) {
                        bumper.transform.position = new Vector3(0f, bumper.transform.position.y);
                    }
                }

                if (canReleaseBumper) {
                    Color bumperColor = bumper.GetComponent<SpriteRenderer>().color;
                    bumperColor.a = 1f;
                    bumper.GetComponent<SpriteRenderer>().color = bumperColor;
                    bumper.GetComponent<CircleCollider2D>().enabled = true;

                    bumperState = BumperState.Created;
                } else {
                    Destroy(bumper);
                    bumperState = BumperState.Idle;
                }
            }
        }

        private void SetBumperSprite(bool activated) {
            int triggered = activated ? 1 : 0;

            SpriteRenderer spriteRenderer = bumper.GetComponent<SpriteRenderer>();
            // Index 0 of the BumperN sheet is used for the idle sprite and index 1 for the
            // activated one; the collider radius is refit to half the chosen sprite's width.
            spriteRenderer.sprite = Resources.LoadAll<Sprite>("Graphics/Bumpers/Bumper" + selectedBumperSprite)[triggered];

            bumper.GetComponent<CircleCollider2D>().radius = spriteRenderer.sprite.bounds.size.x / 2;
        }
    }
}
