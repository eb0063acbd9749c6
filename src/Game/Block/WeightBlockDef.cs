/*
 * Serialized pairing of a block definition with its selection weight.
 */
using System;

namespace PelviDor.Dribbling.Scripts.Game.Block {
  [Serializable]
  public class WeightBlockDef {
    public BlockDef BlockDef;
    public float Weight;
  }
}
