/*
 * Scene block built from a block definition, which spawns its contents under this transform; it
 * can then report its end x and whether a position has passed it.
 */
using UnityEngine;
using PelviDor.Dribbling.Lane;

namespace PelviDor.Dribbling.Scripts.Game.Block {
  public class PlayableBlock : MonoBehaviour {
    private BlockDef _blockDef;

    private float GetBlockWidth() {
      return _blockDef.Width;
    }

    public void CreateFrom(LaneService laneService, BlockDef blockDef) {
      Debug.LogFormat("Creating new block from definition: {0}", blockDef.name);

      _blockDef = blockDef;
      _blockDef.SpawnAll(transform, laneService);
      name = _blockDef.name;
    }
    
    public bool IsBehind(Vector3 position) {
      // CreateFrom must run first, since this reads the stored definition; a position counts as
      // behind only once it is more than 10 units past the block's end.
      return GetBlockEndX() + 10f < position.x;
    }

    public float GetBlockEndX() {
      return transform.position.x + GetBlockWidth();
    }
  }
}
