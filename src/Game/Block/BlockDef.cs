using System;
using System.Collections.Generic;
using UnityEngine;
using PelviDor.Dribbling.Lane;
using PelviDor.Dribbling.Scripts.Game.Block.Spawn;

namespace PelviDor.Dribbling.Scripts.Game.Block {
  [CreateAssetMenu(fileName = "New Block", menuName = "Dribbling/Block", order = 20)]
  public class BlockDef : ScriptableObject {
    public float Width;
    public List<SpawnPoint> SpawnPoints;

    /// <summary>
    /// Should only be called once after load asset
    /// </summary>
    public void Init() {
      SpawnPoints.ForEach(point => { point.SpawnPointDef.Init(); });
    }

    /// <summary>
    /// Spawns one random entity per spawn point, at its lane and at its X from the block's start.
    /// </summary>
    public void SpawnAll(Transform parent, LaneService laneService) {
      foreach (var point in SpawnPoints) {
        var entity = point.SpawnPointDef.InstantiateRandomEntity(parent);
        entity.transform.localPosition = laneService.PositionForLane(point.Position);
      }
    }

    [Serializable]
    public class SpawnPoint {
      public LanePosition Position;
      public SpawnPointDef SpawnPointDef;
    }
  }
}
