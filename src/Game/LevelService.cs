/*
 * Maps a distance to a theme through configured distance ranges, falling back to the end-game
 * theme.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Theme;

namespace PelviDor.Dribbling.Scripts.Game {
  public class LevelService : MonoBehaviour {
    public Theme.Theme EndGameTheme;
    public List<ThemeForDistance> ThemeForLevelRanges;

    public Theme.Theme GetThemeAtCurrentDistance([NotNull] Game game) {
      return GetTheme(game.CurrentDistance);
    }

    public Theme.Theme GetThemeAtDistance(float distance) {
      return GetTheme(distance);
    }

    [NotNull]
    private Theme.Theme GetTheme(float distance) {
      // The first matching range in list order wins, with the lower bound inclusive and the upper
      // exclusive. E.g. with ranges 0–500 and 500–1000, a distance of 500 gives the second theme,
      // and 1000 or more gives EndGameTheme.
      return ThemeForLevelRanges
        .Where(t => t.FromDistance <= distance && distance < t.ToDistance)
        .Select(t => t.Theme)
        .DefaultIfEmpty(EndGameTheme)
        .First();
    }
  }
}
