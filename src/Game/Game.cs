/*
 * Serializable state of one run, covering distance, theme, speed, stamina, revives and points,
 * shared by reference among the services that read and write it. Theme lookups go through the
 * assigned LevelService, which must be set before GetThemeAtDistance is called.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;
using PelviDor.Dribbling.Scripts.Player;

namespace PelviDor.Dribbling.Scripts.Game {
  [Serializable]
  public class Game {
    public float CurrentDistance;
    /// <summary>
    /// Offset added to the measured distance, letting a run count from further along.
    /// </summary>
    public float DistanceDebugDelta;
    public int Level = 1;
    public float Speed = 5f;
    public int CurrentStamina;
    public bool TutorialEnabled = true;
    public Theme.Theme CurrentTheme;
    public long FreeReviveCount = 1;
    public LevelService LevelService;
    public int MaxStamina;
    public float StaminaDecay;
    public long BonusPoints;
    public long Stars;
    public long FinalPoints;

    public override string ToString() {
      return string.Format("Level: {0}, Speed: {1}, TutorialEnabled: {2}, CurrentDistance: {3}, CurrentTheme: {4}, CurrentStamina: {5}, FinalPoints: {6}",
        Level, Speed, TutorialEnabled, CurrentDistance, CurrentTheme, CurrentStamina, FinalPoints);
    }

    public Theme.Theme GetThemeAtDistance(float distance) {
      return LevelService.GetThemeAtDistance(distance);
    }
  }
}
