/*
 * Inspector-serialized data for one trick: its gesture, lane offset, animation, horizontal
 * distance, speed factor, stamina change and point reward.
 */
using System;

namespace PelviDor.Dribbling.Scripts.Player.Trick
{
    [Serializable]
    public class TrickDef
    {
        public GestureType GestureType;
        public int LaneDelta;
        public string AnimationName = "running";
        public float DistanceX = 1.0f;
        public float SpeedMultiplier = 1;
        public int StaminaCost = -10;
        public int PointsAward = 10;
    }
}
