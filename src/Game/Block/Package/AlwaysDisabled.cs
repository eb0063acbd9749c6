/*
 * Rule asset whose check returns false for every game and distance, so whatever uses it is never
 * activated.
 */
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  [CreateAssetMenu(fileName = "Always disabled rule", menuName = "Dribbling/Block Package/Always disabled rule", order = 40)]
  public class AlwaysDisabled : ActivationRule {
    public override bool IsActive(Game game, float distance) {
      return false;
    }
  }
}
