/*
 * Backs the settings screen: slider values loaded from UserSettings, a rating prompt, and social
 * links that first try the network's app and fall back to its website. The fallback rests on
 * OnApplicationPause: if the app went to the background within a second of opening the app link,
 * the link counts as handled.
 */
using System.Collections;
using DoozyUI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using PelviDor.Dribbling.Scripts.User;

namespace PelviDor.Dribbling.Scripts.UI
{
    public class SettingsUI : MonoBehaviour
    {
        public UserSettings UserSettings;
        public Slider MusicVolumeSlider;
        public Slider MasterVolumeSlider;
        private bool _appLeft;

        [UsedImplicitly]
        public void InitSettingsScreen()
        {
            // Values are read from UserSettings each time the screen is initialised, so the
            // sliders show the stored settings, not their last positions.
            MusicVolumeSlider.value = UserSettings.GetMusicVolumeForSlider();
            MasterVolumeSlider.value = UserSettings.GetMasterVolumeForSlider();
        }

        /// <summary>
        /// Records that the app went to the background; a return keeps the record, which the link
        /// coroutines below read and clear.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            _appLeft |= pauseStatus;
        }


        [UsedImplicitly]
        public void OpenFacebook()
        {
            StartCoroutine(OpenFacebookInternal());
        }

        [UsedImplicitly]
        public void OpenTwitter()
        {
            StartCoroutine(OpenTwitterInternal());
        }

        /// <summary>
        /// Opened directly, with no app attempt and no fallback.
        /// </summary>
        [UsedImplicitly]
        public void OpenYoutube()
        {
            Application.OpenURL("https://www.youtube.com/channel/YOUR_CHANNEL_ID");
        }
        
        [UsedImplicitly]
        public void OpenHomepage()
        {
            // Same direct open as OpenYoutube.
            Application.OpenURL("https://www.studio.example");
        }

        [UsedImplicitly]
        public void AskForReviewNow()
        {
            NPBinding.Utility.RateMyApp.AskForReviewNow();
        }

        private IEnumerator OpenFacebookInternal()
        {
            Application.OpenURL("fb://profile/SampleStudio");
            // WaitForSeconds counts scaled time, so this wait doesn't end while Time.timeScale is
            // 0.
            yield return new WaitForSeconds(1);
            // Leaving the app means the app link opened, so the flag is cleared for the next tap;
            // otherwise the web page opens instead.
            if (_appLeft)
            {
                _appLeft = false;
            }
            else
            {
                Application.OpenURL("http://www.facebook.com/SampleStudio");
            }
        }

        private IEnumerator OpenTwitterInternal()
        {
            Application.OpenURL("twitter:///user?screen_name=SampleStudio");
            // Same app-then-web fallback as OpenFacebookInternal.
            yield return new WaitForSeconds(1);
            if (_appLeft)
            {
                _appLeft = false;
            }
            else
            {
                Application.OpenURL("http://www.twitter.com/SampleStudio");
            }
        }
    }
}
