// Stand-in for the Spine runtime (Spine, Spine.Unity), a skeletal animation renderer: plain. It draws
// nothing; it keeps the current and queued animation of each track and the skeleton's attachments.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) => Name = name;
        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        internal float Time;
    }

    /// <summary>Every animation lasts Duration seconds; a queued one starts when the current one has played that long.</summary>
    public class AnimationState
    {
        private const float Duration = 0.5f;
        private readonly Dictionary<int, TrackEntry> _current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> _queued = new Dictionary<int, Queue<TrackEntry>>();

        public TrackEntry GetCurrent(int trackIndex) => _current.TryGetValue(trackIndex, out var entry) ? entry : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue(trackIndex).Clear();
            return _current[trackIndex] = new TrackEntry { Animation = new Animation(animationName) };
        }

        /// <summary>
        /// Loop and delay are ignored here. In Spine a queued entry starts after its delay; in this
        /// stub it starts after a fixed half second.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (GetCurrent(trackIndex) == null) return SetAnimation(trackIndex, animationName, loop);
            var entry = new TrackEntry { Animation = new Animation(animationName) };
            Queue(trackIndex).Enqueue(entry);
            return entry;
        }

        /// <summary>
        /// The mix duration is ignored; Spine mixes the track out over it.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, "<empty>", false);

        private Queue<TrackEntry> Queue(int trackIndex) =>
            _queued.TryGetValue(trackIndex, out var queue) ? queue : _queued[trackIndex] = new Queue<TrackEntry>();

        internal void Update(float deltaTime)
        {
            foreach (var (track, entry) in _current.ToList())
            {
                entry.Time += deltaTime;
                if (entry.Time >= Duration && Queue(track).Count > 0) _current[track] = Queue(track).Dequeue();
            }
        }
    }

    /// <summary>Attachments by slot; the setup pose is the one the host gives the skeleton.</summary>
    public class Skeleton
    {
        public readonly Dictionary<string, string> SetupPose = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Attachments = new Dictionary<string, string>();

        public void SetAttachment(string slotName, string attachmentName) => Attachments[slotName] = attachmentName;

        public void SetSlotsToSetupPose()
        {
            Attachments.Clear();
            foreach (var (slot, attachment) in SetupPose) Attachments[slot] = attachment;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState AnimationState = new AnimationState();
        public Skeleton skeleton = new Skeleton();

        private void Update() => AnimationState.Update(UnityEngine.Time.deltaTime);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlotAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachmentAttribute : PropertyAttribute
    {
        public bool currentSkinOnly;
        public string slotField;
    }
}
