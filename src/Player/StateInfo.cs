/*
 * Static helpers that map a player state to its Spine animation on track 0 and to its sound,
 * throwing for any state without a case.
 */
using System;
using Spine.Unity;
using PelviDor.Dribbling.Scripts.Player.Trick;

namespace PelviDor.Dribbling.Scripts.Player {
  public static class StateInfo {
    public static void PlayAnimation(SkeletonAnimation skeletonAnimation, State state, TrickDef trick) {
      switch (state) {
        case State.Running:
          // When leaving Idle, running starts at once. From any other animation, such as a trick,
          // running is queued to follow the current one.
          if (skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Equals("Idle")) {
            skeletonAnimation.AnimationState.SetAnimation(0, "Running", true);
          }
          else {
            skeletonAnimation.AnimationState.AddAnimation(0, "Running", true, 0f);
          }
          break;
        case State.Idle:
          skeletonAnimation.AnimationState.SetAnimation(0, "Idle", true);
          break;
        case State.Trick:
          // The trick animation is set only when it is not already playing, so repeated calls do
          // not restart it.
          if (!skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Equals(trick.AnimationName)) {
            skeletonAnimation.AnimationState.SetAnimation(0, trick.AnimationName, true);
          }
          break;
        case State.Dead:
          // Dead mixes track 0 out to an empty animation over 0.2 seconds.
          skeletonAnimation.AnimationState.SetEmptyAnimation(0, .2f);
          break;
        default:
          throw new ArgumentOutOfRangeException("state", state, null);
      }
    }

    public static void PlaySound(PlayerAudioController controller, State state) {
      switch (state) {
        case State.Idle:
          controller.Idle();
          break;
        case State.Running:
          controller.Run();
          break;
        case State.Trick:
          controller.Trick();
          break;
        case State.Dead:
          controller.Collide();
          break;
        default:
          throw new ArgumentOutOfRangeException("state", state, null);
      }
    }
  }
}
