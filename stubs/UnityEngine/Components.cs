// Stand-in for the Unity engine's built-in components and assets (UnityEngine, UnityEngine.Audio,
// UnityEngine.Tilemaps, UnityEngine.UI): plain state that the game sets and the host reads. Nothing
// is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the last trigger. A clip listed in Clips under a trigger ends after its length and then
    /// sends its end event by name to the object's scripts, as an animation event does.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, (float Length, string EndEvent)> Clips = new Dictionary<string, (float, string)>();
        private float _eventAt;
        private string _event;

        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            if (!Clips.TryGetValue(name, out var clip)) return;
            (_eventAt, _event) = (Time.time + clip.Length, clip.EndEvent);
        }

        private void Update()
        {
            if (_event == null || Time.time < _eventAt) return;
            var message = _event;
            _event = null;
            foreach (var behaviour in gameObject.Components.OfType<Behaviour>().ToList()) Engine.Send(behaviour, message);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
        public bool LoadAudioData() => true;
    }

    /// <summary>Plays nothing: a clip is "playing" from Play until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    /// <summary>A box of the given size centred on the object's position.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            var (a, b) = (transform.position, other.transform.position);
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) => gameObject = other.gameObject;
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public class Grid : Component
    {
        public Vector3 cellSize = new Vector3(1, 1);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    /// <summary>
    /// Tiles by cell, inside bounds (origin and size). Setting tiles outside the bounds grows them;
    /// CompressBounds shrinks them to the tiles held; ResizeBounds drops the tiles outside them.
    /// </summary>
    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();
        public Vector3Int origin;
        public Vector3Int size;

        public Grid layoutGrid => GetComponentInParent<Grid>();

        public TileBase GetTile(Vector3Int position) => _tiles.TryGetValue(position, out var tile) ? tile : null;

        public void ClearAllTiles() => _tiles.Clear();

        public void SetTilesBlock(BoundsInt block, TileBase[] tiles)
        {
            var i = 0;
            for (var z = 0; z < block.size.z; z++)
            for (var y = 0; y < block.size.y; y++)
            for (var x = 0; x < block.size.x; x++, i++)
            {
                var cell = new Vector3Int(block.position.x + x, block.position.y + y, block.position.z + z);
                if (tiles[i] == null) _tiles.Remove(cell);
                else _tiles[cell] = tiles[i];
            }
            if (!tiles.Any(t => t != null)) return;
            var corners = new List<Vector3Int> { block.position, Max(block.position, block.size) };
            if (size.x * size.y * size.z > 0) corners.AddRange(new[] { origin, Max(origin, size) });
            Fit(corners);
        }

        public void CompressBounds() => Fit(_tiles.Keys.SelectMany(c => new[] { c, Max(c, new Vector3Int(1, 1, 1)) }).ToList());

        public void ResizeBounds()
        {
            foreach (var cell in _tiles.Keys.Where(c => c.x < origin.x || c.y < origin.y || c.z < origin.z
                         || c.x >= origin.x + size.x || c.y >= origin.y + size.y || c.z >= origin.z + size.z).ToList())
                _tiles.Remove(cell);
        }

        private static Vector3Int Max(Vector3Int position, Vector3Int extent) =>
            new Vector3Int(position.x + extent.x, position.y + extent.y, position.z + extent.z);

        private void Fit(List<Vector3Int> list)
        {
            if (list.Count == 0)
            {
                origin = size = new Vector3Int(0, 0, 0);
                return;
            }
            origin = new Vector3Int(list.Min(c => c.x), list.Min(c => c.y), list.Min(c => c.z));
            size = new Vector3Int(list.Max(c => c.x) - origin.x, list.Max(c => c.y) - origin.y, list.Max(c => c.z) - origin.z);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Setting value to a new one calls onValueChanged, as Unity's slider does.</summary>
    public class Slider : Behaviour
    {
        private float _value;
        public Action<float> onValueChanged;

        public float value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}
