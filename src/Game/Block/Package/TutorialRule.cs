/*
 * Rule asset that is active when the game's tutorial flag equals the required value, so content
 * can be limited to tutorial or non-tutorial runs.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Game.Block.Package {
  [CreateAssetMenu(fileName = "Tutorial Only Rule", menuName = "Dribbling/Block Package/Tutorial Only Rule", order = 20)]
  public class TutorialRule : ActivationRule {
    public bool NeedTutorialEnabled;

    public override bool IsActive(Game game, float distance) {
      Debug.LogFormat("[TutorialRule] needTutorial={0}, tutorialEnabled={1}, rule={2}", NeedTutorialEnabled,
        game.TutorialEnabled, name);
      // With NeedTutorialEnabled false, the rule is active only once the game's tutorial flag is
      // off.
      return NeedTutorialEnabled == game.TutorialEnabled;
    }
  }
}
