/*
 * Computes a run's score from distance plus bonus points and pushes it to the HUD, both on demand
 * and every Frequency seconds from StartGame until EndGame. NewGame binds the current game and
 * must run before the other methods.
 */
using System.Collections;
using UnityEngine;
using PelviDor.Dribbling.Scripts.UI;

namespace PelviDor.Dribbling.Scripts.Game {
  public class PointsService : MonoBehaviour {
    public HudController HudController;
    public int DistancePointsMultiplier = 100;
    public int AwardPointsEvery = 100;
    public float Frequency = 0.5f;
    private Game _gameRef;

    public void NewGame() {
      _gameRef = GameService.Instance.CurrentGame;
      Refresh();
    }

    private void Refresh() {
      ReCalculatePoints();
      HudController.UpdatePoints(_gameRef.FinalPoints);
    }

    public void StartGame() {
      StartCoroutine(CalculateAndDisplayPoints());
    }

    private IEnumerator CalculateAndDisplayPoints() {
      var waitTime = new WaitForSeconds(Frequency);
      while (true) {
        Refresh();
        yield return waitTime;
      }
    }

    private void ReCalculatePoints() {
      // Points come per whole block of AwardPointsEvery distance. E.g. a distance of 257 with the
      // defaults gives 2 blocks, which is 200 points, with the bonus added on top.
      var distanceIncrements = Mathf.FloorToInt(_gameRef.CurrentDistance) / AwardPointsEvery;
      _gameRef.FinalPoints = (distanceIncrements * DistancePointsMultiplier);
      _gameRef.FinalPoints += _gameRef.BonusPoints;
    }

    public void EndGame() {
      // Returns early when no game was ever bound.
      if (_gameRef == null) {
        return;
      }
      Refresh();
      StopAllCoroutines();
    }

    public void AddPoints(int points) {
      _gameRef.BonusPoints += points;
      Refresh();
    }
  }
}
