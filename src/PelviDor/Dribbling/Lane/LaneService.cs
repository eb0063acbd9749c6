/*
 * Converts lane indexes into world positions using one transform per lane, taking only each
 * transform's y and the given x. Valid lanes run from 0 to the array length minus one.
 */
using UnityEngine;
using PelviDor.Dribbling.Scripts.Game.Block;

namespace PelviDor.Dribbling.Lane {
  public class LaneService : MonoBehaviour {
    public Transform[] Position;

    public float PositionYForLane(int lane) {
      return Position[lane].position.y;
    }

    public Vector3 PositionForLane(int lane, float x) {
      return new Vector3(x, Position[lane].position.y);
    }

    public Vector3 PositionForLane(LanePosition lanePosition) {
      return PositionForLane(lanePosition.Lane, lanePosition.X);
    }

    public Vector3 PositionForRandomLane(float x) {
      // The int overload of Random.Range excludes its maximum, so the chosen index is always a
      // valid lane.
      return PositionForLane(Random.Range(0, Position.Length), x);
    }

    public int FirstLane() {
      return 0;
    }

    public int LastLane() {
      return Position.Length - 1;
    }

    public bool IsValidLane(int lane) {
      return FirstLane() <= lane && lane <= LastLane();
    }
  }
}
