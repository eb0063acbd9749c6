/*
 * Plays the player's sounds through three AudioSource components on the same object, taken by
 * index: the first for the running loop and collisions, the second for tricks, the third for
 * pickups and the end-game clip. Sounds that share a source cut each other off.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Player
{
    public class PlayerAudioController : MonoBehaviour
    {
        private AudioSource[] _audioSources;
        private AudioSource _runAudioSource;
        private AudioSource _trickAudioSource;
        private AudioSource _collectAudioSource;
        
        public AudioClip CollisionClip;
        public AudioClip RunningClip;
        public AudioClip EndGameClip;
        public AudioClip TrickClip;

        private void Awake()
        {
            _audioSources = GetComponents<AudioSource>();

            // Fewer than three AudioSource components makes these lookups throw, and the component
            // order decides each role.
            _runAudioSource = _audioSources[0];
            _trickAudioSource = _audioSources[1];
            _collectAudioSource = _audioSources[2];
        }

        public void Run()
        {
            // Restarts only when another clip took the source or playback stopped, so repeated Run
            // calls don't restart the loop.
            if (_runAudioSource.clip != RunningClip || !_runAudioSource.isPlaying)
            {
                _runAudioSource.clip = RunningClip;
                _runAudioSource.loop = true;
                _runAudioSource.Play();
            }
        }

        public void Idle()
        {
            // Stops only the running loop; a collision clip on the same source is left to finish.
            if (_runAudioSource.clip == RunningClip)
            {
                _runAudioSource.Stop();
            }
        }

        public void Trick()
        {
            _trickAudioSource.clip = TrickClip;
            _trickAudioSource.loop = false;
            _trickAudioSource.Play();
        }

        public void Collide()
        {
            // Replaces the running loop on the shared source, so the next Run call sees a
            // different clip and restarts the loop.
            _runAudioSource.clip = CollisionClip;
            _runAudioSource.loop = false;
            _runAudioSource.Play();
        }

        public void PlaySound(AudioClip sound)
        {
            _collectAudioSource.clip = sound;
            _collectAudioSource.loop = false;
            _collectAudioSource.Play();
        }

        /// <summary>
        /// Marked as used implicitly, so it may be invoked with no caller in code.
        /// </summary>
        [UsedImplicitly]
        public void PlayEndGame()
        {
            _collectAudioSource.clip = EndGameClip;
            _collectAudioSource.loop = false;
            _collectAudioSource.Play();
        }
    }
}
