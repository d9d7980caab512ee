// Stand-in for publicTools: layer and tag setting over a hierarchy, and world-to-canvas position conversion.
using UnityEngine;

namespace publicTools
{
    public static class PublicTools
    {
        public const string NORMAL_TAG_NAME = "Untagged";

        // Sets the layer of the object and of all its descendants.
        public static void SetLayer(GameObject go, int layer)
        {
            if (go == null)
            {
                return;
            }
            go.layer = layer;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                SetLayer(t.GetChild(i).gameObject, layer);
            }
        }

        // Sets the tag of the object and of all its descendants.
        public static void SetTag(GameObject go, string tag)
        {
            if (go == null)
            {
                return;
            }
            go.tag = tag;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                SetTag(t.GetChild(i).gameObject, tag);
            }
        }

        // The position, relative to the canvas centre, at which the camera shows the world point; canvasSize is the canvas's size.
        // Without a camera (a screen-space overlay canvas) the point is already in screen pixels.
        public static Vector2 WorldPositionToCanvasPosition(Camera camera, Vector2 canvasSize, Vector3 worldPosition)
        {
            Vector3 viewport;
            if (camera != null)
            {
                viewport = camera.WorldToViewportPoint(worldPosition);
            }
            else
            {
                viewport = new Vector3(worldPosition.x / Screen.width, worldPosition.y / Screen.height, 0f);
            }
            return new Vector2((viewport.x - 0.5f) * canvasSize.x, (viewport.y - 0.5f) * canvasSize.y);
        }
    }
}
