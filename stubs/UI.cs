// Stand-in for Unity's UI and event system packages (UnityEngine.UI, UnityEngine.EventSystems): the components'
// state only; nothing is drawn.
namespace UnityEngine.UI {
    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = Color.white;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        /// <summary>
        /// Returns the nearest Canvas on this object or an ancestor regardless of its state;
        /// Unity's Graphic.canvas skips canvases that are not active and enabled.
        /// </summary>
        public Canvas canvas {
            get {
                for (Transform node = transform; node != null; node = node.parent) {
                    if (node.GetComponent<Canvas>() != null) {
                        return node.GetComponent<Canvas>();
                    }
                }
                return null;
            }
        }
    }

    public class Button : MonoBehaviour {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
