/*
 * Keeps a strip of tilemap columns ahead of the player. GenerateInitialTilemap lays down InitSize
 * columns from InitOrigin. After StartGame, a coroutine checks the player's column every 0.8
 * seconds, adds columns on the right and clears as many on the left. Subclasses supply each
 * column's tiles through GetTilesForTheme, fed by a replaceable theme provider. _firstCell counts
 * the cleared columns and links the two ends; only GenerateInitialTilemap resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using PelviDor.Dribbling.Scripts.Game;

namespace PelviDor.Dribbling.Scripts.Tilemap
{
    /// <summary>
    /// ExecuteInEditMode makes Awake run in the editor too, so the cached references exist outside
    /// play mode.
    /// </summary>
    [ExecuteInEditMode]
    public abstract class BaseTilemapScroller : MonoBehaviour
    {
        /// <summary>
        /// Column of nulls sized in Awake from the tilemap's height; writing it clears a column, so
        /// its length must match the height used for new columns.
        /// </summary>
        private TileBase[] _clearBlock;
        private int _firstCell;
        private Grid _grid;

        /// <summary>
        /// Defaults to the current theme from GameService; the public setter lets another source
        /// supply it.
        /// </summary>
        private Func<Theme.Theme> _themeProvider = DefaultThemeProvider;

        public Vector3Int InitOrigin = new Vector3Int(-2, -3, 0);
        public Vector3Int InitSize = new Vector3Int(7, 5, 1);
        public int RowsToGenerateAtOnce = 1;
        protected UnityEngine.Tilemaps.Tilemap Tilemap { get; private set; }

        public Func<Theme.Theme> ThemeProvider
        {
            private get => _themeProvider;
            set => _themeProvider = value;
        }

        private void Awake()
        {
            Tilemap = GetComponent<UnityEngine.Tilemaps.Tilemap>();
            _grid = Tilemap.layoutGrid;
            _clearBlock = new TileBase[Tilemap.size.y];
        }

        private static Theme.Theme DefaultThemeProvider()
        {
            return GameService.Instance.GetCurrentTheme();
        }

        private IEnumerator UpdateTilemap()
        {
            var waitForSeconds = new WaitForSeconds(.8f);
            while (true)
            {
                var playerPosition = GameService.Instance.GetPlayerPosition();
                // Example: cell width 1 and player x 3.2 give column 4; with _firstCell 2 and
                // RowsToGenerateAtOnce 1, 4 > 3, so one column is added. At most
                // RowsToGenerateAtOnce columns are added per tick.
                if (Mathf.CeilToInt(playerPosition.x / _grid.cellSize.x) > _firstCell + RowsToGenerateAtOnce)
                {
                    for (var i = 0; i < RowsToGenerateAtOnce; ++i)
                    {
                        MoveTilemapRight(GetTilesForCurrentTheme);
                    }
                }

                yield return waitForSeconds;
            }
        }

        private void MoveTilemapRight(Func<TileBase[]> tilesGenerator)
        {
            var blockSize = new Vector3Int(1, Tilemap.size.y, Tilemap.size.z);
            // The new column goes just past the current right edge: with InitOrigin x -2 and
            // InitSize x 7, the first write lands at x 5.
            var position = new Vector3Int(Tilemap.size.x + Tilemap.origin.x, Tilemap.origin.y, 0);
            Tilemap.SetTilesBlock(new BoundsInt(position, blockSize), tilesGenerator());
            // The leftmost column still holding tiles: the first call clears x -2, and
            // incrementing _firstCell moves the next clear one column further right.
            var clearPosition = new Vector3Int(Tilemap.origin.x + _firstCell, Tilemap.origin.y, Tilemap.origin.z);

            Tilemap.ResizeBounds();
            Tilemap.SetTilesBlock(new BoundsInt(clearPosition, blockSize), _clearBlock);
            _firstCell++;
        }

        public void CleanTilemap()
        {
            Tilemap.ClearAllTiles();
            Tilemap.CompressBounds();
        }

        public void GenerateInitialTilemap()
        {
            GenerateInitialTilemap(GetTilesForCurrentTheme);
        }

        private void GenerateInitialTilemap(Func<TileBase[]> tilesGenerator)
        {
            // Resetting _firstCell keeps the scroll check and the clearing in step with the fresh
            // layout.
            _firstCell = 0;
            Tilemap.ClearAllTiles();
            Tilemap.CompressBounds();
            Tilemap.origin = InitOrigin;
            Tilemap.size = InitSize;

            var blockSize = new Vector3Int(1, Tilemap.size.y, Tilemap.size.z);
            // The generator runs once per column, so per-column state in a subclass, such as the
            // background cycle, advances InitSize.x times.
            for (var i = 0; i < Tilemap.size.x; ++i)
            {
                var position = new Vector3Int(Tilemap.origin.x + i, Tilemap.origin.y, 0);
                Tilemap.SetTilesBlock(new BoundsInt(position, blockSize), tilesGenerator());
            }

            Tilemap.ResizeBounds();
        }

        private TileBase[] GetTilesForCurrentTheme()
        {
            return GetTilesForTheme(ThemeProvider());
        }


        protected abstract TileBase[] GetTilesForTheme(Theme.Theme theme);

        protected static TileBase RandomTile(IList<TileBase> tiles)
        {
            // Int Range excludes the maximum, giving an index from 0 to Count - 1; an empty list
            // yields index 0 and throws.
            return tiles[UnityEngine.Random.Range(0, tiles.Count)];
        }

        /// <summary>
        /// Calling this again without EndGame starts a second checking loop.
        /// </summary>
        public void StartGame()
        {
            StartCoroutine(UpdateTilemap());
        }

        public void EndGame()
        {
            StopAllCoroutines();
        }
    }
}
