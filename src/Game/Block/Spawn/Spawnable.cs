/*
 * Serialized pairing of an entity prefab with its selection weight.
 */
using System;
using PelviDor.Dribbling.Scripts.Entity;

namespace PelviDor.Dribbling.Scripts.Game.Block.Spawn {
  [Serializable]
  public class Spawnable {
    public BaseEntity Entity;
    public float Weight = 1f;
  }
}
