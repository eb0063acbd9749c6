/*
 * Fills the game-over screen from a finished game and asks for an app rating on request.
 */
using DoozyUI;
using JetBrains.Annotations;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.User;
using TMPro;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class GameOverUI : MonoBehaviour
    {
        public TextMeshProUGUI FinalScore;
        public UIButton FreeReviveButton;

        public void Init(Game.Game game)
        {
            FinalScore.text = game.FinalPoints.ToString();
            // A count of zero or below disables the free revive button and any positive count
            // enables it, so every Init sets the button state afresh.
            if (game.FreeReviveCount <= 0)
            {
                FreeReviveButton.DisableButton();
            }
            else
            {
                FreeReviveButton.EnableButton();
            }
        }

        /// <summary>
        /// Marked as used implicitly, so it may be invoked with no caller in code.
        /// </summary>
        [UsedImplicitly]
        public void CheckForReview()
        {
            NPBinding.Utility.RateMyApp.AskForReview();
        }
    }
}
