using System;

namespace PelviDor.Dribbling.Scripts.Game.Block {
  /// <summary>
  /// A lane index and an X offset, e.g. a spawn point's place within its block.
  /// </summary>
  [Serializable]
  public class LanePosition {
    public int Lane;
    public float X;
  }
}
