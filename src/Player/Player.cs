/*
 * Drives the runner through a State property that replays animation and sound on every assignment,
 * a per-frame run step that moves the body and drains stamina while Running, and swipe tricks that
 * tween the player between lanes. A trick starts in the gesture component and reaches DoTrick.
 * TrickService looks it up and checks the lane, PlayerMoveController tweens the move, and a
 * completion callback then commits the lane change and resumes running. After StartRunning, a
 * coroutine checks stamina every half second to toggle the tired face and HUD warning, and it
 * calls Kill at zero. NewGame, ShowOnMenu, Revive and EndGame reset the visuals and input between
 * rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuickEngine.Extensions;
using Spine;
using Spine.Unity;
using UnityEngine;
using PelviDor.Dribbling.Scripts.EditorAttribute;
using PelviDor.Dribbling.Scripts.Entity;
using PelviDor.Dribbling.Scripts.Game;
using PelviDor.Dribbling.Scripts.Player.Trick;
using PelviDor.Dribbling.Scripts.Theme;
using PelviDor.Dribbling.Scripts.UI;
using PlayerTrickService = PelviDor.Dribbling.Scripts.Player.Trick.TrickService;

namespace PelviDor.Dribbling.Scripts.Player
{
    public class Player : DynamicEntity
    {
        /// <summary>
        /// Lane index used at startup and restored by NewGame; nothing here checks it against the
        /// valid lanes.
        /// </summary>
        private const int StartLane = 2;


        /// <summary>
        /// Remembers whether the tired effect is showing, so CheckStamina starts or stops it only
        /// when the level crosses between Low and High, not on every half-second check.
        /// </summary>
        private bool _lowStamina;
        private PlayerAudioController _playerAudioController;
        private PlayerMoveController _playerMoveController;

        private State _state;
        /// <summary>
        /// Trick in progress: set before State switches to Trick so the setter can pass it on for
        /// the animation, and cleared when the trick's move completes.
        /// </summary>
        private TrickDef _trick;
        /// <summary>
        /// Changes only when a trick's tween completes, so during a trick it still holds the
        /// starting lane.
        /// </summary>
        private int _currentLane = StartLane;
        private PlayerGestureService _playerGestureService;
        public HudController HudController;
        public SkeletonAnimation SkeletonAnimation;
        public StaminaService StaminaService;
        public PlayerTrickService TrickService;
        public PointsService PointsService;

        [SortingLayer] public string MenuLayer;
        [SortingLayer] public string GameLayer;
        public Transform StartPosition;
        public Transform MenuPostion;
        public Vector3 MenuScale;
        public Vector3 GameScale;
        [Spine.Unity.SpineSlot] public string BallOutline;
        [Spine.Unity.SpineSlot] public string Ball;
        [Spine.Unity.SpineSlot] public string Face;
        [Spine.Unity.SpineAttachment(currentSkinOnly = true, slotField = "player_face")]
        public string FaceSad;

        [Spine.Unity.SpineAttachment(currentSkinOnly = true, slotField = "player_face")]
        public string FaceTired;
        [Spine.Unity.SpineAttachment(currentSkinOnly = true, slotField = "player_face")]
        public string FaceSmile;

        /// <summary>
        /// Every assignment, even of the current value, hands the new state and _trick to StateInfo
        /// to play animation and sound.
        /// </summary>
        public State State
        {
            get => _state;
            set
            {
                _state = value;
                StateInfo.PlayAnimation(SkeletonAnimation, State, _trick);
                StateInfo.PlaySound(_playerAudioController, State);
            }
        }

        public int CurrentLane => _currentLane;

        private void Awake()
        {
            _currentLane = StartLane;
            _playerMoveController = GetComponent<PlayerMoveController>();
            _playerAudioController = GetComponent<PlayerAudioController>();
            _playerGestureService = GetComponent<PlayerGestureService>();
        }

        /// <summary>
        /// Declared with new, so the base Start runs only through the explicit call below; the
        /// player begins on the menu sorting layer.
        /// </summary>
        protected new void Start()
        {
            base.Start();
            MainRenderer.sortingLayerName = MenuLayer;
        }

        public void DoTrick(GestureType gestureType)
        {
            // Tricks can't chain: during a trick the state is Trick, so further swipes are dropped
            // until the move completes.
            if (State != State.Running)
            {
                return;
            }

            if (!TrickService.IsTrickPossible(this, gestureType))
            {
                return;
            }

            // Assigned before the state change so the Trick animation is chosen from this trick.
            _trick = TrickService.FindTrickByGesture(gestureType);
            State = State.Trick;

            // The cost is passed unchanged; TrickDef defaults it to -10, so costs are written as
            // negative amounts.
            StaminaService.AddStamina(_trick.StaminaCost);
            PointsService.AddPoints(_trick.PointsAward);
            
            // The lane is committed only in the callback: from lane 2 with LaneDelta -1,
            // CurrentLane reads 2 during the move and 1 afterwards. If the state was moved away
            // from Trick while the tween ran, the callback leaves that state alone.
            _playerMoveController.MoveWithTrick(_currentLane, _trick, () =>
            {
                _currentLane += _trick.LaneDelta;
                if (State == State.Trick)
                {
                    State = State.Running;
                    _trick = null;
                }
            });
        }

        private void Update()
        {
            // Runs every frame, but TryMove does nothing outside Running, so during a trick only
            // its tween moves the player.
            TryMove();
        }

        /// <summary>
        /// Started by StartRunning; stopped by EndGame's StopAllCoroutines, or ends its own loop
        /// right after calling Kill at zero stamina. Any level other than the three handled throws.
        /// </summary>
        private IEnumerator CheckStamina()
        {
            // One WaitForSeconds instance is reused on every pass instead of allocating a new one
            // each tick.
            var waitForSeconds = new WaitForSeconds(0.5f);
            while (true)
            {
                var staminaLevel = StaminaService.GetStaminaLevel();
                switch (staminaLevel)
                {
                    case StaminaLevel.High:
                        if (_lowStamina)
                        {
                            StopLowStaminaEffect();
                        }

                        _lowStamina = false;
                        break;
                    case StaminaLevel.Low:
                        if (!_lowStamina)
                        {
                            StartLowStaminaEffect();
                        }
                        _lowStamina = true;
                        break;
                    case StaminaLevel.Zero:
                        Kill();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                if (staminaLevel == StaminaLevel.Zero)
                {
                    break;
                }
                yield return waitForSeconds;
            }
        }

        private void StartLowStaminaEffect()
        {
            Debug.Log("[Player] Low stamina warning!");
            SkeletonAnimation.skeleton.SetAttachment(Face, FaceTired);
            HudController.LowStaminaStart();
        }

        /// <summary>
        /// Also clears _lowStamina itself, so NewGame, Revive and EndGame reset the flag even when
        /// CheckStamina isn't running.
        /// </summary>
        private void StopLowStaminaEffect()
        {
            Debug.Log("[Player] Normal stamina, disable warning!");
            _lowStamina = false;
            SkeletonAnimation.skeleton.SetAttachment(Face, FaceSmile);
            HudController.LowStaminaEnd();

        }

        /// <summary>
        /// Example: at speed 5 and a 0.02 s frame the player advances 0.1 units, and that same 0.1
        /// goes to RemoveStaminaRunning, so the drain follows distance rather than time.
        /// </summary>
        private void TryMove()
        {
            if (State != State.Running)
            {
                return;
            }

            StaminaService.RemoveStaminaRunning(_playerMoveController.MoveDelta());
        }

        public void CollectStamina(int value)
        {
            StaminaService.AddStamina(value);
        }

        public void AddStars(int value)
        {
            // Stars go straight onto the current game in GameService rather than through a service
            // as points do.
            GameService.Instance.CurrentGame.Stars += value;
        }

        public void AddPoints(int value)
        {
            PointsService.AddPoints(value);
        }

        /// <summary>
        /// True for any state except Dead and Idle, including Trick.
        /// </summary>
        public bool IsRunning()
        {
            return _state != State.Dead && _state != State.Idle;
        }

        /// <summary>
        /// Resets lane and tired effect and re-enables input, then places the player idle at
        /// StartPosition with GameScale; the sorting layer stays as it was until StartRunning
        /// switches it to GameLayer.
        /// </summary>
        public void NewGame()
        {
            _currentLane = StartLane;
            _lowStamina = false;
            StopLowStaminaEffect();
            _playerGestureService.Enable();
            ShowIdle();
        }

        /// <summary>
        /// Alive runs last, so its reset of the skeleton slots to the setup pose undoes the
        /// attachment changes a previous Kill made.
        /// </summary>
        public void ShowOnMenu()
        {
            Debug.Log("[Player] Show on menu");
            State = State.Idle;
            MainRenderer.sortingLayerName = MenuLayer;
            _playerMoveController.MoveToAndScale(MenuPostion, MenuScale);
            Alive();
        }


        private void ShowIdle()
        {
            Debug.Log("[Player] Show Idle");
            State = State.Idle;
            _playerMoveController.MoveToAndScale(StartPosition, GameScale);
            Alive();
        }

        public void StartRunning()
        {
            Debug.Log("[Player] Start running");
            MainRenderer.sortingLayerName = GameLayer;
            State = State.Running;
            // Each call starts another stamina loop; only EndGame's StopAllCoroutines or reaching
            // zero stamina ends one.
            StartCoroutine(CheckStamina());
        }

        /// <summary>
        /// Strips the ball and outline attachments and shows the sad face before marking Dead.
        /// Killing the trick tween keeps its completion callback from running after death, and
        /// input is disabled before GameService is told.
        /// </summary>
        protected internal override void Kill()
        {
            SkeletonAnimation.skeleton.SetAttachment(Ball, null);
            SkeletonAnimation.skeleton.SetAttachment(BallOutline, null);
            SkeletonAnimation.skeleton.SetAttachment(Face, FaceSad);

            State = State.Dead;
            _playerMoveController.EndGame();
            _playerGestureService.Disable();
            GameService.Instance.PlayerDied();
        }

        /// <summary>
        /// Keeps the current lane and position. The low-stamina reset runs before Alive, whose
        /// setup-pose reset then sets the final face attachment. Input comes back, but running
        /// resumes only through a later StartRunning.
        /// </summary>
        public void Revive()
        {
            State = State.Idle;
            StopLowStaminaEffect();
            Alive();
            _playerGestureService.Enable();
        }

        /// <summary>
        /// Stops the trick tween and every coroutine on this component, CheckStamina included, so
        /// no Kill can follow the end of the game.
        /// </summary>
        public void EndGame()
        {
            State = State.Idle;
            _playerGestureService.Disable();
            _playerMoveController.EndGame();
            StopLowStaminaEffect();
            StopAllCoroutines();
        }

        public void PlaySound(AudioClip sound)
        {
            _playerAudioController.PlaySound(sound);
        }

        protected override void Alive()
        {
            base.Alive();
            SkeletonAnimation.skeleton.SetSlotsToSetupPose();
        }
    }
}
