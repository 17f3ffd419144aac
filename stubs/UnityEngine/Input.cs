// Stand-in for Unity's touch input: the host feeds touches, one state per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly Queue<Touch?> scripted = new Queue<Touch?>();
        static Touch? current;

        public static int touchCount => current.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => current.Value;

        internal static void BeginFrame() => current = scripted.Count > 0 ? scripted.Dequeue() : null;
        internal static void Clear() { scripted.Clear(); current = null; }

        /// <summary>Host entry: a finger in the coming frames, one phase per frame (null: no touch).</summary>
        public static void Feed(Vector2 position, params TouchPhase?[] phases)
        {
            foreach (var p in phases)
                scripted.Enqueue(p.HasValue ? new Touch { position = position, phase = p.Value } : (Touch?)null);
        }

        public static bool Pending => scripted.Count > 0;
    }
}
