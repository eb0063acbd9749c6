/*
 * Singleton that wires the scene services together and drives a run's lifecycle.
 * SetupNewGameAndShow first resets everything through CleanGameAndHide and creates a fresh Game
 * from InitialGame. It then calls NewGame on each service before generating content and calling
 * StartGame, so every service binds the new Game before its coroutines run. EndGame stops the
 * services, PlayerDied shows the game-over screen, and pausing or continuing sets Time.timeScale.
 * Other code reaches the current Game through Instance.CurrentGame.
 */
using DoozyUI;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using PelviDor.Dribbling.Scripts.Game.Block;
using PelviDor.Dribbling.Scripts.Player;
using PelviDor.Dribbling.Scripts.Tilemap;
using PelviDor.Dribbling.Scripts.UI;
using PelviDor.Dribbling.Scripts.User;
using Player = PelviDor.Dribbling.Scripts.Player.Player;
using Random = UnityEngine.Random;

namespace PelviDor.Dribbling.Scripts.Game {
  public class GameService : MonoBehaviour {
    public Game InitialGame = new Game();

    [SceneObjectsOnly]
    public BackgroundScroller BackgroundScroller;

    [SceneObjectsOnly]
    public BlockService BlockService;

    [SceneObjectsOnly]
    public Cinemachine.CinemachineVirtualCamera Camera;

    [SceneObjectsOnly]
    public GameSoundService GameSoundService;

    [SceneObjectsOnly]
    public UIElement HudScreen;

    [SceneObjectsOnly]
    public HudController HudController;

    [SceneObjectsOnly]
    public LaneScroller LaneScroller;

    [SceneObjectsOnly]
    public LevelService LevelService;

    [SceneObjectsOnly]
    public Player.Player Player;

    [SceneObjectsOnly]
    public Transform RefPlayerPos;

    [SceneObjectsOnly]
    public StaminaService StaminaService;

    [SceneObjectsOnly]
    public PointsService PointsService;

    [SceneObjectsOnly]
    public DistanceService DistanceService;

    [SceneObjectsOnly]
    public UIElement GameOverScreen;

    [SceneObjectsOnly]
    public UIElement TutorialScreen;

    [SceneObjectsOnly]
    public UserSettings UserSettings;

    [SceneObjectsOnly]
    public GameObject StartHint;

    public Game CurrentGame { get; private set; }
    public static GameService Instance { get; private set; }

    /// <summary>
    /// A second instance destroys its own object and keeps the first, and the surviving instance
    /// persists across scene loads.
    /// </summary>
    private void Awake() {
      if (Instance != null && Instance != this) {
        Destroy(gameObject);
        return;
      }

      Instance = this;
      DontDestroyOnLoad(gameObject);
    }

    private void Start() {
      CleanGameAndHide();
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// The theme is looked up at InitialGame's own CurrentDistance without the debug delta, while
    /// points, bonus and revive count start from the new object's defaults.
    /// </summary>
    private void CreateNewGameData() {
      CurrentGame = new Game {
        Level = InitialGame.Level,
        DistanceDebugDelta = InitialGame.DistanceDebugDelta,
        CurrentTheme = LevelService.GetThemeAtCurrentDistance(InitialGame),
        TutorialEnabled = UserSettings.TutorialEnabled,
        Speed = InitialGame.Speed,
        LevelService = LevelService,
        CurrentStamina = InitialGame.CurrentStamina,
        MaxStamina = InitialGame.MaxStamina,
        StaminaDecay = InitialGame.StaminaDecay,
      };
    }

    /// <summary>
    /// This acts only while the player is idle, so taps after the run has started are ignored.
    /// </summary>
    public void StartRunning() {
      if (Player.State != State.Idle) {
        return;
      }

      Debug.Log("[GameService] Start running");
      StartHint.SetActive(false);
      Player.StartRunning();
    }

    [UsedImplicitly]
    public void CleanGameAndHide() {
      Debug.Log("[GameService] Hiding game");
      DistanceService.enabled = false;
      HudScreen.Hide(true);
      HudController.enabled = false;
      BlockService.CleanAllBlocks();
      LaneScroller.CleanTilemap();
      BackgroundScroller.CleanTilemap();

      Camera.Follow = RefPlayerPos;

      // Restores a time scale of 1, so a paused game is unpaused when it returns to the menu.
      ContinueGame();
      Player.ShowOnMenu();
    }

    [UsedImplicitly]
    public void SetupNewGameAndShow(UIElement loadingScreen) {
      Debug.Log("[GameService] Setting up new game");
      // Resetting first clears blocks and tilemaps from any earlier run before new ones are
      // generated.
      CleanGameAndHide();

      Camera.Follow = RefPlayerPos;

      // This must come before the NewGame calls below, since they read Instance.CurrentGame.
      CreateNewGameData();

      Player.NewGame();
      DistanceService.enabled = true;
      DistanceService.NewGame();
      StaminaService.NewGame();
      PointsService.NewGame();
      BlockService.GenerateInitialBlocks();
      LaneScroller.GenerateInitialTilemap();
      BackgroundScroller.GenerateInitialTilemap();

      HudController.enabled = true;
      HudScreen.Show(true);

      // The camera follows the reference position while content is rebuilt, then switches to the
      // player.
      Camera.Follow = Player.transform;

      GameSoundService.StartGame(CurrentGame.CurrentTheme.MusicClip);

      LaneScroller.StartGame();
      BackgroundScroller.StartGame();
      BlockService.StartGame();
      PointsService.StartGame();
      DistanceService.StartGame();

      StartHint.SetActive(true);
      loadingScreen.Hide(false);

      Debug.LogFormat("[GameService] Show tutorial: {0}", UserSettings.TutorialEnabled);
      // The tutorial is shown at most once, because both the saved setting and this run's flag are
      // cleared. Tutorial rules evaluated later in this run therefore see it as off.
      if (UserSettings.TutorialEnabled) {
        TutorialScreen.Show(true);
        UserSettings.TutorialEnabled = false;
        CurrentGame.TutorialEnabled = false;
      }
    }

    [UsedImplicitly]
    public void EndGame() {
      Debug.Log("[GameService] End game");
      PointsService.EndGame();
      Player.EndGame();
      GameSoundService.EndGame();
      // Only the block coroutines are stopped here; spawned blocks stay in place until
      // CleanGameAndHide.
      BlockService.StopAllCoroutines();
      LaneScroller.EndGame();
      BackgroundScroller.EndGame();
      // Disabling stops the LateUpdate distance updates before the final HUD refresh.
      DistanceService.enabled = false;
      DistanceService.EndGame();
      StopAllCoroutines();
    }

    public Vector3 GetPlayerPosition() {
      return Player.transform.position;
    }

    public Theme.Theme GetCurrentTheme() {
      return LevelService.GetThemeAtCurrentDistance(CurrentGame);
    }

    public bool IsStarted() {
      return Player.IsRunning();
    }

    /// <summary>
    /// A time scale of zero halts scaled time, including physics and WaitForSeconds-based
    /// coroutines.
    /// </summary>
    private void PauseGame() {
      Time.timeScale = 0f;
    }

    [UsedImplicitly]
    public void PauseGameAndIdlePlayer() {
      Player.State = State.Idle;
      PauseGame();
    }

    private void ContinueGame() {
      Time.timeScale = 1f;
    }

    [UsedImplicitly]
    public void ContinueGameAndRunningPlayer() {
      Player.State = State.Running;
      ContinueGame();
    }

    public void PlayerDied() {
      // GameOverUI is initialized with the current game before the screen is shown.
      GameOverScreen.GetComponent<GameOverUI>().Init(CurrentGame);
      GameOverScreen.Show(false);
    }

    [UsedImplicitly]
    public void RevivePlayer() {
      // Stamina is refilled to the maximum and one free revive is consumed.
      Player.Revive();
      ContinueGame();
      Player.CollectStamina(CurrentGame.MaxStamina);
      CurrentGame.FreeReviveCount--;
    }
  }
}
