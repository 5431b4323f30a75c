// Stand-in for Unity's Tilemaps and the 2D Tilemap Extras' RuleTile (see README).
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// Tiles are kept in a dictionary by cell, and cells map to world positions on a fixed 1.6-unit
    /// grid rather than Unity's Grid cell size.
    /// </summary>
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    /// <summary>Cells of 1.6 units counted from the tilemap's position.</summary>
    public class Tilemap : Component
    {
        public const float CellSize = 1.6f;
        readonly Dictionary<Vector3Int, TileBase> m_tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) m_tiles.Remove(position);
            else m_tiles[position] = tile;
        }
        public TileBase GetTile(Vector3Int position) => m_tiles.TryGetValue(position, out TileBase t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * CellSize, cell.y * CellSize, 0);
        public Vector3Int WorldToCell(Vector3 world)
        {
            Vector3 p = world - transform.position;
            return new Vector3Int(Mathf.FloorToInt(p.x / CellSize + 1e-4f), Mathf.FloorToInt(p.y / CellSize + 1e-4f), 0);
        }
    }
}

namespace UnityEngine
{
    public class RuleTile : TileBase
    {
        public Sprite m_DefaultSprite;
    }
}
