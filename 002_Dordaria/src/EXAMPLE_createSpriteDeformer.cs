using UnityEngine;
using Medvedya.SpriteDeformerTools;

/// <summary>
/// A demonstration of how to manipulate the sprite deformer with scripting.
/// </summary>
public class EXAMPLE_createSpriteDeformer : MonoBehaviour
{
    // assign these variables to your sprite and matterial in the Unity editor
    public Sprite sprite;
    public Material material;
    SpriteDeformerStatic mySprite;
    SpritePoint centerPoint;

    void Start()
    {

        // create the sprite-deformer component
        mySprite = gameObject.AddComponent<SpriteDeformerStatic>();
        mySprite.sprite = sprite;
        mySprite.referenceMaterial = material;

        // this function is used to set the corners of the sprite
        // if I didn't call it then the deformation system would get unpredictable results if it tried to use them automatically
        mySprite.SetRectanglePoints();

        // create and add a single deformation point to the very middle of the sprite
        centerPoint = new SpritePoint(.5f, .5f);
        mySprite.AddPoint(centerPoint, false);

        // because we moved the center point - we need to stretch the 'bounds' of the sprite deformation to prevent the deformer from clipping the mesh
        // I opt to do it the simple way.. calculate the bounds of every point offset from the center
        Bounds bounds = mySprite.bounds;
        // This loop covers the corner points from SetRectanglePoints as well as the centre point.
        foreach (var point in mySprite.points)
        {
            bounds.Encapsulate(mySprite.SpritePositionToLocal(point.spritePosition));
        }
        mySprite.bounds = bounds;


        // this function is very important - it updates the deformation mesh to conform to new bounds, corner points, and other modifications
        // I opt for the 'immediate' version rather than sending an update-flag because that way we can prevent the sprite from flashing new colors on-startup
        // if you're going to let Update() handle the first mesh generation then don't forget to create the points in a blank or invisible state
        mySprite.UpdateMeshImmediate();
    }

    /// <summary>
    /// Update relies on Start having created mySprite and centerPoint, which Unity guarantees
    /// before the first Update.
    /// </summary>
    void Update()
    {
        // oscillate offset
        centerPoint.offset2d = new Vector2(Mathf.Cos(Time.time) * .3f, Mathf.Sin(Time.time) * .3f);
        // flag for the point cloud to be recalculated IN LATEUPDATE because we didn't freeze the bounds and the sprite offset may have grown
        mySprite.dirty_offset = true;

        // interpolate color
        float lerper = Mathf.PingPong(Time.time, 1);
        centerPoint.color = Color.Lerp(Color.blue, Color.red, lerper);
        // flag for the mesh to be recolored IN LATEUPDATE
        mySprite.dirty_color = true;
    }
}
