using System;
using UnityEngine;

namespace RenvoBex
{
    /// <summary>
    /// Raises the pointer's screen position on the frame it goes down, on each frame it is held and
    /// on the frame it comes up.
    /// </summary>
    public class InputListener : MonoBehaviour
    {
        /// <summary>
        /// Empty delegates let the events be raised without a null check.
        /// </summary>
        public event Action<Vector3> TouchScreen = (p) => { };

        public event Action<Vector3> HoldScreen = (p) => { };
        public event Action<Vector3> ReleaseScreen = (p) => { };

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                TouchScreen(Input.mousePosition);
            }
            if (Input.GetMouseButton(0))
            {
                HoldScreen(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                ReleaseScreen(Input.mousePosition);
            }
        }
    }
}
