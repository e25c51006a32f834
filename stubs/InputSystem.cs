// Stand-in for Unity's Input System package: InputValue, TouchPhase and EnhancedTouch.Touch.
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        public InputValue(bool pressed) { isPressed = pressed; }
        public bool isPressed { get; }
    }

    public enum TouchPhase { None, Began, Moved, Ended, Canceled, Stationary }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public struct Touch { }
}
