/*
 * Makes a button's child label sink while pressed by moving its anchored Y, and puts it back on
 * release. Start stores the resting Y and a pressed Y scaled by offsetFactor; for example, a
 * resting Y of 10 with the default 0.91 becomes 9.1. Dragging off the button lifts the label, and
 * dragging back on while still pressed lowers it again, with activated remembering the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Bumperball.UI
{
    public class TextOffsetOnPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler                
    {
        [SerializeField]
        private float offsetFactor = 0.91f;
        

        RectTransform rectTransform;
        float textUnpressedY, textPressedY;
        bool activated;

        private void Start()
        {
            // Uses the first child Text found; the component expects one to exist.
            rectTransform = GetComponentInChildren<Text>().GetComponent<RectTransform>();
            textUnpressedY = rectTransform.anchoredPosition.y;
            // Because the value is scaled rather than reduced by a fixed amount, a label at Y 0
            // never moves, and a label with a negative Y moves up.
            textPressedY = textUnpressedY * offsetFactor;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var position = rectTransform.anchoredPosition;
            position.y = textPressedY;
            rectTransform.anchoredPosition = position;
            activated = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            var position = rectTransform.anchoredPosition;
            position.y = textUnpressedY;
            rectTransform.anchoredPosition = position;
            activated = false;
        }

        /// <summary>
        /// Exit leaves activated unchanged, so entering again can bring back the pressed look.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            var position = rectTransform.anchoredPosition;
            position.y = textUnpressedY;
            rectTransform.anchoredPosition = position;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!activated)
                return;

            var position = rectTransform.anchoredPosition;
            position.y = textPressedY;
            rectTransform.anchoredPosition = position;
        }
    }
}
