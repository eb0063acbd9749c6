using System;
using Sirenix.OdinInspector;
using UnityEngine;
using PelviDor.Dribbling.Scripts.UI;

namespace PelviDor.Dribbling.Scripts.Game {
  public class StaminaService : MonoBehaviour {
    private float _partialDistance;

    private float _partialStaminaSum;

    [SceneObjectsOnly]
    public HudController HudController;

    public void NewGame() {
      HudController.UpdateStamina();
      _partialDistance = 0f;
    }

    public void AddStamina(int value) {
      var game = GameService.Instance.CurrentGame;
      game.CurrentStamina += value;
      // Capped at the maximum; there is no lower bound.
      game.CurrentStamina = Math.Min(game.CurrentStamina, game.MaxStamina);
      // Reused only to refresh the HUD; it also clears the partial distance counter.
      NewGame();
    }

    public StaminaLevel GetStaminaLevel() {
      var game = GameService.Instance.CurrentGame;
      var staminaPercent = (float) game.CurrentStamina/game.MaxStamina;
      // 30% or more is High; anything above zero is Low; zero or below is Zero.
      if (staminaPercent >= 0.3) {
        return StaminaLevel.High;
      }
      if (staminaPercent > 0) {
        return StaminaLevel.Low;
      }
      return StaminaLevel.Zero;
    }

    public void RemoveStaminaRunning(float distanceDiff) {
      var gameRef = GameService.Instance.CurrentGame;
      _partialDistance += distanceDiff;

      // Whole distance units are charged, and the stamina owed keeps its fraction; e.g. 2.7 with
      // decay 0.4 owes 0.8, removes 0 and keeps 0.7 of distance and 0.8 of stamina.
      if (_partialDistance >= 1) {
        var partialDistanceInt = Mathf.FloorToInt(_partialDistance);
        _partialStaminaSum += partialDistanceInt*gameRef.StaminaDecay;
        var removedStamina = Mathf.FloorToInt(_partialStaminaSum);
        _partialStaminaSum -= removedStamina;
        gameRef.CurrentStamina -= removedStamina;
        HudController.UpdateStamina();
        _partialDistance -= partialDistanceInt;
      }
    }
  }
}
