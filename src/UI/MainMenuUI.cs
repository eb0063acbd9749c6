/*
 * Quits the application when Escape, or the Android back button, is pressed on the main menu.
 */
using DoozyUI;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Game;
using UnityEngine.UI;
using PelviDor.Dribbling.Scripts.User;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class MainMenuUI : MonoBehaviour
    {

        private void Quit()
        {
            Debug.Log("[MainMenuUI] Quit!!!");
            // Application.Quit is ignored inside the editor, where only the log line shows the
            // call.
            Application.Quit();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Quit();
            }
            
        }
    }
}
