/*
 * Builds a looping swipe hint for the Hand object: its RectTransform moves up 200 units and back,
 * then right 200 units and back. Each move takes 0.5 s and is followed by a 0.3 s pause, so one
 * cycle lasts 3.2 s. Start builds and starts the sequence. The public methods restart it from the
 * beginning or kill it, and a killed sequence is not rebuilt here.
 */
using DG.Tweening;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class TutorialUI : MonoBehaviour
    {
        public GameObject Hand;
        private Sequence _handMovement;

        private void Start()
        {
            var handTransform = Hand.GetComponent<RectTransform>();
            _handMovement = DOTween.Sequence();
            // A loop count of -1 repeats the sequence without end, restarting from its first step
            // each time.
            _handMovement.SetLoops(-1, LoopType.Restart);
            // The starting offsets are captured once, so every move is relative to the hand's
            // position in Start.
            var initPositionX = handTransform.localPosition.x;
            var initPositionY = handTransform.localPosition.y;
            /* 1st */
            _handMovement.Append(handTransform.DOLocalMoveY(initPositionY + 200, 0.5f));
            _handMovement.AppendInterval(0.3f);
            /* 2nd */
            _handMovement.Append(handTransform.DOLocalMoveY(initPositionY, 0.5f));
            _handMovement.AppendInterval(0.3f);
            /* 3rd */
            _handMovement.Append(handTransform.DOLocalMoveX(initPositionX + 200, 0.5f));
            _handMovement.AppendInterval(0.3f);
            /* 4th */
            _handMovement.Append(handTransform.DOLocalMoveX(initPositionX, 0.5f));
            _handMovement.AppendInterval(0.3f);
            /* Move back */
            _handMovement.Append(handTransform.DOLocalMoveY(initPositionY, 0.0f));
            _handMovement.Append(handTransform.DOLocalMoveX(initPositionX, 0.0f));
        }

        public void LoopHandMovement()
        {
            _handMovement.Restart();
        }

        public void StopHandMovement()
        {
            _handMovement.Kill();
        }
    }
}
