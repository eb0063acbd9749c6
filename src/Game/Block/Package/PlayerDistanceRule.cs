/*
 * Rule asset that is active only when the given distance falls inside a configured range, logging
 * each check.
 */
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  [CreateAssetMenu(fileName = "Distance Rule", menuName = "Dribbling/Block Package/Player Distance Rule", order = 10)]
  public class PlayerDistanceRule : ActivationRule {
    public float MaximumDistanceNeeded;
    public float MinimumDistanceNeeded;

    public override bool IsActive(Game game, float distance) {
      // The minimum is inclusive and the maximum exclusive; e.g. with min 100 and max 200, a
      // distance of 100 passes but 200 does not.
      var isActive = distance >= MinimumDistanceNeeded && distance < MaximumDistanceNeeded;
      Debug.LogFormat("[PlayerDistanceRule] distance={0}, rule={1} is {2}", distance, name, isActive);
      return isActive;
    }
  }
}
