using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  [CreateAssetMenu(fileName = "New Block Package", menuName = "Dribbling/Block Package/Package", order = 1)]
  public class BlockPackageDef : ScriptableObject {
    public List<ActivationRule> ActivationRules;
    /// <summary>
    /// Only stored here; the shown code never reads it.
    /// </summary>
    public float MaxPlayerDistance;
    public List<WeightBlockDef> WeightBlockDef;

    public List<float> WeightRanges { get; private set; }

    /// <summary>
    /// Should only be called once after load asset
    /// </summary>
    public void Init() {
      // Each block definition is initialised once through its package, so a block shared by two
      // packages gets Init twice.
      WeightBlockDef.ForEach(def => { def.BlockDef.Init(); });

      // If all weights are zero, every normalised range below becomes NaN.
      var weightsSum = WeightBlockDef.Aggregate(0f, (sum, def) => sum + def.Weight);

      WeightRanges = new List<float>(WeightBlockDef.Count);
      // Normalised weights, e.g. weights 1, 3 give 0.25 and 0.75.
      WeightBlockDef.ForEach(def => { WeightRanges.Add(def.Weight / weightsSum); });

      // Prefix sum turns them into cumulative upper bounds, e.g. 0.25 and 1.0, so the last entry
      // is 1, or just below it from rounding, when the sum is positive.
      for (var i = 1; i < WeightRanges.Count; i++) {
        WeightRanges[i] += WeightRanges[i - 1];
      }
    }
  }
}
