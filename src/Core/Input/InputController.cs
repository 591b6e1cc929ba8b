/*
 * Reads the first touch and two keys each frame and broadcasts them as one InputData value through
 * a static event. When a touch begins, the start point is recorded and isTouchDown is set; when it
 * ends or is cancelled, isTouchUp is set. Any other phase gives the unit direction from the start
 * point to the finger. A fresh struct is built on every Update, so every flag lasts a single
 * frame.
 */
using System;
using UnityEngine;

namespace Core.Input
{
    public class InputController : MonoBehaviour
    {
        public struct InputData
        {
            public bool isTouchDown;
            public bool isTouchUp;
            public Vector2 direction;
            public bool isPause;
            public bool isUltimate;

            /// <summary>
            /// The direction is zero when no touch is held, on the begin and end frames, and when
            /// the finger is back on its start point.
            /// </summary>
            public bool IsStandingStill => direction == Vector2.zero;
        }

        public static event Action<InputData> VirtualPadUpdate;

        private Vector2 touchStartPosition;

        private void Update()
        {
            InputData inputData = new InputData();

            if (UnityEngine.Input.touchCount > 0)
            {
                Touch touch = UnityEngine.Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        touchStartPosition = touch.position;
                        inputData.isTouchDown = true;
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        inputData.isTouchUp = true;
                        break;
                    default:
                        inputData.direction = (touch.position - touchStartPosition).normalized;
                        break;
                }
            }

            inputData.isPause = UnityEngine.Input.GetKeyDown(KeyCode.Escape);
            inputData.isUltimate = UnityEngine.Input.GetKeyDown(KeyCode.Space);

            VirtualPadUpdate?.Invoke(inputData);
        }
    }
}
