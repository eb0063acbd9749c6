/*
 * Plays the example scene end to end through text commands. Each test builds a Scene on a fresh
 * temporary preferences file, feeds it commands such as play, tap, swipe and wait through Play,
 * and then checks screens, the player, the HUD, audio and saved settings. NewScene and Play are
 * internal so that RuleTests can reuse them through a static import. The small helpers each pull
 * one fact out of the scene for an assertion.
 */
using System.IO;
using System.Linq;
using DoozyUI;
using Example;
using PelviDor.Dribbling.Scripts.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each job of the game, played through the example's scene as a player would.</summary>
    public class JobTests
    {
        /// <summary>
        /// Key prefix of the saved preferences. NewScene lines are written as prefix plus
        /// name=value, the key=value format the PlayerPrefs stub reads from its file.
        /// </summary>
        private const string Prefix = "com.pelvidor.ZapDribble.";

        /// <summary>
        /// Tests run one at a time, since parallelization is off for the assembly, because the
        /// stubs keep shared static state: GameObject.All, Input, Time, Application's URL list and
        /// the PlayerPrefs file path.
        /// </summary>
        internal static Scene NewScene(params string[] savedSettings)
        {
            // Path.GetTempFileName creates an empty file, so each test gets its own file, and with
            // no settings given it starts from empty preferences.
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, savedSettings);
            return new Scene(file);
        }

        /// <summary>
        /// Commands run in order, each through Scene.Run. Its return value is dropped here and is
        /// read only in EscapeOnTheMenuQuits.
        /// </summary>
        internal static void Play(Scene scene, params string[] commands)
        {
            foreach (var command in commands) scene.Run(command);
        }

        /// <summary>
        /// GetFloat fails when the mixer has no such parameter. NaN then makes the Equal fail
        /// instead of matching a default zero.
        /// </summary>
        private static float Mixer(Scene scene, string name) => scene.Mixer.GetFloat(name, out var value) ? value : float.NaN;
        /// <summary>
        /// The attachment name in the face slot, such as face_smile, face_tired or face_sad in the
        /// tests below.
        /// </summary>
        private static string Face(Scene scene) => scene.Player.SkeletonAnimation.skeleton.Attachments["player_face"];
        private static bool Warning(Scene scene) => scene.Hud.StaminaUI.LowStamnina.gameObject.activeSelf;
        /// <summary>
        /// Index among the player's AudioSources. In these tests 0 plays collision, 1 trick and 2
        /// points-collected.
        /// </summary>
        private static string Clip(Scene scene, int source) => scene.Player.GetComponents<AudioSource>()[source].clip.name;
        private static string FirstBlock(Scene scene) => scene.Blocks.GetChild(0).name;

        [Fact]
        public void StartShowsThePlayerOnTheMenuWithMenuMusicAndTheSavedVolumes()
        {
            var scene = NewScene(Prefix + "Volume.Master=0.5", Prefix + "Volume.Music=0.25");

            Assert.Equal(new[] { "menu" }, scene.VisibleScreens);
            Assert.Equal(State.Idle, scene.Player.State);
            Assert.Equal("Menu", scene.Player.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(-6f, scene.Player.transform.position.x);
            Assert.Equal(1.5f, scene.Player.transform.localScale.x);
            Assert.True(scene.Music.isPlaying);
            Assert.Equal("menu-music", scene.Music.clip.name);
            // Volumes are saved as linear factors. Master 0.5 gives -6.02 dB and music 0.25 gives
            // -12.04 dB, which is 20·log10 of each value.
            Assert.Equal(-6.02f, Mixer(scene, "MasterVolume"), 2);
            Assert.Equal(-12.04f, Mixer(scene, "MusicVolume"), 2);
        }

        [Fact]
        public void NewGameLaysTheLevelAndShowsTheTutorialOnlyTheFirstTime()
        {
            // Empty preferences, so the tutorial is still on.
            var scene = NewScene();
            Play(scene, "play");

            Assert.Equal(new[] { "hud", "tutorial" }, scene.VisibleScreens);
            Assert.Equal("Tutorial block", FirstBlock(scene));
            Assert.Equal("Grass-margin", scene.Lanes.GetTile(new Vector3Int(4, -3, 0)).name);
            Assert.Equal("Grass-sky", scene.Background.GetTile(new Vector3Int(-2, -3, 0)).name);
            Assert.Equal("0", scene.Hud.PointsLabel.text);
            Assert.Same(scene.Player.transform, scene.GameService.Camera.Follow);
            Assert.True(scene.StartHint.activeInHierarchy);
            // The tutorial screen's first child is the moving hand. After 0.3 s it is above 50 in
            // local y, and once the tutorial command is given its position no longer changes.
            var hand = scene.GameService.TutorialScreen.transform.GetChild(0);
            Play(scene, "wait 0.3");
            Assert.True(hand.localPosition.y > 50);
            // 2.8 s after play in all, the music has switched from menu-music to the first theme's
            // grass-music.
            Play(scene, "wait 2.5");
            Assert.Equal("grass-music", scene.Music.clip.name);

            Play(scene, "tutorial");
            var stopped = hand.localPosition;
            Play(scene, "wait 0.5");
            Assert.Equal(stopped, hand.localPosition);

            // Going home and playing again shows no tutorial, and the off setting is already
            // written to the preferences file.
            Play(scene, "pause", "home", "play");
            Assert.Equal(new[] { "hud" }, scene.VisibleScreens);
            Assert.NotEqual("Tutorial block", FirstBlock(scene));
            Assert.Contains(Prefix + "Tutorial.Enabled=0", File.ReadAllLines(PlayerPrefs.FilePath));
        }

        [Fact]
        public void RunningMovesTheGameOnWithDistance()
        {
            var scene = NewScene();
            // Starting at 115 lands the run in Night, which the scene's level ranges give from 50
            // up to 120, and a little more running reaches Snow from 120, as RuleTests checks.
            scene.GameService.InitialGame.DistanceDebugDelta = 115;
            Play(scene, "play", "tutorial", "tap");
            Assert.False(scene.StartHint.activeInHierarchy);
            Assert.Equal("Night", scene.GameService.CurrentGame.CurrentTheme.name);

            Play(scene, "swipe up", "wait 2", "tap");
            Assert.Equal(State.Running, scene.Player.State);
            Assert.True(float.Parse(scene.Hud.DistanceLabel.text.Split(' ')[0]) > 120);
            // 100 for the first 100 m, 10 for the trick.
            Assert.Equal("110", scene.Hud.PointsLabel.text);
            Assert.True(scene.Hud.StaminaUI.StaminaBars[3].value < 0.5f);
            Assert.Equal("Snow", scene.GameService.CurrentGame.CurrentTheme.name);
            // The lane tilemap now reaches past x = 5, so the level keeps being laid ahead as the
            // player runs.
            Assert.True(scene.Lanes.origin.x + scene.Lanes.size.x > 5);

            Play(scene, "wait 5");
            Assert.Equal("Tutorial block", FirstBlock(scene));
            Assert.Equal(20f, scene.Blocks.GetChild(0).position.x);
            Assert.Equal("snow-music", scene.Music.clip.name);
        }

        [Fact]
        public void SwipesDoTricksThatChangeLaneWhenTheMoveEnds()
        {
            var scene = NewScene();
            // A swipe before the first tap does nothing: the player stays Idle.
            Play(scene, "play", "tutorial", "swipe up");
            Assert.Equal(State.Idle, scene.Player.State);

            // The first trick scores 10 and draws stamina until the fourth bar reads 0.48.
            Play(scene, "tap", "swipe up");
            Assert.Equal(State.Trick, scene.Player.State);
            Assert.Equal(2, scene.Player.CurrentLane);
            Assert.Equal("Lane up", scene.Player.SkeletonAnimation.AnimationState.GetCurrent(0).Animation.Name);
            Assert.Equal("trick", Clip(scene, 1));
            Assert.Equal("10", scene.Hud.PointsLabel.text);
            Assert.Equal(0.48f, scene.Hud.StaminaUI.StaminaBars[3].value, 2);

            // Of three more swipes up, half a second apart, only one more scores, so the total is
            // 20. The player ends on lane 4 and back to Running.
            Play(scene, "wait 0.5", "swipe up", "wait 0.5", "swipe up", "wait 0.5");
            Assert.Equal(4, scene.Player.CurrentLane);
            Assert.Equal(State.Running, scene.Player.State);
            Assert.Equal("20", scene.Hud.PointsLabel.text);

            // Swipe left is a trick that keeps lane 4 and adds 25 points, taking 20 to 45.
            Play(scene, "swipe left");
            Assert.Equal(State.Trick, scene.Player.State);
            Assert.Equal(4, scene.Player.CurrentLane);
            Assert.Equal("45", scene.Hud.PointsLabel.text);
        }

        [Fact]
        public void CollectingAnItemPaysOutAndRemovesIt()
        {
            var scene = NewScene();
            // 1.1 s after the tap the first item has been collected: 50 points, its sound on the
            // third AudioSource, and a Collecting trigger while the item rises above y = 0.
            Play(scene, "play", "tutorial", "tap", "wait 1.1");

            Assert.Equal("50", scene.Hud.PointsLabel.text);
            Assert.Equal("points-collected", Clip(scene, 2));
            var item = scene.Blocks.GetChild(0).GetChild(0);
            Assert.Equal("Collecting", item.GetComponent<Animator>().LastTrigger);
            Assert.True(item.position.y > 0);

            // 0.6 s later the collected item is gone, leaving three children in the first block.
            Play(scene, "wait 0.6");
            Assert.Equal(3, scene.Blocks.GetChild(0).childCount);

            // A swipe up and a second more of running give one star.
            Play(scene, "swipe up", "wait 1");
            Assert.Equal(1, scene.GameService.CurrentGame.Stars);
        }

        [Fact]
        public void EntitiesAreActivatedWhenThePlayerNears()
        {
            var scene = NewScene();
            Play(scene, "play", "tutorial", "tap");
            // The fourth child of the first block is an opponent whose Animator has had no trigger
            // yet. It gets Activate within 2.5 s.
            var opponent = scene.Blocks.GetChild(0).GetChild(3).GetComponent<Animator>();
            Assert.Null(opponent.LastTrigger);

            Play(scene, "wait 2.5");
            Assert.Equal("Activate", opponent.LastTrigger);
        }

        [Fact]
        public void TheBallHittingAnOpponentEndsTheRun()
        {
            var scene = NewScene();
            // 3.5 s after the tap the run ends. The score is the 50 from the item, the face is
            // sad, the ball attachment is cleared and the collision sound has played.
            Play(scene, "play", "tutorial", "tap", "wait 3.5");

            Assert.Contains("game over", scene.VisibleScreens);
            Assert.Equal("50", scene.GameOver.FinalScore.text);
            Assert.Equal(State.Dead, scene.Player.State);
            Assert.Equal("face_sad", Face(scene));
            Assert.Null(scene.Player.SkeletonAnimation.skeleton.Attachments["ball"]);
            Assert.Equal("collision", Clip(scene, 0));
            // The opponent is removed from its block, and one object is added under Effects.
            var block = scene.Blocks.GetChild(0);
            Assert.DoesNotContain("Opponent(Clone)", Enumerable.Range(0, block.childCount).Select(i => block.GetChild(i).name));
            Assert.Equal(1, scene.Effects.childCount);
        }

        [Fact]
        public void LowStaminaWarnsAndNoStaminaKills()
        {
            var scene = NewScene();
            (scene.GameService.InitialGame.CurrentStamina, scene.GameService.InitialGame.StaminaDecay) = (40, 2);
            Play(scene, "play", "tutorial", "tap", "swipe down", "wait 1");
            Assert.True(Warning(scene));
            Assert.Equal("face_tired", Face(scene));

            // 1.2 s on, the warning is off and the face smiles again. A second down swipe and 3 s
            // of running then end in Dead.
            Play(scene, "wait 1.2");
            Assert.False(Warning(scene));
            Assert.Equal("face_smile", Face(scene));

            Play(scene, "swipe down", "wait 3");
            Assert.Equal(State.Dead, scene.Player.State);
            Assert.Contains("game over", scene.VisibleScreens);
        }

        [Fact]
        public void GameOverRevivesOnceThenAsksForAReview()
        {
            var scene = NewScene();
            // First death, at 3.5 s as in the opponent test. Revive returns the player to Idle
            // with every stamina bar full.
            Play(scene, "play", "tutorial", "tap", "wait 3.5", "revive");
            Assert.DoesNotContain("game over", scene.VisibleScreens);
            Assert.Equal(State.Idle, scene.Player.State);
            Assert.All(scene.Hud.StaminaUI.StaminaBars, bar => Assert.Equal(1f, bar.value));

            // The second death allows no free revive: the button is not interactable, and revive
            // leaves the player Dead on the game over screen.
            Play(scene, "tap", "wait 5");
            Assert.Equal(State.Dead, scene.Player.State);
            Assert.False(scene.GameOver.FreeReviveButton.Interactable);
            Play(scene, "revive");
            Assert.Equal(State.Dead, scene.Player.State);
            Assert.Contains("game over", scene.VisibleScreens);

            // Requests is static and keeps entries from earlier tests, so the count is compared
            // before and after. Going home from this game over adds exactly one.
            var requests = NPBinding.Utility.RateMyApp.Requests.Count;
            Play(scene, "home");
            Assert.Equal(requests + 1, NPBinding.Utility.RateMyApp.Requests.Count);
        }

        [Fact]
        public void PauseFreezesTheRunUntilContinue()
        {
            var scene = NewScene();
            // Escape during the run opens the pause screen and stops the player, whose x then
            // stays fixed through a second of waiting.
            Play(scene, "play", "tutorial", "tap", "wait 0.5", "escape");
            Assert.Contains("pause", scene.VisibleScreens);
            Assert.Equal(State.Idle, scene.Player.State);
            var x = scene.Player.transform.position.x;

            Play(scene, "wait 1");
            Assert.Equal(x, scene.Player.transform.position.x);

            // After continue the player runs again, covering more than 2 units in half a second.
            Play(scene, "continue", "wait 0.5");
            Assert.DoesNotContain("pause", scene.VisibleScreens);
            Assert.Equal(State.Running, scene.Player.State);
            Assert.True(scene.Player.transform.position.x > x + 2);
        }

        [Fact]
        public void HomeEndsTheGameAndClearsTheLevel()
        {
            var scene = NewScene();
            // Going home removes every block, empties the lane tilemap and puts the player back at
            // x = -6. It stays there while the menu music plays.
            Play(scene, "play", "tutorial", "tap", "wait 1", "pause", "home");

            Assert.Equal(new[] { "menu" }, scene.VisibleScreens);
            Assert.Equal(0, scene.Blocks.childCount);
            Assert.Equal(0, scene.Lanes.size.x);
            Assert.Equal(-6f, scene.Player.transform.position.x);
            Play(scene, "wait 3");
            Assert.Equal("menu-music", scene.Music.clip.name);
            Assert.Equal(-6f, scene.Player.transform.position.x);
        }

        [Fact]
        public void SettingsSaveVolumesInDecibelsAndOpenLinks()
        {
            // Only music is saved, so master starts at its default of 1.
            var scene = NewScene(Prefix + "Volume.Music=0.5");
            Play(scene, "settings");
            Assert.Equal(0.5f, scene.MusicSlider.value);
            Assert.Equal(1f, scene.MasterSlider.value);

            Play(scene, "master 0.5");
            Assert.Equal(-6.02f, Mixer(scene, "MasterVolume"), 2);

            // A new Scene on the same file shows master 0.5, so the slider change was saved at
            // once.
            scene = new Scene(PlayerPrefs.FilePath);
            Play(scene, "settings", "facebook", "wait 1.1", "twitter", "leave", "return", "wait 1.1", "youtube", "homepage", "rate");
            Assert.Equal(0.5f, scene.MasterSlider.value);
            // Five URLs from five link commands: facebook yields both its app address and its web
            // address, while twitter, followed by leave and return, yields only its app address.
            // The list must hold only these, so it has to be empty when this Scene is made.
            Assert.Equal(new[]
            {
                "fb://profile/SampleStudio", "http://www.facebook.com/SampleStudio", "twitter:///user?screen_name=SampleStudio",
                "https://www.youtube.com/channel/YOUR_CHANNEL_ID", "https://www.studio.example"
            }, Application.OpenedUrls);
            // The last request comes from the rate command.
            Assert.Equal("review prompt asked for now", NPBinding.Utility.RateMyApp.Requests.Last());
        }

        [Fact]
        public void EscapeOnTheMenuQuits()
        {
            var scene = NewScene();
            // Escape during a game does not quit.
            Play(scene, "play", "escape");
            Assert.False(Application.QuitRequested);

            Play(scene, "home");
            // On the menu, Run gives false for escape, which the test's name ties to quitting.
            Assert.False(scene.Run("escape"));
        }
    }
}
