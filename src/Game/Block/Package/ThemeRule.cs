/*
 * Rule asset that is active when the theme the game reports at the given distance matches the
 * required theme, logging each check.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  [CreateAssetMenu(fileName = "Theme Rule", menuName = "Dribbling/Block Package/Theme Rule", order = 30)]
  public class ThemeRule : ActivationRule {
    public Theme.Theme ThemeNeeded;

    public override bool IsActive(Game game, float distance) {
      var currentTheme = game.GetThemeAtDistance(distance);
      Debug.LogFormat(
        "[ThemeRule] currentTheme={0}, needTheme={1}, rule={2}, atDistanceOffset={3}",
        currentTheme.name, ThemeNeeded.name, name, distance
      );
      // Themes are compared by asset name rather than by reference, so two theme assets that share
      // a name count as a match.
      return ThemeNeeded.name.Equals(currentTheme.name);
    }
  }
}
