// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens and sequences play on
// scaled time from an updater object that it adds to the scene itself; a new tween plays from the
// next frame unless paused; Kill skips OnComplete; a killed tween is gone.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only Restart; DOTween's LoopType also has Yoyo and Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart
    }

    public class Tween
    {
        internal float Duration;
        internal bool Nested, Killed;
        private float _elapsed;
        private int _loops = 1, _loopsDone;
        private bool _begun, _done, _playing = true, _autoKill = true;
        private Action _onStart, _onComplete;
        private readonly Object _target;
        private readonly Action _capture;
        private readonly Action<float> _apply;

        /// <summary>capture reads the start value when the tween starts; apply sets the value at progress 0 to 1.</summary>
        internal Tween(Object target, float duration, Action capture, Action<float> apply)
        {
            (_target, Duration, _capture, _apply) = (target, duration, capture, apply);
            DOTween.Add(this);
        }

        public Tween OnStart(Action action)
        {
            _onStart = action;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>-1 loops for ever.</summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            // loopType is ignored, so every pass restarts from the beginning; DOTween honours Yoyo
            // and Incremental.
            _loops = loops;
            return this;
        }

        public Tween SetAutoKill(bool autoKill)
        {
            _autoKill = autoKill;
            return this;
        }

        public Tween Pause()
        {
            _playing = false;
            return this;
        }

        public bool IsPlaying() => _playing && !Killed;

        public void Restart()
        {
            Rewind();
            _loopsDone = 0;
            _playing = true;
        }

        public void Kill() => Killed = true;

        /// <summary>Jumps to the end, firing what lies on the way; an endless loop has no end.</summary>
        public void Complete()
        {
            if (Killed || _done || _loops < 0) return;
            Goto(Duration);
            Finish();
        }

        internal void Advance(float deltaTime)
        {
            if (!IsPlaying()) return;
            var time = _elapsed + deltaTime;
            while (true)
            {
                Goto(Math.Min(time, Duration));
                if (time < Duration) return;
                time -= Duration;
                if (_loops >= 0 && ++_loopsDone >= _loops)
                {
                    Finish();
                    return;
                }
                if (Duration <= 0) return;
                Rewind();
            }
        }

        private void Finish()
        {
            _playing = false;
            End();
            if (_autoKill) Killed = true;
        }

        internal bool Done => _done;

        internal void End()
        {
            _done = true;
            _onComplete?.Invoke();
        }

        /// <summary>Moves to a time within the current pass, starting the tween on its first move.</summary>
        internal virtual void Goto(float time)
        {
            if (!_begun)
            {
                _begun = true;
                _capture?.Invoke();
                _onStart?.Invoke();
            }
            _elapsed = time;
            if (_apply != null && _target != null) _apply(Duration > 0 ? time / Duration : 1f);
        }

        internal virtual void Rewind()
        {
            _begun = _done = false;
            _elapsed = 0;
        }
    }

    /// <summary>Appended tweens play one after another, each starting and completing as the sequence passes it.</summary>
    public class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween)> _steps = new List<(float, Tween)>();

        internal Sequence() : base(null, 0f, null, null)
        {
        }

        public Sequence Append(Tween tween)
        {
            tween.Nested = true;
            _steps.Add((Duration, tween));
            Duration += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        internal override void Goto(float time)
        {
            base.Goto(time);
            foreach (var (at, tween) in _steps.Where(s => time >= s.At && !s.Tween.Done))
            {
                tween.Goto(Math.Min(time - at, tween.Duration));
                if (time - at >= tween.Duration) tween.End();
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            _steps.ForEach(s => s.Tween.Rewind());
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static Updater _updater;

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween tween)
        {
            if (_updater == null)
            {
                // A new scene: the old one's tweens went with its objects.
                Tweens.Clear();
                _updater = new GameObject("[DOTween]").AddComponent<Updater>();
            }
            Tweens.Add(tween);
        }

        private class Updater : MonoBehaviour
        {
            private void Update()
            {
                Tweens.RemoveAll(t => t.Killed || t.Nested);
                foreach (var tween in Tweens.ToList()) tween.Advance(Time.deltaTime);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            var from = default(Vector3);
            return new Tween(transform, duration, () => from = transform.position, p => transform.position = from + (endValue - from) * p);
        }

        /// <summary>Moves in a straight line while the height follows numJumps arcs of jumpPower.</summary>
        public static Tween DOJump(this Transform transform, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var from = default(Vector3);
            return new Tween(transform, duration, () => from = transform.position, p => transform.position =
                from + (endValue - from) * p + new Vector3(0, jumpPower * (float) Math.Abs(Math.Sin(Math.PI * numJumps * p))));
        }

        public static Tween DOLocalMoveX(this Transform transform, float endValue, float duration)
        {
            var from = 0f;
            return new Tween(transform, duration, () => from = transform.localPosition.x,
                p => transform.localPosition = new Vector3(from + (endValue - from) * p, transform.localPosition.y, transform.localPosition.z));
        }

        public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            var from = 0f;
            return new Tween(transform, duration, () => from = transform.localPosition.y,
                p => transform.localPosition = new Vector3(transform.localPosition.x, from + (endValue - from) * p, transform.localPosition.z));
        }

        public static Tween DOFade(this AudioSource source, float endValue, float duration)
        {
            var from = 0f;
            return new Tween(source, duration, () => from = source.volume, p => source.volume = from + (endValue - from) * p);
        }
    }
}
