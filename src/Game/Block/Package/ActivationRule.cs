/*
 * Abstract rule asset that answers whether it holds for a game at a given distance.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  public abstract class ActivationRule : ScriptableObject {
    public abstract bool IsActive([NotNull] Game game, float distance);
  }
}
