/*
 * Asset holding one visual theme: tile sets that the scrollers pick from for each column, plus a
 * music clip, created from the asset menu entry declared below.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace PelviDor.Dribbling.Scripts.Theme
{
    [CreateAssetMenu(fileName = "New Theme", menuName = "Dribbling/Theme", order = 1)]
    public class Theme : ScriptableObject
    {
        public TileBase[] BackgroundTiles;
        public TileBase[] DarkTiles;
        public TileBase[] LigthTiles;
        public TileBase[] MarginTiles;
        public AudioClip MusicClip;
    }
}
