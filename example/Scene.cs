// The host's part, what Unity and the scene file do: builds the game's scene in code (objects, their
// inspector fields, the assets), wires the screens' buttons as the scene would, drives the engine
// stand-in's frame loop and turns typed commands into touches, the back key and button presses.
// It holds no game logic: the game's own classes do all the work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DoozyUI;
using PelviDor.Dribbling.Lane;
using PelviDor.Dribbling.Scripts.Entity;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.Game.Block;
using PelviDor.Dribbling.Scripts.Game.Block.Package;
using PelviDor.Dribbling.Scripts.Game.Block.Spawn;
using PelviDor.Dribbling.Scripts.Player;
using PelviDor.Dribbling.Scripts.Player.Trick;
using PelviDor.Dribbling.Scripts.Theme;
using PelviDor.Dribbling.Scripts.Tilemap;
using PelviDor.Dribbling.Scripts.UI;
using PelviDor.Dribbling.Scripts.User;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Player = PelviDor.Dribbling.Scripts.Player.Player;

namespace Example
{
    /// <summary>
    /// Builds every object once in the constructor; after that the program calls Run and Describe
    /// in turn. The public readonly fields are set only in the constructor and hold the objects
    /// that Describe reads.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// One frame is 1/30 s, about 0.033 s. Every Engine.Tick call in this class advances by
        /// this amount.
        /// </summary>
        public const float Frame = 1f / 30;

        /// <summary>
        /// Printed once at start-up and again by Run for any word it cannot handle. The button
        /// words in the list (play, pause, home and so on) are keys of _buttons, not cases of the
        /// switch.
        /// </summary>
        public const string Help = "commands: play, tap, swipe up|down|left|right, escape, wait N, pause, continue, home, revive, "
            + "settings, back, music V, master V, facebook, twitter, youtube, homepage, rate, leave, return, tutorial, quit";

        /// <summary>
        /// Unit directions in screen pixels, with y pointing up. Run scales each one by the
        /// screen's dpi. Keys are matched exactly, so "Up" is not a swipe.
        /// </summary>
        private static readonly Dictionary<string, Vector3> Swipes = new Dictionary<string, Vector3>
        {
            ["up"] = new Vector3(0, 1), ["down"] = new Vector3(0, -1), ["left"] = new Vector3(-1, 0), ["right"] = new Vector3(1, 0)
        };

        /// <summary>
        /// Every object made by Root, in creation order. Each one stays inactive until the last
        /// step of the constructor.
        /// </summary>
        private readonly List<GameObject> _roots = new List<GameObject>();
        /// <summary>
        /// Maps a command word to every button created with it. "home" exists on both the pause and
        /// the game-over screen, so typing it clicks both.
        /// </summary>
        private readonly Dictionary<string, List<UIButton>> _buttons = new Dictionary<string, List<UIButton>>();
        /// <summary>
        /// Maps a screen name to its UIElement. Used by VisibleScreens and by Describe's lookup of
        /// the tutorial hand.
        /// </summary>
        private readonly Dictionary<string, UIElement> _screens = new Dictionary<string, UIElement>();

        /// <summary>
        /// Describe reads its "MasterVolume" and "MusicVolume" floats, which it prints as dB.
        /// </summary>
        public readonly AudioMixer Mixer = new AudioMixer { name = "Master mixer" };
        public readonly GameService GameService;
        public readonly Player Player;
        public readonly HudController Hud;
        public readonly AudioSource Music;
        public readonly GameObject StartHint;
        public readonly Transform Blocks, Effects;
        public readonly Tilemap Lanes, Background;
        public readonly Slider MusicSlider, MasterSlider;
        public readonly GameOverUI GameOver;

        /// <summary>Loads a new scene, with the saved settings in prefsFile, and runs its first frame.</summary>
        public Scene(string prefsFile = "playerprefs.txt")
        {
            Engine.Reset();
            // Set before any component is added, so every PlayerPrefs access made by this scene's
            // objects uses prefsFile.
            PlayerPrefs.FilePath = prefsFile;

            // Each theme names its tiles and music after itself. For example, "Night" gets tiles
            // "Night-dark", "Night-light" and so on, plus the clip "night-music", and these names
            // show up in Describe's tiles and music lines.
            var grass = MakeTheme("Grass");
            var night = MakeTheme("Night");
            var snow = MakeTheme("Snow");
            var menuMusic = new AudioClip("menu-music");

            // Assets: entity prefabs, spawn points, blocks and block packages.
            var opponent = Prefab("Opponent", null);
            // Only the opponent gets this tag. Because its type is null, Prefab also gives it a
            // solid collider and no Collectable.
            opponent.gameObject.tag = "Opponent";
            // The last argument becomes the CollectableEntry value: 20 stamina, 1 star or 50
            // points.
            var stamina = Prefab("Stamina", CollectableType.Stamina, 20);
            var star = Prefab("Star", CollectableType.Star, 1);
            var points = Prefab("Points", CollectableType.Points, 50);
            // The tuples are (entity, weight). anyItem weights points 2 against 1 each for stamina
            // and star. opponentOrPoints weights an opponent 3 against points 1.
            var anyItem = Spawn((stamina, 1), (star, 1), (points, 2));
            var opponentOrPoints = Spawn((opponent, 3), (points, 1));
            // Block tuples are (lane 0..4, x from the block's start, spawn point). The tutorial
            // block is 20 wide and holds one of each entity kind, with the opponent last at x 16.
            var tutorialBlock = Block("Tutorial block", 20, (2, 6, Spawn((points, 1))), (1, 10, Spawn((stamina, 1))),
                (3, 10, Spawn((star, 1))), (2, 16, Spawn((opponent, 1))));
            var opponentsBlock = Block("Opponents block", 15, (1, 5, Spawn((opponent, 1))), (3, 5, opponentOrPoints),
                (2, 10, anyItem), (0, 12, Spawn((opponent, 1))));
            var itemsBlock = Block("Items block", 10, (0, 3, anyItem), (2, 5, anyItem), (4, 7, anyItem));
            var nightBlock = Block("Night block", 12, (2, 4, Spawn((opponent, 1))), (1, 8, anyItem), (4, 8, Spawn((opponent, 1))));
            // Puts an opponent in each of the five lanes at x 2. Its package's only rule is the
            // AlwaysDisabled one.
            var neverBlock = Block("Never block", 5, Enumerable.Range(0, 5).Select(lane => (lane, 2f, Spawn((opponent, 1)))).ToArray());
            // The two tutorial rules differ only in NeedTutorialEnabled. The tutorial package
            // takes one and the field and night packages take the other, so the tutorial setting
            // decides which packages PickBlock can choose from.
            var tutorialOn = Rule<TutorialRule>("Tutorial on", r => r.NeedTutorialEnabled = true);
            var tutorialOff = Rule<TutorialRule>("Tutorial off", r => r.NeedTutorialEnabled = false);
            // PickBlock picks evenly among the packages whose rules all pass, then picks a block
            // by weight. In the field package, itemsBlock has weight 3 and opponentsBlock weight
            // 1. The night package additionally needs the night theme.
            var packages = new List<BlockPackageDef>
            {
                Package("Tutorial package", new[] { tutorialOn }, (tutorialBlock, 1)),
                Package("Field package", new ActivationRule[] { tutorialOff, Rule<PlayerDistanceRule>("Whole field", r => r.MaximumDistanceNeeded = 1e6f) },
                    (opponentsBlock, 1), (itemsBlock, 3)),
                Package("Night package", new ActivationRule[] { tutorialOff, Rule<ThemeRule>("Night only", r => r.ThemeNeeded = night) }, (nightBlock, 1)),
                Package("Closed package", new ActivationRule[] { Rule<AlwaysDisabled>("Closed", r => { }) }, (neverBlock, 1))
            };

            // Scene objects, in the order their Start runs.
            var userSettings = Root("User settings").AddComponent<UserSettings>();
            var levelService = Root("Level").AddComponent<LevelService>();
            // The ranges cover distances 0–50 (grass) and 50–120 (night). Snow is given only as
            // EndGameTheme.
            levelService.EndGameTheme = snow;
            levelService.ThemeForLevelRanges = new List<ThemeForDistance>
            {
                new ThemeForDistance { FromDistance = 0, ToDistance = 50, Theme = grass },
                new ThemeForDistance { FromDistance = 50, ToDistance = 120, Theme = night }
            };
            var soundObject = Root("Music");
            // This AudioSource is both the GameSoundService music player and the Music field that
            // Describe reports. Before any game starts it loops the menu clip at volume 0.5.
            Music = soundObject.AddComponent<AudioSource>();
            var sound = soundObject.AddComponent<GameSoundService>();
            (sound.MasterMixer, sound.MusicPlayer, sound.LevelService, sound.UserSettings, sound.MenuMusicClip) =
                (Mixer, Music, levelService, userSettings, menuMusic);
            (Music.clip, Music.loop, Music.volume) = (menuMusic, true, 0.5f);
            Music.Play();

            var lanes = Root("Lanes").AddComponent<LaneService>();
            // Five lane points at local y -2..2, so lane n sits at y n-2. Describe adds 2 to an
            // entity's y to print its lane.
            lanes.Position = Enumerable.Range(0, 5).Select(lane => Child(lanes.transform, "Lane " + lane, 0, lane - 2)).ToArray();
            var grid = Root("Grid").AddComponent<Grid>();
            // Both tilemaps sit under one Grid, each with its own scroller. Describe's Columns
            // reads them through the Lanes and Background fields.
            Lanes = Tiles<LaneScroller>(grid, "Lane tiles");
            Background = Tiles<BackgroundScroller>(grid, "Background tiles");
            var blockService = Root("Blocks").AddComponent<BlockService>();
            (blockService.BlockPackages, blockService.LaneService, Blocks) = (packages, lanes, blockService.transform);
            var entities = Root("Entities").AddComponent<EntityService>();
            (entities.CollisionPrefab, Effects) = (new GameObject("Collision effect"), entities.transform);
            // The prefab stays inactive here.
            entities.CollisionPrefab.SetActive(false);
            var camera = Root("Camera").AddComponent<Cinemachine.CinemachineVirtualCamera>();
            // Serves as the game's RefPlayerPos and as the parent of the player's menu position at
            // (-6, -1).
            var menuTarget = Root("Menu camera target").transform;

            // The out parameter receives the HudController added to the hud screen's object.
            var hudScreen = Screen("hud", out Hud);
            (Hud.DistanceLabel, Hud.PointsLabel) = (Label(hudScreen, "Distance"), Label(hudScreen, "Points"));
            StartHint = Child(hudScreen.transform, "Start hint", 0, 0).gameObject;
            Hud.StaminaUI = Child(hudScreen.transform, "Stamina", 0, 0).gameObject.AddComponent<StaminaUI>();
            // Four sliders named Bar 1 to Bar 4. Describe prints each value to two decimals.
            Hud.StaminaUI.StaminaBars = Enumerable.Range(1, 4).Select(i => Child(Hud.StaminaUI.transform, "Bar " + i, 0, 0).gameObject.AddComponent<Slider>()).ToList();
            Hud.StaminaUI.LowStamnina = Child(Hud.StaminaUI.transform, "Low stamina", 0, 0).gameObject.AddComponent<UIElement>();
            // Starts hidden. Describe reports "shown" only when this object's activeSelf is true.
            Hud.StaminaUI.LowStamnina.gameObject.SetActive(false);

            var tricks = Root("Tricks").AddComponent<TrickService>();
            // Swipe up or down moves one lane either way over 2 units. Left and right are the
            // Roulette and Rainbow tricks: each covers 3 units, with StaminaCost -5 and -15 and
            // PointsAward 25 and 40 respectively.
            tricks.TrickDefs = new List<TrickDef>
            {
                new TrickDef { GestureType = GestureType.SwipeUp, LaneDelta = 1, AnimationName = "Lane up", DistanceX = 2 },
                new TrickDef { GestureType = GestureType.SwipeDown, LaneDelta = -1, AnimationName = "Lane down", DistanceX = 2 },
                new TrickDef { GestureType = GestureType.SwipeLeft, AnimationName = "Roulette", DistanceX = 3, StaminaCost = -5, PointsAward = 25 },
                new TrickDef { GestureType = GestureType.SwipeRight, AnimationName = "Rainbow", DistanceX = 3, StaminaCost = -15, PointsAward = 40 }
            };
            var staminaService = Root("Stamina").AddComponent<StaminaService>();
            var pointsService = Root("Points").AddComponent<PointsService>();
            var distanceService = Root("Distance").AddComponent<DistanceService>();
            // All three services write to the same HUD.
            staminaService.HudController = pointsService.HudController = distanceService.HudController = Hud;

            var playerObject = Root("Player");
            // Describe reads sortingLayerName from this Renderer.
            playerObject.AddComponent<Renderer>();
            var skeleton = playerObject.AddComponent<SkeletonAnimation>();
            // Setup pose: ball and outline shown, smiling face.
            foreach (var (slot, attachment) in new[] { ("ball", "ball"), ("ball_outline", "ball_outline"), ("player_face", "face_smile") })
                skeleton.skeleton.SetupPose[slot] = attachment;
            // Three AudioSources are placed on the object before PlayerAudioController is added.
            for (var i = 0; i < 3; i++) playerObject.AddComponent<AudioSource>();
            var audio = playerObject.AddComponent<PlayerAudioController>();
            (audio.RunningClip, audio.TrickClip, audio.CollisionClip, audio.EndGameClip) =
                (new AudioClip("running"), new AudioClip("trick"), new AudioClip("collision"), new AudioClip("end-game"));
            playerObject.AddComponent<PlayerMoveController>().LaneService = lanes;
            playerObject.AddComponent<PlayerGestureService>();
            Player = playerObject.AddComponent<Player>();
            (Player.HudController, Player.SkeletonAnimation, Player.StaminaService, Player.TrickService, Player.PointsService) =
                (Hud, skeleton, staminaService, tricks, pointsService);
            (Player.MenuLayer, Player.GameLayer, Player.MenuScale, Player.GameScale) = ("Menu", "Game", new Vector3(1.5f, 1.5f, 1), new Vector3(1, 1, 1));
            (Player.StartPosition, Player.MenuPostion) = (Child(lanes.transform, "Start", 0, 0), Child(menuTarget, "Menu position", -6, -1));
            (Player.Ball, Player.BallOutline, Player.Face) = ("ball", "ball_outline", "player_face");
            (Player.FaceSad, Player.FaceTired, Player.FaceSmile) = ("face_sad", "face_tired", "face_smile");
            // Collector is a 1x1 trigger at the player. Activator is a 2x5 trigger 4 units ahead.
            // Ball is a solid 0.5x0.5 collider 0.5 ahead. Collectables carry trigger colliders and
            // opponents solid ones.
            Collider(Child(Player.transform, "Collector", 0, 0), true, 1, 1).gameObject.AddComponent<Collector>();
            Collider(Child(Player.transform, "Activator", 4, 0), true, 2, 5).gameObject.AddComponent<PelviDor.Dribbling.Scripts.Player.Activator>();
            Collider(Child(Player.transform, "Ball", 0.5f, 0), false, 0.5f, 0.5f).gameObject.AddComponent<Ball>();
            (distanceService.Player, distanceService.PlayerStartPos, distanceService.LevelService) = (Player, Player.StartPosition, levelService);

            // Screens whose script isn't needed discard it. For UIElement, Screen returns the
            // screen's own component.
            var menu = Screen("menu", out MainMenuUI _);
            var loading = Screen("loading", out UIElement _);
            var pause = Screen("pause", out UIElement _);
            var gameOverScreen = Screen("game over", out GameOver);
            GameOver.FinalScore = Label(gameOverScreen, "Final score");
            var tutorial = Screen("tutorial", out TutorialUI tutorialUI);
            // Given a RectTransform. Describe prints its local position while the tutorial screen
            // is visible.
            tutorialUI.Hand = new GameObject("Hand", typeof(RectTransform));
            tutorialUI.Hand.transform.SetParent(tutorial.transform, false);
            var settings = Screen("settings", out SettingsUI settingsUI);
            settingsUI.UserSettings = userSettings;
            settingsUI.MusicVolumeSlider = MusicSlider = Child(settings.transform, "Music volume", 0, 0).gameObject.AddComponent<Slider>();
            settingsUI.MasterVolumeSlider = MasterSlider = Child(settings.transform, "Master volume", 0, 0).gameObject.AddComponent<Slider>();
            // Each slider change first stores the volume in UserSettings, then calls UpdateVolume.
            // Run changes a slider only while it is active in the hierarchy.
            MusicSlider.onValueChanged += v => { userSettings.MusicVolume = v; sound.UpdateVolume(); };
            MasterSlider.onValueChanged += v => { userSettings.MasterVolume = v; sound.UpdateVolume(); };

            GameService = Root("Game").AddComponent<GameService>();
            var g = GameService;
            (g.InitialGame.CurrentStamina, g.InitialGame.MaxStamina, g.InitialGame.StaminaDecay) = (100, 100, 1f);
            (g.BackgroundScroller, g.BlockService, g.Camera, g.GameSoundService, g.HudScreen, g.HudController) =
                (Background.GetComponent<BackgroundScroller>(), blockService, camera, sound, hudScreen, Hud);
            (g.LaneScroller, g.LevelService, g.Player, g.RefPlayerPos, g.StaminaService, g.PointsService) =
                (Lanes.GetComponent<LaneScroller>(), levelService, Player, menuTarget, staminaService, pointsService);
            (g.DistanceService, g.GameOverScreen, g.TutorialScreen, g.UserSettings, g.StartHint) =
                (distanceService, gameOverScreen, tutorial, userSettings, StartHint);

            // The buttons, wired as the scene wires them.
            Action home = () =>
            {
                pause.Hide(false);
                gameOverScreen.Hide(false);
                g.EndGame();
                g.CleanGameAndHide();
                menu.Show(false);
            };
            // A button's actions run in the order given. Play shows loading and hides the menu,
            // then sets up the new game, passing it the loading screen.
            Button(menu, "play", loading.Show, menu.Hide, _ => g.SetupNewGameAndShow(loading));
            Button(menu, "settings", menu.Hide, settings.Show, _ => settingsUI.InitSettingsScreen());
            // Kept as Hud.PauseButton. Pausing idles the player before the pause screen is shown.
            Hud.PauseButton = Button(hudScreen, "pause", _ => g.PauseGameAndIdlePlayer(), pause.Show);
            Button(pause, "continue", pause.Hide, _ => g.ContinueGameAndRunningPlayer());
            Button(pause, "home", _ => home());
            // Stored in GameOver.FreeReviveButton. Describe prints its Interactable flag.
            GameOver.FreeReviveButton = Button(gameOverScreen, "revive", gameOverScreen.Hide, _ => g.RevivePlayer());
            // CheckForReview runs before home.
            Button(gameOverScreen, "home", _ => GameOver.CheckForReview(), _ => home());
            Button(tutorial, "tutorial", _ => tutorialUI.StopHandMovement(), tutorial.Hide);
            Button(settings, "back", settings.Hide, menu.Show);
            Button(settings, "facebook", _ => settingsUI.OpenFacebook());
            Button(settings, "twitter", _ => settingsUI.OpenTwitter());
            Button(settings, "youtube", _ => settingsUI.OpenYoutube());
            Button(settings, "homepage", _ => settingsUI.OpenHomepage());
            Button(settings, "rate", _ => settingsUI.AskForReviewNow());

            // Activates every root that isn't a screen, plus the menu, so the other screens begin
            // hidden. The single Tick then runs the first frame.
            foreach (var root in _roots.Where(r => r.GetComponent<UIElement>() == null || r == menu.gameObject)) root.SetActive(true);
            Engine.Tick(Frame);
        }

        /// <summary>Runs one typed command and a frame after it; false once the game quits.</summary>
        public bool Run(string line)
        {
            // Repeated spaces are dropped, so "  wait   2" works. An empty line has no first word
            // and falls through to the default case.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The second word parsed as an invariant-culture float, such as "0.5", or null when it
            // is missing or unreadable.
            var argument = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (float?) null;
            switch (words.FirstOrDefault())
            {
                case "quit":
                    return false;
                case "tap":
                    Touch(new Vector3(0, 0));
                    break;
                // An unknown direction fails every case, because "swipe" is not a button, so Help
                // is printed.
                case "swipe" when words.Length > 1 && Swipes.ContainsKey(words[1]):
                    // The finger goes down at the centre, moves half a dpi in the direction, then
                    // a full dpi, before lifting.
                    Touch(Swipes[words[1]] * (0.5f * UnityEngine.Screen.dpi), Swipes[words[1]] * UnityEngine.Screen.dpi);
                    break;
                case "escape":
                    Input.PressKey(KeyCode.Escape);
                    break;
                // A null or negative argument makes this case fail. "wait" is not a button, so
                // such input prints Help.
                case "wait" when argument >= 0:
                    // Starts from 1 because Run ticks once more afterwards. "wait 1" gives Round(1
                    // / (1/30)) = 30, so 29 ticks here and 1 after, 30 frames in all.
                    for (var i = 1; i < Math.Round(argument.Value / Frame); i++) Engine.Tick(Frame);
                    break;
                case "leave":
                case "return":
                    // "leave" passes true and "return" passes false.
                    Engine.ApplicationPause(words[0] == "leave");
                    break;
                case "music" when argument != null && MusicSlider.gameObject.activeInHierarchy:
                    MusicSlider.value = argument.Value;
                    break;
                case "master" when argument != null && MasterSlider.gameObject.activeInHierarchy:
                    MasterSlider.value = argument.Value;
                    break;
                // Any other word that names a button clicks each button registered under it.
                case { } name when _buttons.ContainsKey(name):
                    _buttons[name].ForEach(b => b.Click());
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
            // Every command that doesn't quit, including unknown ones, gets one more frame.
            Engine.Tick(Frame);
            return !Application.QuitRequested;
        }

        /// <summary>A finger down at the screen's centre, moved through the given offsets (pixels), then lifted.</summary>
        private static void Touch(params Vector3[] path)
        {
            // The finger is held for one frame at this point, then for one frame at each offset.
            // The lift is set without a tick, so it takes effect in Run's next frame. A tap
            // therefore lasts two frames at the centre.
            var centre = new Vector3(400, 300);
            (Input.mousePosition, Input.Pointer) = (centre, true);
            Engine.Tick(Frame);
            foreach (var step in path)
            {
                Input.mousePosition = centre + step;
                Engine.Tick(Frame);
            }
            Input.Pointer = false;
        }

        /// <summary>
        /// Names of the screens whose objects are active in the hierarchy.
        /// </summary>
        public IEnumerable<string> VisibleScreens => _screens.Where(s => s.Value.gameObject.activeInHierarchy).Select(s => s.Key);

        /// <summary>What the screen shows now.</summary>
        public string Describe()
        {
            var p = Player.transform;
            var face = Player.SkeletonAnimation.skeleton.Attachments;
            var game = GameService.CurrentGame;
            Mixer.GetFloat("MasterVolume", out var master);
            Mixer.GetFloat("MusicVolume", out var music);
            // Base order: screens, player, theme, tiles, blocks, start hint. The conditional lines
            // below are inserted into it.
            var lines = new List<string>
            {
                "screens: " + string.Join(", ", VisibleScreens),
                F("player: {0}, lane {1}, x {2:0.00}, layer {3}, scale {4:0.0}, animation {5}, face {6}, ball {7}", Player.State, Player.CurrentLane,
                    p.position.x, Player.GetComponent<Renderer>().sortingLayerName, p.localScale.x,
                    Player.SkeletonAnimation.AnimationState.GetCurrent(0)?.Animation.Name, face.GetValueOrDefault("player_face"),
                    face.GetValueOrDefault("ball") ?? "none"),
                F("theme: {0}, music: {1} {2} (volume {3:0.00}), mixer: master {4:0.0} dB, music {5:0.0} dB", game?.CurrentTheme?.name ?? "none",
                    Music.clip?.name, Music.isPlaying ? "playing" : "stopped", Music.volume, master, music),
                F("tiles: lanes {0}; background {1}", Columns(Lanes), Columns(Background)),
                "blocks: " + (Blocks.childCount == 0 ? "none" : string.Join("; ", Enumerable.Range(0, Blocks.childCount).Select(i => Block(Blocks.GetChild(i))))),
                F("start hint: {0}, camera follows: {1}, collision effects: {2}", StartHint.activeInHierarchy ? "shown" : "hidden", GameService.Camera.Follow.name, Effects.childCount)
            };
            // Inserted at index 2, straight after the player line, and only while the HUD is
            // active.
            if (Hud.gameObject.activeInHierarchy)
                lines.Insert(2, F("hud: distance {0}, points {1}, stars {2}, stamina bars {3}, low stamina warning {4}", Hud.DistanceLabel.text, Hud.PointsLabel.text, game?.Stars ?? 0,
                    string.Join(" ", Hud.StaminaUI.StaminaBars.Select(b => F("{0:0.00}", b.value))), Hud.StaminaUI.LowStamnina.gameObject.activeSelf ? "shown" : "off"));
            // Read every time, but printed only while the tutorial screen is visible.
            var hand = _screens["tutorial"].GetComponent<TutorialUI>().Hand.transform.localPosition;
            if (_screens["tutorial"].gameObject.activeInHierarchy)
                lines.Insert(1, F("tutorial hand: x {0:0}, y {1:0}", hand.x, hand.y));
            // Inserted at index 1 after the tutorial line. When both are shown, game over comes
            // first and then the tutorial hand.
            if (GameOver.gameObject.activeInHierarchy)
                lines.Insert(1, F("game over: final score {0}, revive {1}", GameOver.FinalScore.text, GameOver.FreeReviveButton.Interactable ? "enabled" : "disabled"));
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// The invariant culture keeps decimal points as "." in any locale.
        /// </summary>
        private static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        /// <summary>
        /// Prints the block's name and rounded x, then each child with its lane (y + 2, undoing the
        /// lane offset), its x and its animator's last trigger, for example "Activate" after
        /// BaseEntity.Activate.
        /// </summary>
        private static string Block(Transform block) => F("{0} at {1:0} [{2}]", block.name, block.position.x, string.Join(", ",
            Enumerable.Range(0, block.childCount).Select(block.GetChild).Select(e =>
                F("{0} lane {1:0} x {2:0.0}{3}", e.name, e.position.y + 2, e.position.x, e.GetComponent<Animator>().LastTrigger is { } t ? " " + t : ""))));

        private static string Columns(Tilemap tilemap)
        {
            // Finds filled columns by checking only the row above the origin. With origin (-2, -3)
            // and size 7x5 it scans x -2..4 at y -2.
            var filled = Enumerable.Range(tilemap.origin.x, tilemap.size.x).Where(x => tilemap.GetTile(new Vector3Int(x, tilemap.origin.y + 1, 0)) != null).ToList();
            if (filled.Count == 0) return "empty";
            // The tile names of the last filled column, from the lowest row (y -3) to the highest
            // (1). An empty cell joins as an empty name.
            var newest = Enumerable.Range(tilemap.origin.y, tilemap.size.y).Select(y => tilemap.GetTile(new Vector3Int(filled.Last(), y, 0))?.name);
            return F("x {0}..{1}, newest column {2}", filled.First(), filled.Last(), string.Join(" ", newest));
        }

        /// <summary>
        /// Created inactive so every field can be set before the object is activated at the end of
        /// the constructor.
        /// </summary>
        private GameObject Root(string name)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            _roots.Add(root);
            return root;
        }

        private static Transform Child(Transform parent, string name, float x, float y)
        {
            var child = new GameObject(name).transform;
            // worldPositionStays is false, so the child takes the parent's frame. The local
            // position is set next, with z at 0.
            child.SetParent(parent, false);
            child.localPosition = new Vector3(x, y);
            return child;
        }

        /// <summary>
        /// Adds a box-like 2D collider to the owner's object, sized from width and height.
        /// </summary>
        private static Collider2D Collider(Transform owner, bool trigger, float width, float height)
        {
            var collider = owner.gameObject.AddComponent<Collider2D>();
            (collider.isTrigger, collider.size) = (trigger, new Vector3(width, height));
            return collider;
        }

        private UIElement Screen<T>(string name, out T script) where T : Component
        {
            var screen = Root(name).AddComponent<UIElement>();
            // Reuses a T already on the object. When T is UIElement, the script is the screen
            // itself and no second component is added.
            script = screen.GetComponent<T>() ?? screen.gameObject.AddComponent<T>();
            // Registers the screen under its name. A repeated name would replace the earlier
            // entry.
            return _screens[name] = screen;
        }

        private static TextMeshProUGUI Label(Component screen, string name) => Child(screen.transform, name, 0, 0).gameObject.AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// Creates a child named "&lt;command&gt; button" whose click calls each action with false,
        /// in order. It then adds the button to the command's list, creating the list on first use.
        /// </summary>
        private UIButton Button(UIElement screen, string command, params Action<bool>[] actions)
        {
            var button = Child(screen.transform, command + " button", 0, 0).gameObject.AddComponent<UIButton>();
            button.OnClick.AddRange(actions.Select(action => (Action) (() => action(false))));
            if (!_buttons.ContainsKey(command)) _buttons[command] = new List<UIButton>();
            _buttons[command].Add(button);
            return button;
        }

        private static Theme MakeTheme(string name)
        {
            // Two background tiles (sky and stands), plus one tile each for dark, light and
            // margin.
            var theme = ScriptableObject.CreateInstance<Theme>();
            TileBase[] Tiles(params string[] kinds) => kinds.Select(kind => { var t = ScriptableObject.CreateInstance<TileBase>(); t.name = name + "-" + kind; return t; }).ToArray();
            (theme.name, theme.BackgroundTiles, theme.DarkTiles, theme.LigthTiles, theme.MarginTiles, theme.MusicClip) =
                (name, Tiles("sky", "stands"), Tiles("dark"), Tiles("light"), Tiles("margin"), new AudioClip(name.ToLowerInvariant() + "-music"));
            return theme;
        }

        private static Tilemap Tiles<T>(Grid grid, string name) where T : BaseTilemapScroller
        {
            var tilemap = Child(grid.transform, name, 0, 0).gameObject.AddComponent<Tilemap>();
            (tilemap.origin, tilemap.size) = (new Vector3Int(-2, -3, 0), new Vector3Int(7, 5, 1));
            // The scroller generates four rows at a time.
            tilemap.gameObject.AddComponent<T>().RowsToGenerateAtOnce = 4;
            return tilemap;
        }

        /// <summary>An entity prefab: an inactive object that Instantiate copies.</summary>
        private static BaseEntity Prefab(string name, CollectableType? type, int value = 0)
        {
            // Prefabs stay inactive and are never added to _roots, so the constructor's activation
            // never touches them. Only their copies run.
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            var entity = prefab.AddComponent<BaseEntity>();
            // Trigger only for collectables. Opponents get a solid collider.
            Collider(prefab.transform, type != null, 1, 1);
            var animator = prefab.AddComponent<Animator>();
            if (type == null) return entity;
            var collectable = prefab.AddComponent<Collectable>();
            collectable.Collectables = new List<CollectableEntry> { new CollectableEntry { Type = type.Value, Value = value } };
            collectable.CollectSound = new AudioClip(name.ToLowerInvariant() + "-collected");
            // The Collecting clip entry pairs 0.5 with "CollectionEnded".
            animator.Clips["Collecting"] = (0.5f, "CollectionEnded");
            return entity;
        }

        private static SpawnPointDef Spawn(params (BaseEntity Entity, float Weight)[] spawnables)
        {
            var point = ScriptableObject.CreateInstance<SpawnPointDef>();
            // Copies each (entity, weight) pair into the spawn point's Spawnables list, keeping
            // the order.
            point.Spawnables = spawnables.Select(s => new Spawnable { Entity = s.Entity, Weight = s.Weight }).ToList();
            return point;
        }

        private static BlockDef Block(string name, float width, params (int Lane, float X, SpawnPointDef Def)[] points)
        {
            var block = ScriptableObject.CreateInstance<BlockDef>();
            (block.name, block.Width) = (name, width);
            // Each tuple becomes a spawn point at that lane and x inside the block.
            block.SpawnPoints = points.Select(p => new BlockDef.SpawnPoint { Position = new LanePosition { Lane = p.Lane, X = p.X }, SpawnPointDef = p.Def }).ToList();
            return block;
        }

        private static T Rule<T>(string name, Action<T> setup) where T : ActivationRule, new()
        {
            // Creates the asset and names it. The setup callback sets only the one field that rule
            // type needs.
            var rule = ScriptableObject.CreateInstance<T>();
            rule.name = name;
            setup(rule);
            return rule;
        }

        private static BlockPackageDef Package(string name, ActivationRule[] rules, params (BlockDef Block, float Weight)[] blocks)
        {
            // Pairs each block with its weight. PickBlock searches package.WeightRanges, not these
            // weights directly.
            var package = ScriptableObject.CreateInstance<BlockPackageDef>();
            (package.name, package.ActivationRules) = (name, rules.ToList());
            package.WeightBlockDef = blocks.Select(b => new WeightBlockDef { BlockDef = b.Block, Weight = b.Weight }).ToList();
            return package;
        }
    }
}
