/*
 * Tracks how far the player has run and shows it on the HUD. Each LateUpdate recomputes the game's
 * distance as the player's x offset from a start transform plus a debug delta, and updates the
 * current theme from that distance. A coroutine pushes the value to the HUD every Frequency
 * seconds between StartGame and EndGame. NewGame must run first so the shared game reference is
 * bound.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;
using PelviDor.Dribbling.Scripts.Player;
using PelviDor.Dribbling.Scripts.UI;

namespace PelviDor.Dribbling.Scripts.Game {
  public class DistanceService : MonoBehaviour {
    public float Frequency = 0.5f;
    public Player.Player Player;
    public Transform PlayerStartPos;
    public HudController HudController;
    public LevelService LevelService;
    private Game _gameRef;

    public void NewGame() {
      _gameRef = GameService.Instance.CurrentGame;
      // The next LateUpdate overwrites this sum with a value that already includes the delta, so
      // only the first HUD refresh depends on it.
      _gameRef.CurrentDistance += _gameRef.DistanceDebugDelta;
      Refresh();
    }

    private void Refresh() {
      HudController.UpdateDistance(_gameRef.CurrentDistance);
    }

    public void StartGame() {
      StartCoroutine(DisplayDistance());
    }

    private IEnumerator DisplayDistance() {
      var waitTime = new WaitForSeconds(Frequency);
      while (true) {
        Refresh();
        yield return waitTime;
      }
    }

    private void LateUpdate() {
      _gameRef.CurrentDistance = _gameRef.DistanceDebugDelta + Player.transform.position.x - PlayerStartPos.position.x;
      _gameRef.CurrentTheme = LevelService.GetThemeAtCurrentDistance(_gameRef);
    }

    public void EndGame() {
      Refresh();
      StopAllCoroutines();
    }
  }
}
