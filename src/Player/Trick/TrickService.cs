/*
 * Looks up tricks by gesture from an inspector list and decides whether one may run from the
 * player's current lane.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviDor.Dribbling.Lane;

namespace PelviDor.Dribbling.Scripts.Player.Trick
{
    public class TrickService : MonoBehaviour
    {
        public List<TrickDef> TrickDefs;

        private readonly Dictionary<GestureType, TrickDef> _trickByGesture = new Dictionary<GestureType, TrickDef>();
        private LaneService _laneService;

        private void Awake()
        {
            // Dictionary.Add throws on a second entry with the same GestureType, so each gesture
            // may appear only once in TrickDefs.
            TrickDefs.ForEach(t => { _trickByGesture.Add(t.GestureType, t); });
        }

        private void Start()
        {
            // Found in Start, so a lane-changing trick must not be checked before this runs.
            _laneService = FindObjectOfType<LaneService>();
        }

        public bool IsTrickPossible(Player player, GestureType gestureType)
        {
            var trickDef = FindTrickByGesture(gestureType);
            if (trickDef == null)
            {
                return false;
            }

            // Only lane-changing tricks need a check: from lane 2, a LaneDelta of 1 asks
            // LaneService whether lane 3 is valid.
            if (trickDef.LaneDelta != 0)
            {
                return _laneService.IsValidLane(player.CurrentLane + trickDef.LaneDelta);
            }

            return true;
        }

        public TrickDef FindTrickByGesture(GestureType gestureType)
        {
            return (_trickByGesture.TryGetValue(gestureType, out var trickDef)) ? trickDef : null;
        }
    }
}
