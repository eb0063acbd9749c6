/*
 * Turns touch input into player actions through the shared FingersScript instance. An ended tap
 * asks GameService to start running, and an ended swipe in one of four directions becomes a trick
 * request on the Player on the same object. Input starts disabled and is toggled by Enable and
 * Disable, which Player calls when a round begins, on death, on revive and at game end. Both
 * recognizers are registered once on the singleton in Start.
 */
using DigitalRubyShared;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Game;

namespace PelviDor.Dribbling.Scripts.Player
{
    public class PlayerGestureService : MonoBehaviour
    {
        private const string Tag = "[PlayerGestureService] ";
        private Player _player;
        private SwipeGestureRecognizer _swipeGesture;
        private TapGestureRecognizer _tapGesture;

        private void Start()
        {
            _player = GetComponent<Player>();
            // Because this runs in Start, an Enable call made before this component's Start is
            // undone here.
            FingersScript.Instance.enabled = false;

            CreateSwipeGesture();
            CreateTapGesture();
        }

        public void Enable()
        {
            // Gesture state is reset before every toggle, in both directions.
            FingersScript.Instance.ResetState(false);
            FingersScript.Instance.enabled = true;
        }

        public void Disable()
        {
            FingersScript.Instance.ResetState(false);
            FingersScript.Instance.enabled = false;
        }

        private void CreateTapGesture()
        {
            _tapGesture = new TapGestureRecognizer();
            _tapGesture.StateUpdated += TapGestureCallback;
            FingersScript.Instance.AddGesture(_tapGesture);
        }

        private void CreateSwipeGesture()
        {
            _swipeGesture = new SwipeGestureRecognizer
            {
                Direction = SwipeGestureRecognizerDirection.Any
            };

            _swipeGesture.StateUpdated += SwipeGestureCallback;
            _swipeGesture.DirectionThreshold = 1.0f;
            _swipeGesture.EndMode = SwipeGestureRecognizerEndMode.EndImmediately;
            // The distance and speed thresholds are in the library's units; EndImmediately ends
            // the swipe as soon as they are met instead of waiting for the finger to lift.
            _swipeGesture.MinimumDistanceUnits = .15f;
            _swipeGesture.MinimumSpeedUnits = 2f;
            FingersScript.Instance.AddGesture(_swipeGesture);
        }

        private void TapGestureCallback(GestureRecognizer gesture)
        {
            if (gesture.State == GestureRecognizerState.Ended)
            {
                // Every completed tap calls StartRunning, whatever state the player is in.
                GameService.Instance.StartRunning();
                return;
            }
        }

        private void SwipeGestureCallback(GestureRecognizer gesture)
        {
            var swipeGesture = (SwipeGestureRecognizer) gesture;
            if (swipeGesture.State == GestureRecognizerState.Ended)
            {
                // Any other end direction is ignored, and Player.DoTrick also drops swipes unless
                // the player is Running.
                switch (swipeGesture.EndDirection)
                {
                    case SwipeGestureRecognizerDirection.Down:
                        _player.DoTrick(GestureType.SwipeDown);
                        break;
                    case SwipeGestureRecognizerDirection.Up:
                        _player.DoTrick(GestureType.SwipeUp);
                        break;
                    case SwipeGestureRecognizerDirection.Left:
                        _player.DoTrick(GestureType.SwipeLeft);
                        break;
                    case SwipeGestureRecognizerDirection.Right:
                        _player.DoTrick(GestureType.SwipeRight);
                        break;
                }
            }
        }

        private void LogDebug(string text, params object[] @params)
        {
            Debug.Log(string.Format(Tag + text, @params));
        }
    }
}
