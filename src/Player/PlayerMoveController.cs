/*
 * Positions the player's transform in three ways: per-frame forward movement at the game's speed,
 * DOTween moves for tricks that end at a lane's height, and direct placement for the menu and
 * start positions. Only the latest trick sequence is kept, so that EndGame can kill it.
 */
using System;
using DG.Tweening;
using QuickEngine.Extensions;
using UnityEngine;
using PelviDor.Dribbling.Lane;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.Player.Trick;

namespace PelviDor.Dribbling.Scripts.Player
{
    public class PlayerMoveController : MonoBehaviour
    {
        public LaneService LaneService;
        
        private Sequence _trickSequence;

        public void GotoLane(int lane)
        {
            // Only Y changes; X and Z stay as they are.
            transform.position = transform.position.SetY(LaneService.PositionYForLane(lane));
        }

        public void MoveWithTrick(int fromLane, TrickDef trick, Action moveEndCallback)
        {
            var moveEnd = CalculateMoveEnd(trick.DistanceX,
                LaneService.PositionYForLane(fromLane + trick.LaneDelta));

            // DistanceX 1 at speed 4 with multiplier 2 gives 1 / 8 = 0.125 s, so a multiplier
            // above 1 shortens the move.
            var moveTime = trick.DistanceX / (GameService.Instance.CurrentGame.Speed * trick.SpeedMultiplier);
            Debug.LogFormat("[PlayerMoveController] Moving player, animation={0}, moveEnd={1}, moveTime={2}", trick.AnimationName, moveEnd, moveTime);
            _trickSequence = DOTween.Sequence();
            _trickSequence.Append(transform.DOMove(moveEnd, moveTime));
            // The callback runs only if the sequence completes; DOTween's Kill doesn't complete by
            // default, so a killed trick never invokes it.
            _trickSequence.OnComplete(() => { moveEndCallback.Invoke(); });
        }

        private Vector3 CalculateMoveEnd(float deltaX, float endY)
        {
            // Z is forced to 0 whatever the current depth.
            return new Vector3(transform.position.x + deltaX, endY, 0);
        }

        public float MoveDelta()
        {
            // The displacement is speed times the frame's duration, so it doesn't depend on frame
            // rate, and the same value is returned to the caller.
            var displacement = GameService.Instance.CurrentGame.Speed * Time.deltaTime;
            transform.position = transform.position.AddXYZ(displacement, 0, 0);

            return displacement;
        }

        public void MoveToStartPosition(Transform refPos)
        {
            transform.position = refPos.position;
        }

        public void MoveToAndScale(Transform position, Vector3 scale)
        {
            transform.position = position.position;
            transform.localScale = scale;
        }

        public void EndGame()
        {
            KillTrickSequence();
        }

        private void KillTrickSequence()
        {
            if (_trickSequence != null)
            {
                _trickSequence.Kill();
            }
        }
    }
}
