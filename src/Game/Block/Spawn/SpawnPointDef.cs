using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PelviDor.Dribbling.Scripts.Game.Block.Spawn {
  [CreateAssetMenu(fileName = "Spawn Point Def", menuName = "Dribbling/New Spawn Point", order = 30)]
  public class SpawnPointDef : ScriptableObject {
    public List<Spawnable> Spawnables;

    private List<float> WeightRanges { get; set; }

    /// <summary>
    /// Should only be called once after load asset
    /// </summary>
    public void Init() {
      // Same cumulative scheme as the package weights; a zero total makes every range NaN.
      var weightsSum = Spawnables.Aggregate(0f, (sum, def) => sum + def.Weight);

      WeightRanges = new List<float>(Spawnables.Count);
      Spawnables.ForEach(def => { WeightRanges.Add(def.Weight / weightsSum); });

      for (var i = 1; i < WeightRanges.Count; i++) {
        WeightRanges[i] += WeightRanges[i - 1];
      }
    }

    /// <summary>
    /// Init must run first, otherwise WeightRanges is null.
    /// </summary>
    [NotNull]
    public Entity.BaseEntity InstantiateRandomEntity(Transform parent) {
      // A miss gives the bitwise complement of the first larger bound, e.g. ranges 0.25, 1.0 and
      // roll 0.4 select index 1.
      var index = WeightRanges.BinarySearch(Random.Range(0f, 1f));
      if (index < 0) {
        // Random.Range with floats can return exactly 1, and the summed last bound can round just
        // below 1, so the complement is kept on the last entry.
        index = Mathf.Min(~index, Spawnables.Count - 1);
      }

      return Instantiate(Spawnables[index].Entity, parent, false);
    }
  }
}
