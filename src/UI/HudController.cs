/*
 * Updates the in-game HUD labels and stamina display, and pauses the game when Escape is pressed.
 */
using QuickEngine.Extensions;
using TMPro;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.Player;
using PelviDor.Dribbling.Scripts.User;
using DoozyUI;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class HudController : MonoBehaviour
    {
        public StaminaUI StaminaUI;
        public TextMeshProUGUI DistanceLabel;
        public TextMeshProUGUI PointsLabel;
        public UIButton PauseButton;
        
        
        public void LowStaminaStart()
        {
            StaminaUI.LowStaminaStart();
        }

        public void LowStaminaEnd()
        {
            StaminaUI.LowStaminaEnd();
        }

        public void UpdateDistance(float distance)
        {
            // The custom format gives one decimal place and a literal M, so 12.34 shows as 12.3 M.
            DistanceLabel.text = distance.ToString("0.0 'M'");
        }

        public void UpdateStamina()
        {
            StaminaUI.RefreshStamina();
        }

        public void UpdatePoints(long points)
        {
            PointsLabel.text = points.ToString();
        }

        private void Update()
        {
            // On Android the back button arrives as Escape. GameService pauses first, then
            // UIManager receives the pause button's click action, so the same UI transition as a
            // real tap follows.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameService.Instance.PauseGameAndIdlePlayer();
                UIManager.Instance.SendButtonAction(PauseButton, UIButton.ButtonActionType.OnClick);
            }
            
        }
    }
}
