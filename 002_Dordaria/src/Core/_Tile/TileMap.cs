/*
 * Builds a playable map from a prefab. The prefab stores its tiles as a flat list plus its
 * dimensions; Deserialize rebuilds the 2D array, and LoadTileMap replaces each entry with an
 * initialised instance placed at its grid position and then sets up the objective.
 * Tile_Transformation swaps one cell for a tile of another type, moving its piece and
 * registrations over, and hands the visible swap to the animation queue.
 */
using Dordaria.Core._Objective;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Core._Tile
{
    public class TileMap : MonoBehaviour
    {
        public const string General_Map = "General";
        public const string Test_Map = "Testmap";
        public const string Magic_Circle = "Magic_Circle";
        public static List<string> AllMapName = new List<string>() { General_Map };

        private Tile[,] tiles;
        [SerializeField]
        private List<Tile> tile_Serialized;
        /// <summary>
        /// 目标，胜利条件
        /// </summary>
        [SerializeField]
        private Grid_Objective objective;
        private bool inited = false;
        //存档属性
        [SerializeField]
        private int x;
        [SerializeField]
        private int y;

        /// <summary>
        /// Deserializes on first access, so the array is built from the serialized list even if no
        /// load method has run.
        /// </summary>
        public Tile[,] Tiles
        {
            get
            {
                if (!inited)
                {
                    Deserialize();
                }
                return tiles;
            }
        }

        public TileMap()
        {
        }

        public static TileMap LoadTileMap(string MapName, Transform parent)
        {
            try
            {
                TileMap tileMap = UnityEngine.Object.Instantiate(AssetBundleLoader.Current.LoadAsset<TileMap>("map_prefab", MapName) ?? AssetBundleLoader.Current.LoadAsset<TileMap>("map_prefab", General_Map), parent);
                tileMap.Deserialize();
                // Each array entry still refers to the prefab's tile. It is replaced by a fresh
                // instance that is initialised with its indices and placed at local position (i,
                // j), so cell [2,3] sits at (2, 3, 0).
                for (var i = 0; i < tileMap.tiles.GetLength(0); i++)
                {
                    for (var j = 0; j < tileMap.tiles.GetLength(1); j++)
                    {
                        var tile = GameObject.Instantiate(tileMap.tiles[i, j], tileMap.transform);
                        tile.Init(i, j);
                        tile.name += i.ToString() + "_" + j.ToString();
                        tileMap.Tiles[i, j] = tile;
                        tile.transform.localPosition = new Vector3(i, j, 0);
                    }
                }
                if (tileMap.objective != null)
                {
                    var oe = GameObject.Instantiate(tileMap.objective, tileMap.transform);
                    oe.Init();
                }
                return tileMap;
            }
            catch (Exception e)
            {
                // Any failure while loading is logged, and the method returns null instead of
                // throwing, so callers must handle a null map.
                CustomPrint.Q.print("#####加载地图时发生了错误#####");
                CustomPrint.Q.print("加载空白地图");
                CustomPrint.Q.print(e);
                return null;
            }
        }

        //地图序列化方法

        public void Serialize()
        {
            // Tiles are stored in i-major order: for a 2 by 3 grid, list index 4 holds tiles[1,1].
            this.x = tiles.GetLength(0);
            this.y = tiles.GetLength(1);
            tile_Serialized = new List<Tile>();
            for (var i = 0; i < tiles.GetLength(0); i++)
            {
                for (var j = 0; j < tiles.GetLength(1); j++)
                {
                    tile_Serialized.Add(tiles[i, j]);
                }
            }
        }

        public void Deserialize()
        {
            inited = true;
            // Reads back in the same order as Serialize, taking tile_Serialized[i * y + j], so the
            // list needs at least x * y entries.
            tiles = new Tile[x, y];
            var step = 0;
            for (var i = 0; i < x; i++)
            {
                for (var j = 0; j < y; j++)
                {
                    tiles[i, j] = tile_Serialized[step++];
                }
            }
        }
        public void Tile_Transformation(int x, int y, string tileType)
        {
            var oldt = Tiles[x, y];
            var p = oldt.Piece;
            // The piece is detached and the old tile unregistered before the replacement is
            // created. This stops the old tile from reacting to events and leaves the piece owned
            // only by the new tile.
            oldt.Piece = null;
            oldt.DisRegister();
            var newt = Tile.CreateTile(tileType, x, y, oldt.transform.parent);
            newt.Init(x, y);
            newt.name += x.ToString() + "_" + y.ToString();
            newt.Piece = p;
            Tiles[x, y] = newt;
            // The visible swap runs later as a coroutine handed to Performance.Adds; the logical
            // swap above is already complete at this point.
            Animation.UIAnimation.Performance.Adds(PTile_Transformation(x, y, p, newt, oldt));
        }
        private IEnumerator PTile_Transformation(int x, int y, Piece p, Tile newt, Tile oldt)
        {
            // The tile may have had no piece; then only the tiles are updated.
            if (p != null)
            {
                p.transform.SetParent(newt.transform);
                p.transform.localPosition = Vector3.zero;
            }
            newt.transform.localPosition = new Vector3(x, y, 0);
            newt.transform.localPosition = new Vector3(x, y, 0);
            Destroy(oldt.gameObject);
            yield return null;
            // Cleared after one frame, once the old tile has been destroyed and the piece
            // reparented.
            Animation.UIAnimation.Performance.Performing = false;
        }
    }
}
