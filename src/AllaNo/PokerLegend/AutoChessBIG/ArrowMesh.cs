using UnityEngine;

/// <summary>
/// The arrow drawn while a card is dragged in auto-chess: a curve from where the drag began to the pointer,
/// on the front UI canvas. One arrow serves all drags.
/// </summary>
public class ArrowMesh : MonoBehaviour
{
    private const int Segments = 16;
    private const float Bend = 0.3f;

    private static ArrowMesh _instance;

    private LineRenderer _line;
    private Vector3 _start;

    public static ArrowMesh Instence()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("ArrowMesh");
            GameObject canvas = GameObject.Find("FrontUICanvas");
            if (canvas != null)
            {
                go.transform.SetParent(canvas.transform, false);
            }
            _instance = go.AddComponent<ArrowMesh>();
            _instance._line = go.AddComponent<LineRenderer>();
            _instance._line.positionCount = Segments + 1;
            go.SetActive(false);
        }
        return _instance;
    }

    /// <summary>
    /// The world position the arrow starts from.
    /// </summary>
    public void init(Vector3 start)
    {
        _start = start;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UpdatePosition();
    }

    public void Hidden()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Bends the arrow from its start to the pointer: a curve bowed upwards by a part of its length.
    /// </summary>
    public void UpdatePosition()
    {
        Vector3 end = PointerPosition();
        Vector3 control = (_start + end) * 0.5f + Vector3.up * ((end - _start).magnitude * Bend);
        for (int i = 0; i <= Segments; i++)
        {
            float t = (float)i / Segments;
            float u = 1f - t;
            _line.SetPosition(i, u * u * _start + 2f * u * t * control + t * t * end);
        }
    }

    // The pointer in the world, at the depth of the arrow's start as the front UI camera sees it.
    private Vector3 PointerPosition()
    {
        Camera camera = APIGame.viewManager != null ? APIGame.viewManager.FrontUICamera : null;
        if (camera == null)
        {
            return _start;
        }
        Vector3 screen = Input.mousePosition;
        screen.z = camera.WorldToScreenPoint(_start).z;
        return camera.ScreenToWorldPoint(screen);
    }
}
