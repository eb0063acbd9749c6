/*
 * Checks, one rule at a time, what the jobs rest on: weighted package and spawn choice, activation
 * rules, level themes, trick lanes, points and stamina. Some tests build definitions directly as
 * ScriptableObjects and components. Others read the example scene's own services. NewScene and
 * Play come in through a static import of JobTests, and NewScene is called first even where its
 * scene goes unused.
 */
using System.Collections.Generic;
using System.Linq;
using PelviDor.Dribbling.Scripts.Entity;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.Game.Block;
using PelviDor.Dribbling.Scripts.Game.Block.Package;
using PelviDor.Dribbling.Scripts.Game.Block.Spawn;
using PelviDor.Dribbling.Scripts.Player;
using PelviDor.Dribbling.Scripts.Player.Trick;
using PelviDor.Dribbling.Scripts.Theme;
using UnityEngine;
using Xunit;
using static Tests.JobTests;

namespace Tests
{
    /// <summary>The rules that the jobs rest on: block and spawn choice, themes, tricks, points, stamina, settings.</summary>
    public class RuleTests
    {
        /// <summary>
        /// CreateInstance names the object after its type, so the given name is set afterwards.
        /// </summary>
        private static Theme NewTheme(string name)
        {
            var theme = ScriptableObject.CreateInstance<Theme>();
            theme.name = name;
            return theme;
        }

        /// <summary>
        /// Each entity gets its own prefab GameObject, kept inactive so that no Awake reaches its
        /// BaseEntity. The stub's Instantiate activates each copy it makes.
        /// </summary>
        private static SpawnPointDef Spawn(params (string Name, float Weight)[] entities)
        {
            var point = ScriptableObject.CreateInstance<SpawnPointDef>();
            point.Spawnables = entities.Select(e =>
            {
                var prefab = new GameObject(e.Name);
                prefab.SetActive(false);
                return new Spawnable { Entity = prefab.AddComponent<BaseEntity>(), Weight = e.Weight };
            }).ToList();
            return point;
        }

        [Fact]
        public void PackageWeightsBecomeCumulativeRangesAndInitTheirBlocks()
        {
            NewScene();
            var spawn = Spawn(("Opponent", 1));
            var block = ScriptableObject.CreateInstance<BlockDef>();
            block.SpawnPoints = new List<BlockDef.SpawnPoint> { new BlockDef.SpawnPoint { SpawnPointDef = spawn } };
            var package = ScriptableObject.CreateInstance<BlockPackageDef>();
            package.WeightBlockDef = new List<WeightBlockDef>
            {
                new WeightBlockDef { BlockDef = block, Weight = 1 }, new WeightBlockDef { BlockDef = block, Weight = 3 }
            };

            package.Init();

            // Weights 1 and 3 sum to 4, so the ranges are 1/4 = 0.25 and 4/4 = 1. The spawn point
            // is never initialised directly, yet after package.Init it instantiates its entity,
            // named Opponent(Clone) by the stub's Instantiate.
            Assert.Equal(new[] { 0.25f, 1f }, package.WeightRanges);
            Assert.Equal("Opponent(Clone)", spawn.InstantiateRandomEntity(null).name);
        }

        [Fact]
        public void SpawnPointsNeverPickAZeroWeight()
        {
            NewScene();
            // The zero weight is put last and then first, 50 draws each, so a draw landing on a
            // range boundary in either order never picks it.
            var last = Spawn(("Never", 0), ("Always", 1));
            var first = Spawn(("Always", 1), ("Never", 0));
            last.Init();
            first.Init();

            for (var i = 0; i < 50; i++)
            {
                Assert.Equal("Always(Clone)", last.InstantiateRandomEntity(null).name);
                Assert.Equal("Always(Clone)", first.InstantiateRandomEntity(null).name);
            }
        }

        [Fact]
        public void ActivationRulesCheckDistanceTutorialAndTheme()
        {
            NewScene();
            // A hand-built level: Night for distances 50 to 120, and Snow as the end theme.
            var levels = new GameObject().AddComponent<LevelService>();
            (levels.EndGameTheme, levels.ThemeForLevelRanges) = (NewTheme("Snow"),
                new List<ThemeForDistance> { new ThemeForDistance { FromDistance = 50, ToDistance = 120, Theme = NewTheme("Night") } });
            var game = new Game { TutorialEnabled = true, LevelService = levels };
            var distance = ScriptableObject.CreateInstance<PlayerDistanceRule>();
            (distance.MinimumDistanceNeeded, distance.MaximumDistanceNeeded) = (100, 200);
            var tutorialOff = ScriptableObject.CreateInstance<TutorialRule>();
            var night = ScriptableObject.CreateInstance<ThemeRule>();
            // This Night is a separate object from the level's Night, so the rule matches a theme
            // that is not the same instance.
            night.ThemeNeeded = NewTheme("Night");

            // The distance rule includes its minimum and excludes its maximum: 99.9 and 200 are
            // off, while 100 and 199.9 are on.
            Assert.Equal(new[] { false, true, true, false }, new[] { 99.9f, 100, 199.9f, 200 }.Select(d => distance.IsActive(game, d)));
            // TutorialRule passes only when the game's tutorial is off.
            Assert.False(tutorialOff.IsActive(game, 0));
            Assert.True(tutorialOff.IsActive(new Game { TutorialEnabled = false }, 0));
            // At 60 the level's theme is Night. At 120 Night's range has ended, so the end theme
            // Snow applies and the rule fails.
            Assert.True(night.IsActive(game, 60));
            Assert.False(night.IsActive(game, 120));
            Assert.False(ScriptableObject.CreateInstance<AlwaysDisabled>().IsActive(game, 60));
        }

        [Fact]
        public void BlocksComeOnlyFromPackagesWhoseRulesAllPass()
        {
            // With the tutorial saved as off and the run starting 10 in, every block laid is an
            // Opponents or Items block, and no tutorial screen is shown.
            var scene = NewScene("com.pelvidor.ZapDribble.Tutorial.Enabled=0");
            scene.GameService.InitialGame.DistanceDebugDelta = 10;
            Play(scene, "play");

            var names = Enumerable.Range(0, scene.Blocks.childCount).Select(i => scene.Blocks.GetChild(i).name).ToList();
            Assert.NotEmpty(names);
            Assert.All(names, name => Assert.Contains(name, new[] { "Opponents block", "Items block" }));
            Assert.Equal(new[] { "hud" }, scene.VisibleScreens);
        }

        [Fact]
        public void LevelThemesFollowDistanceRangesThenTheEndTheme()
        {
            var scene = NewScene();
            var levels = scene.GameService.LevelService;

            // 0 to 49.9 is Grass and 50 to 119.9 is Night. From 120 the end theme applies, and so
            // it does at -1, which lies in no range.
            Assert.Equal(new[] { "Grass", "Grass", "Night", "Night", "Snow", "Snow" },
                new[] { 0, 49.9f, 50, 119.9f, 120, -1 }.Select(d => levels.GetThemeAtDistance(d).name));
        }

        [Fact]
        public void TricksNeedAMappedGestureAndALaneInsideTheField()
        {
            var scene = NewScene();
            var holder = new GameObject("Tricks");
            // The holder stays inactive until TrickDefs are set, so the Awake that SetActive(true)
            // sends finds them. The Tick then runs one engine frame.
            holder.SetActive(false);
            var tricks = holder.AddComponent<TrickService>();
            tricks.TrickDefs = new List<TrickDef>
            {
                new TrickDef { GestureType = GestureType.SwipeUp, LaneDelta = 2 }, new TrickDef { GestureType = GestureType.SwipeDown, LaneDelta = -3 },
                new TrickDef { GestureType = GestureType.SwipeLeft, LaneDelta = -2 }
            };
            holder.SetActive(true);
            Engine.Tick(Example.Scene.Frame);

            // From the player's starting lane, +2 and -2 stay inside the field while -3 leaves it.
            // SwipeRight has no def at all.
            Assert.True(tricks.IsTrickPossible(scene.Player, GestureType.SwipeUp));
            Assert.True(tricks.IsTrickPossible(scene.Player, GestureType.SwipeLeft));
            Assert.False(tricks.IsTrickPossible(scene.Player, GestureType.SwipeDown));
            Assert.False(tricks.IsTrickPossible(scene.Player, GestureType.SwipeRight));
        }

        [Fact]
        public void PointsAwardEachFullHundredMetresPlusBonus()
        {
            var scene = NewScene();
            // 345 m holds three full hundreds, worth 300. AddPoints then adds 7 directly, giving
            // 307.
            scene.GameService.InitialGame.DistanceDebugDelta = 345;
            Play(scene, "play");
            Assert.Equal("300", scene.Hud.PointsLabel.text);

            scene.Player.AddPoints(7);
            Assert.Equal("307", scene.Hud.PointsLabel.text);
        }

        [Fact]
        public void StaminaDrainsByWholeUnitsAndRefillsUpToTheMaximum()
        {
            var scene = NewScene();
            Play(scene, "play");
            var game = scene.GameService.CurrentGame;
            var stamina = scene.Player.StaminaService;
            // Drains are whole units, and the unused fraction carries over between calls.
            game.StaminaDecay = 1.5f;

            stamina.RemoveStaminaRunning(2.7f);
            Assert.Equal(97, game.CurrentStamina);
            // 97 plus 50 stops at the maximum of 100.
            stamina.AddStamina(50);
            Assert.Equal(100, game.CurrentStamina);
            // The first 0.9 leaves 100 and the second takes it to 99. At decay 0.4, a 0.2 drain
            // leaves 99 and a following 1 takes it to 98.
            stamina.RemoveStaminaRunning(0.9f);
            Assert.Equal(100, game.CurrentStamina);
            stamina.RemoveStaminaRunning(0.9f);
            Assert.Equal(99, game.CurrentStamina);
            game.StaminaDecay = 0.4f;
            stamina.RemoveStaminaRunning(0.2f);
            Assert.Equal(99, game.CurrentStamina);
            stamina.RemoveStaminaRunning(1f);
            Assert.Equal(98, game.CurrentStamina);
        }

        [Fact]
        public void StaminaLevelsSplitAtThirtyPercentAndZero()
        {
            var scene = NewScene();
            Play(scene, "play");
            var game = scene.GameService.CurrentGame;

            // With the maximum of 100, 30 is the lowest High value. 29 down to 1 are Low, and 0 or
            // less is Zero.
            Assert.Equal(new[] { StaminaLevel.High, StaminaLevel.Low, StaminaLevel.Low, StaminaLevel.Zero, StaminaLevel.Zero },
                new[] { 30, 29, 1, 0, -5 }.Select(value =>
                {
                    game.CurrentStamina = value;
                    return scene.Player.StaminaService.GetStaminaLevel();
                }));
        }
    }
}
