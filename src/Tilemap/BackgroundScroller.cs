/*
 * Fills each new column with a single background tile, cycling through the theme's tiles in order.
 */
using UnityEngine.Tilemaps;
using PelviDor.Dribbling.Scripts.Theme;

namespace PelviDor.Dribbling.Scripts.Tilemap
{
    public class BackgroundScroller : BaseTilemapScroller
    {
        private int _lastTileUsed = -1;

        protected override TileBase[] GetTilesForTheme(Theme.Theme theme)
        {
            // Starting from -1 makes the first column use index 0, so with three tiles the columns
            // go 0, 1, 2, 0. An empty BackgroundTiles makes the modulo throw.
            _lastTileUsed = (_lastTileUsed + 1) % theme.BackgroundTiles.Length;

            var length = Tilemap.size.y;
            var tiles = new TileBase[length];
            for (var i = 0; i < length; ++i)
            {
                tiles[i] = theme.BackgroundTiles[_lastTileUsed];
            }

            return tiles;
        }
    }
}
