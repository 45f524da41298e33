/*
 * Turns a collider's world-space bounding box into a screen rectangle in GUI coordinates. It
 * projects the box's eight corners through a camera and takes the smallest rectangle that encloses
 * them.
 */
using UnityEngine;

public static class ColliderExtensions
{
    public static Rect ToScreenSpace(this Collider collider, Camera camera)
    {
        Vector3 center = collider.bounds.center;
        Vector3 extents = collider.bounds.extents;
        // The eight corners are every combination of center plus or minus extents on each axis.
        Vector2[] screenPointsArray =
        {
            WorldToGUIPoint(new Vector3(center.x - extents.x, center.y - extents.y,
                                        center.z - extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x + extents.x, center.y - extents.y,
                                        center.z - extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x - extents.x, center.y - extents.y,
                                        center.z + extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x + extents.x, center.y - extents.y,
                                        center.z + extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x - extents.x, center.y + extents.y,
                                        center.z - extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x + extents.x, center.y + extents.y,
                                        center.z - extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x - extents.x, center.y + extents.y,
                                        center.z + extents.z), camera),
            WorldToGUIPoint(new Vector3(center.x + extents.x, center.y + extents.y,
                                        center.z + extents.z), camera)
        };
        Vector2 min = screenPointsArray[0];
        Vector2 max = screenPointsArray[0];
        // Element-wise min and max over all corners give the rectangle's top-left and bottom-right
        // corners in GUI coordinates.
        foreach (Vector2 vector in screenPointsArray)
        {
            min = Vector2.Min(min, vector);
            max = Vector2.Max(max, vector);
        }

        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    public static Vector2 WorldToGUIPoint(Vector3 world, Camera camera)
    {
        // The Vector3 result converts to Vector2, which drops the depth value.
        Vector2 screenPoint = camera.WorldToScreenPoint(world);
        // Screen space counts y upward from the bottom and GUI space downward from the top: with
        // Screen.height 1080, a screen y of 100 becomes 980.
        screenPoint.y = Screen.height - screenPoint.y;
        return screenPoint;
    }
}
