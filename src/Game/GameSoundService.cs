/*
 * Plays menu and theme music through one AudioSource, switching clips with a reusable DOTween
 * sequence that fades out, swaps the clip and fades back in. Awake builds the sequence once,
 * paused and not auto-killed, so it can be restarted for each change. During a run, a coroutine
 * checks the current theme every two seconds and requests its clip. Volumes come from user
 * settings pushed into mixer parameters.
 */
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;
using PelviDor.Dribbling.Scripts.Theme;
using PelviDor.Dribbling.Scripts.User;

namespace PelviDor.Dribbling.Scripts.Game {
  public class GameSoundService : MonoBehaviour {
    private const float MusicMaxVolumeForFade = 0.5f;
    private Sequence _changeMusicSequence;
    private AudioClip _newClip;

    public AudioMixer MasterMixer;
    public AudioSource MusicPlayer;
    public LevelService LevelService;
    public UserSettings UserSettings;
    public AudioClip MenuMusicClip;
    
    private void Awake() {
      PrepareChangeMusicSequence();
    }

    private void Start() {
      UpdateVolume();
    }

    public void UpdateVolume() {
      MasterMixer.SetFloat("MasterVolume", UserSettings.MasterVolume);
      MasterMixer.SetFloat("MusicVolume", UserSettings.MusicVolume);
    }

    public void StartGame([NotNull] AudioClip newClip) {
      PlayMusic(newClip);
      StartCoroutine(CheckThemeMusicChanged());
    }

    public void EndGame() {
      Debug.Log("[GameSoundService] End Game");
      StopAllCoroutines();
      // Completing jumps any running fade to its end, so the menu clip request below is not
      // dropped by the is-playing check.
      _changeMusicSequence.Complete();
      PlayMusic(MenuMusicClip);
    }

    private void PlayMusic(AudioClip newClip) {
      // Requests are dropped while a fade is running; the polling coroutine retries two seconds
      // later.
      if (MusicPlayer.clip == newClip || _changeMusicSequence.IsPlaying()) {
        return;
      }

      _newClip = newClip;
      _changeMusicSequence.Restart();
    }

    private void PrepareChangeMusicSequence() {
      _changeMusicSequence = DOTween.Sequence();
      _changeMusicSequence.Pause();
      _changeMusicSequence.SetAutoKill(false);

      var fadeOut = MusicPlayer.DOFade(0.05f, 2f);
      // Loading the clip's audio data when the fade starts gives it the fade-out time to finish
      // loading before it plays.
      fadeOut.OnStart(() => {
        if (_newClip != null) {
          _newClip.LoadAudioData();
        }
      });
      fadeOut.OnComplete(() => {
        MusicPlayer.clip = _newClip;
        Debug.Log("[GameSoundService] Play: " + _newClip.name);
        MusicPlayer.Play();
      });
      _changeMusicSequence.Append(fadeOut);
      _changeMusicSequence.Append(MusicPlayer.DOFade(MusicMaxVolumeForFade, 2f));
    }

    private IEnumerator CheckThemeMusicChanged() {
      var wait = new WaitForSeconds(2f);
      while (true) {
        yield return wait;
        var game = GameService.Instance.CurrentGame;
        PlayMusic(game.CurrentTheme.MusicClip);
      }
    }
  }
}
