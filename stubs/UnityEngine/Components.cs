// Stand-in for the Unity engine, not the engine: the components that the scripts use. Nothing is
// drawn and nothing is simulated: sprites, colours and velocities are only held.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) => this.gameObject = gameObject;
        public GameObject gameObject { get; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        /// <summary>An active box collider on a layer in the mask whose box the circle touches, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (BoxCollider2D box in Engine.FindAll<BoxCollider2D>())
            {
                Vector3 centre = box.transform.position;
                // Only box colliders are tested, at their offset and size with rotation and scale
                // ignored, unlike Unity, which tests every 2D collider shape against the circle.
                float dx = Math.Max(Math.Abs(point.x - centre.x - box.offset.x) - box.size.x / 2, 0);
                float dy = Math.Max(Math.Abs(point.y - centre.y - box.offset.y) - box.size.y / 2, 0);
                if ((layerMask & 1 << box.gameObject.layer) != 0 && dx * dx + dy * dy <= radius * radius)
                {
                    return box;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> cells = new Dictionary<Vector3Int, TileBase>();

        public TileBase GetTile(Vector3Int position) => cells.TryGetValue(position, out TileBase tile) ? tile : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) cells.Remove(position);
            else cells[position] = tile;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color selectedColor;
    }

    public class Button : Component
    {
        public ColorBlock colors;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
