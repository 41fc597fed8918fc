// Stand-in for UnityEngine's Input (Unity is not here): the host's tap lasts one frame, as one touch and mouse button 0.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector2? s_PendingTap;
        internal static Vector2? s_Tap;

        public static int touchCount => s_Tap.HasValue ? 1 : 0;

        public static Touch GetTouch(int _index)
        {
            if (!s_Tap.HasValue || _index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return new Touch { fingerId = 0, position = s_Tap.Value, phase = TouchPhase.Began };
        }

        public static bool GetMouseButtonDown(int _button) => _button == 0 && s_Tap.HasValue;
    }
}
