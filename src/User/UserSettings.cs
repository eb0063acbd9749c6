/*
 * Holds the master volume, the music volume and a tutorial flag, and writes every change to
 * PlayerPrefs under a prefixed key. Start reloads the saved values. The volume setters and the
 * slider getters use the stored linear value. The volume property getters convert it to decibels
 * instead.
 */
using UnityEngine;
using QuickEngine.Extensions;


namespace PelviDor.Dribbling.Scripts.User
{
    public class UserSettings : MonoBehaviour
    {
        private float _masterVolume = 1f;
        private float _musicVolume = 1f;
        private bool _tutorialEnabled = true;

        public float MusicVolume
        {
            // Converts the linear value with 20·log10. For example, 1 gives 0 dB, 0.5 gives about
            // -6.02 dB, and 0 gives negative infinity.
            get => Mathf.Log10(_musicVolume) * 20.0f;
            set
            {
                _musicVolume = value;
                PlayerPrefs.SetFloat(PropertyName("Volume.Music"), _musicVolume);
            }
        }
        public float MasterVolume
        {
            get => Mathf.Log10(_masterVolume) * 20.0f;
            set
            {
                _masterVolume = value;
                PlayerPrefs.SetFloat(PropertyName("Volume.Master"), _masterVolume);
            }
        }

        public bool TutorialEnabled
        {
            get => _tutorialEnabled;
            set
            {
                _tutorialEnabled = value;
                PlayerPrefs.SetInt(PropertyName("Tutorial.Enabled"), _tutorialEnabled.ToInt());
            }
        }

        public float GetMasterVolumeForSlider()
        {
            return _masterVolume;
        }
        
        public float GetMusicVolumeForSlider()
        {
            return _musicVolume;
        }
        
        
        private void Start()
        {
            _masterVolume = PlayerPrefs.GetFloat(PropertyName("Volume.Master"), 1f);
            _musicVolume = PlayerPrefs.GetFloat(PropertyName("Volume.Music"), 1f);
            // The flag defaults to enabled, and any stored integer other than 1 reads as disabled.
            _tutorialEnabled = PlayerPrefs.GetInt(PropertyName("Tutorial.Enabled"), 1) == 1;
        }

        /// <summary>
        /// Builds the PlayerPrefs key by adding the shared prefix, so the setters and Start read
        /// and write the same keys.
        /// </summary>
        private static string PropertyName(string property)
        {
            return $"com.pelvidor.ZapDribble.{property}";
        }

 
    }
}
