using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelviDor.Dribbling.Lane;
using PelviDor.Dribbling.Scripts.Game.Block.Package;
using Random = UnityEngine.Random;

namespace PelviDor.Dribbling.Scripts.Game.Block {
  /// <summary>
  /// Lays blocks one after another along the lanes (at y 0) ahead of the player and removes those
  /// left behind.
  /// </summary>
  public class BlockService : MonoBehaviour {
    public List<BlockPackageDef> BlockPackages;
    public LaneService LaneService;
    /// <summary>
    /// Blocks are laid until this far ahead of the player, enough to fill the screen.
    /// </summary>
    public float ViewDistance = 30f;
    public float Frequency = 0.5f;
    private readonly List<PlayableBlock> _blocks = new List<PlayableBlock>();

    private void Awake() {
      BlockPackages.ForEach(package => { package.Init(); });
    }

    public void GenerateInitialBlocks() {
      FillAhead(GameService.Instance.GetPlayerPosition());
    }

    public void StartGame() {
      StartCoroutine(UpdateBlocks());
    }

    private IEnumerator UpdateBlocks() {
      var waitTime = new WaitForSeconds(Frequency);
      while (true) {
        var playerPosition = GameService.Instance.GetPlayerPosition();
        FillAhead(playerPosition);
        _blocks.Where(block => block.IsBehind(playerPosition)).ToList().ForEach(RemoveBlock);
        yield return waitTime;
      }
    }

    public void CleanAllBlocks() {
      _blocks.ToList().ForEach(RemoveBlock);
    }

    private void RemoveBlock(PlayableBlock block) {
      _blocks.Remove(block);
      Destroy(block.gameObject);
    }

    private void FillAhead(Vector3 playerPosition) {
      var startX = _blocks.Count == 0 ? playerPosition.x : _blocks.Last().GetBlockEndX();
      while (startX < playerPosition.x + ViewDistance) {
        var block = new GameObject().AddComponent<PlayableBlock>();
        block.transform.SetParent(transform, false);
        block.transform.position = new Vector3(startX, 0f);
        // Rules are checked at the distance the player will have run on reaching the block.
        block.CreateFrom(LaneService, PickBlock(GameService.Instance.CurrentGame.CurrentDistance + startX - playerPosition.x));
        _blocks.Add(block);
        startX = block.GetBlockEndX();
      }
    }

    /// <summary>
    /// One of the packages whose rules all pass, then one of its blocks by weight.
    /// </summary>
    private BlockDef PickBlock(float distance) {
      var game = GameService.Instance.CurrentGame;
      var packages = BlockPackages.Where(p => p.ActivationRules.All(rule => rule.IsActive(game, distance))).ToList();
      var package = packages[Random.Range(0, packages.Count)];
      var index = package.WeightRanges.BinarySearch(Random.Range(0f, 1f));
      return package.WeightBlockDef[Mathf.Min(index < 0 ? ~index : index, package.WeightBlockDef.Count - 1)].BlockDef;
    }
  }
}
