// Stand-in for the Sprite Deformer package's Medvedya.SpriteDeformerTools (SpriteDeformer, SpriteDeformerStatic,
// SpritePoint; the package is not on this machine): keeps the points and the bounds of a deformed sprite and draws
// nothing. A sprite position runs 0..1 over the sprite; local positions put the sprite's centre at 0 with its size
// taken from Sprite.bounds.
using System.Collections.Generic;
using UnityEngine;

namespace Medvedya.SpriteDeformerTools
{
    public class SpritePoint
    {
        public Vector2 spritePosition;
        public Vector2 offset2d;
        public Color color = Color.white;

        public SpritePoint(float x, float y)
        {
            spritePosition = new Vector2(x, y);
        }
    }

    public class SpriteDeformer : MonoBehaviour
    {
        public Sprite sprite;
        public Material referenceMaterial;
        public Bounds bounds;
        public bool dirty_offset;
        public bool dirty_color;
        readonly List<SpritePoint> pointList = new List<SpritePoint>();

        public IEnumerable<SpritePoint> points => pointList;

        // The four corners of the sprite.
        public void SetRectanglePoints()
        {
            pointList.Clear();
            foreach (var c in new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) })
                pointList.Add(new SpritePoint(c.x, c.y));
            bounds = new Bounds(Vector3.zero, Size);
        }

        public void AddPoint(SpritePoint point, bool autoOffset)
        {
            pointList.Add(point);
            dirty_offset = true;
        }

        public Vector3 SpritePositionToLocal(Vector2 position)
        {
            Vector3 size = Size;
            return new Vector3((position.x - 0.5f) * size.x, (position.y - 0.5f) * size.y, 0);
        }

        public void UpdateMeshImmediate()
        {
            dirty_offset = false;
            dirty_color = false;
        }

        Vector3 Size => sprite != null ? sprite.bounds.size : Vector3.one;
    }

    public class SpriteDeformerStatic : SpriteDeformer
    {
    }
}
