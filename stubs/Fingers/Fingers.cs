// Stand-in for Fingers, the touch gesture plug-in (DigitalRubyShared): a small working replacement.
// While enabled, FingersScript reads the one pointer each frame and hands it to its gestures, which
// tell a tap from a swipe, and a swipe's direction, by how far (in inches, through Screen.dpi) and how
// fast the pointer moved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState
    {
        Possible,
        Ended,
        Failed
    }

    [Flags]
    public enum SwipeGestureRecognizerDirection
    {
        Left = 1,
        Right = 2,
        Down = 4,
        Up = 8,
        Any = Left | Right | Down | Up
    }

    public enum SwipeGestureRecognizerEndMode
    {
        EndWhenTouchEnds,
        EndImmediately
    }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public abstract class GestureRecognizer
    {
        protected Vector3 Start;
        protected float Seconds;

        public GestureRecognizerState State { get; private set; }
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            if (state == GestureRecognizerState.Ended) StateUpdated?.Invoke(this);
        }

        internal void Reset()
        {
            State = GestureRecognizerState.Possible;
            Seconds = -1;
        }

        internal void Down(Vector3 position)
        {
            Reset();
            (Start, Seconds) = (position, 0f);
        }

        /// <summary>The pointer's move this frame (held tells whether it is still down).</summary>
        internal void Move(Vector3 position, bool held, float deltaTime)
        {
            if (Seconds < 0 || State != GestureRecognizerState.Possible) return;
            Seconds += deltaTime;
            var delta = position - Start;
            Moved(delta.x / Screen.dpi, delta.y / Screen.dpi, held);
            if (!held && State == GestureRecognizerState.Possible) SetState(GestureRecognizerState.Failed);
        }

        /// <summary>Distances in inches since the pointer went down.</summary>
        protected abstract void Moved(float dx, float dy, bool held);
    }

    /// <summary>Ends when the pointer is lifted within ThresholdSeconds and ThresholdUnits of where it went down.</summary>
    public class TapGestureRecognizer : GestureRecognizer
    {
        private const float ThresholdSeconds = 0.35f;
        private const float ThresholdUnits = 0.35f;

        protected override void Moved(float dx, float dy, bool held)
        {
            if (Math.Sqrt(dx * dx + dy * dy) > ThresholdUnits || Seconds > ThresholdSeconds) SetState(GestureRecognizerState.Failed);
            else if (!held) SetState(GestureRecognizerState.Ended);
        }
    }

    /// <summary>
    /// Ends once the pointer has gone MinimumDistanceUnits at MinimumSpeedUnits (inches a second) or
    /// more, at once or when lifted by EndMode, in the main direction of the move; that direction must
    /// exceed the other by DirectionThreshold times.
    /// </summary>
    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction = SwipeGestureRecognizerDirection.Any;
        public float DirectionThreshold = 1.5f;
        public SwipeGestureRecognizerEndMode EndMode = SwipeGestureRecognizerEndMode.EndWhenTouchEnds;
        public float MinimumDistanceUnits = 0.35f;
        public float MinimumSpeedUnits = 3f;

        public SwipeGestureRecognizerDirection EndDirection { get; private set; }

        protected override void Moved(float dx, float dy, bool held)
        {
            var distance = Math.Sqrt(dx * dx + dy * dy);
            if (held && EndMode == SwipeGestureRecognizerEndMode.EndWhenTouchEnds || distance < MinimumDistanceUnits
                || distance / Math.Max(Seconds, 1e-4f) < MinimumSpeedUnits) return;
            EndDirection = Math.Abs(dx) > Math.Abs(dy) * DirectionThreshold ? dx > 0 ? SwipeGestureRecognizerDirection.Right : SwipeGestureRecognizerDirection.Left
                : Math.Abs(dy) > Math.Abs(dx) * DirectionThreshold ? dy > 0 ? SwipeGestureRecognizerDirection.Up : SwipeGestureRecognizerDirection.Down : 0;
            SetState((EndDirection & Direction) != 0 ? GestureRecognizerState.Ended : GestureRecognizerState.Failed);
        }
    }

    public class FingersScript : MonoBehaviour
    {
        private static FingersScript _instance;
        private readonly List<GestureRecognizer> _gestures = new List<GestureRecognizer>();
        private bool _down;

        /// <summary>The scene's one instance, created on first use as the plug-in does.</summary>
        public static FingersScript Instance
        {
            get
            {
                if (_instance == null) _instance = new GameObject("FingersScript").AddComponent<FingersScript>();
                return _instance;
            }
        }

        public void AddGesture(GestureRecognizer gesture) => _gestures.Add(gesture);

        public void ResetState(bool clearGestures)
        {
            _down = false;
            _gestures.ForEach(g => g.Reset());
        }

        private void Update()
        {
            var held = Input.GetMouseButton(0);
            if (held && !_down) _gestures.ForEach(g => g.Down(Input.mousePosition));
            else if (_down) _gestures.ForEach(g => g.Move(Input.mousePosition, held, Time.unscaledDeltaTime));
            _down = held;
        }
    }
}
