/*
 * Each time it is enabled, resets the assigned rect's anchored position to zero.
 */
using UnityEngine;

namespace TalroDor.MathGame
{
    public class SliderFillArea : MonoBehaviour
    {
        public RectTransform rect;

        private void OnEnable()
        {
            rect.anchoredPosition = Vector2.zero;
        }
    }
}
