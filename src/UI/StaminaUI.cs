/*
 * Draws stamina as a row of sliders that fill in list order, and shows or hides a low-stamina
 * element.
 */
using System.Collections.Generic;
using DoozyUI;
using DG.Tweening;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Game;
using UnityEngine.UI;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class StaminaUI : MonoBehaviour
    {
        public UIElement LowStamnina;
        public float MarginTop = 0.2f;
        public List<Slider> StaminaBars;
        private Sequence _lowStaminaSequence;

        public void RefreshStamina()
        {
            var game = GameService.Instance.CurrentGame;
            // Each bar holds an equal share: MaxStamina 100 over 4 bars gives 25 per bar.
            var barFactor = (float)game.MaxStamina / StaminaBars.Count;
            float fill = game.CurrentStamina;
            foreach (var bar in StaminaBars)
            {
                // With 60 stamina the bars read 1, 1, 0.32 (10 / 25 × 0.8 with MarginTop 0.2) and
                // 0. Exactly 50 fills two bars and leaves the rest at 0, because >= counts a full
                // share as full.
                if (fill >= barFactor)
                {
                    bar.value = 1;
                    fill -= barFactor;
                }
                else
                {
                    bar.value = fill / barFactor * (1.0f - MarginTop);
                    fill = 0;
                }
            }
        }

        public void LowStaminaStart()
        {
            LowStamnina.Show(false);
        }

        public void LowStaminaEnd()
        {
            LowStamnina.Hide(false);
        }
    }
}
