/*
 * Tiles the scene vertically with screen-sized background segments for the current theme while a
 * game runs. Each frame, when the camera is within 1.5 screen heights of the next segment slot,
 * one segment is added there and the slot moves up one screen height. Once more than three
 * segments exist, the oldest is destroyed. The first segment, at the origin, uses the theme's F
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bumperball.Managers {
    public class BackgroundManager : MonoBehaviour {

        private static BackgroundManager instance;

        [SerializeField]
        private GameObject backgroundsContainer;
        [SerializeField]
        private GameObject backgroundPrefab;

        private float worldScreenWidth;
        private float worldScreenHeight;
        private Vector3 nextSegmentPosition;
        private List<GameObject> activeSegments;

        
        private void Start() {
            instance = this;
            activeSegments = new List<GameObject>();
            worldScreenHeight = Camera.main.orthographicSize * 2.0f;
            // World width follows the aspect ratio: a height of 10 on a 1080×1920 screen gives
            // 5.625.
            worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        }
        
        private void Update() {
            if (GameManager.IsGameRunning) {
                ManageBackground();
            }
        }

        private void OnGameStart() {
            nextSegmentPosition = Vector3.zero;
        }

        private void ManageBackground() {
            // At most one segment is added per frame, so a fast camera is caught up over several
            // frames.
            if (Vector3.Distance(Camera.main.transform.position, nextSegmentPosition) <= worldScreenHeight * 1.5f) {
                CreateBackgroundSegment();

                // delete counter
                if (activeSegments.Count > 3) {
                    GameObject removed = activeSegments[0];
                    activeSegments.Remove(removed);
                    Destroy(removed);
                }
            }
        }

        private void CreateBackgroundSegment() {
            GameObject background = Instantiate(backgroundPrefab, nextSegmentPosition, Quaternion.identity);
            SetBackgroundSprite(background);

            // With worldPositionStays false, the instantiated coordinates become the position
            // local to the container.
            background.transform.SetParent(backgroundsContainer.transform, false);
            activeSegments.Add(background);

            nextSegmentPosition.y += worldScreenHeight;
        }

        private void SetBackgroundSprite(GameObject backgroundSegment) {
            SpriteRenderer spriteRenderer = backgroundSegment.GetComponent<SpriteRenderer>();

            // Runs before CreateBackgroundSegment advances the slot, so a zero slot marks a game's
            // first segment.
            if (nextSegmentPosition == Vector3.zero) {
                spriteRenderer.sprite = Resources.Load<Sprite>("Graphics/Themes/Backgrounds/" + GameManager.CurrentTheme + "F");
            } else {
                spriteRenderer.sprite = Resources.Load<Sprite>("Graphics/Themes/Backgrounds/" + GameManager.CurrentTheme);
            }

            float spriteWidth = spriteRenderer.bounds.size.x;
            float spriteHeight = spriteRenderer.bounds.size.y;
            // Stretches the sprite to exactly one screen in each axis, whatever its native size,
            // so stacked segments meet edge to edge.
            Vector3 scale = new Vector3(worldScreenWidth / spriteWidth, worldScreenHeight / spriteHeight);
            backgroundSegment.transform.localScale = scale;
        }

        public static Vector3 NextSegmentPosition {
            get { return instance.nextSegmentPosition; }
        }
    }
}
