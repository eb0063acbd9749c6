/*
 * Builds each new lane column from random light and dark tiles that alternate upward, with a
 * random margin tile in the first cell.
 */
using UnityEngine.Tilemaps;
using PelviDor.Dribbling.Scripts.Theme;

namespace PelviDor.Dribbling.Scripts.Tilemap
{
    public class LaneScroller : BaseTilemapScroller
    {
        protected override TileBase[] GetTilesForTheme(Theme.Theme theme)
        {
            // The flag is local, so every column restarts the pattern and the stripes line up
            // across columns: for height 5 the column is margin, dark, light, dark, light.
            var lastUsedLight = true;

            var length = Tilemap.size.y;
            var tiles = new TileBase[length];
            for (var i = 0; i < length; ++i)
            {
                if (lastUsedLight)
                {
                    tiles[i] = RandomTile(theme.LigthTiles);
                }
                else
                {
                    tiles[i] = RandomTile(theme.DarkTiles);
                }

                lastUsedLight = !lastUsedLight;
            }

            tiles[0] = RandomTile(theme.MarginTiles);

            return tiles;
        }
    }
}
