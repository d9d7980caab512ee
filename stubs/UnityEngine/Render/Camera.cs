// Stand-in for UnityEngine: a camera holds its settings and maps points with an orthographic projection over the screen (or its target texture); it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the height of the view in world units, Unity's default for a new camera.
        private float _orthographicSize = 5f;
        private float _aspect = -1f;

        public Camera()
        {
            cullingMask = -1;
        }

        public int cullingMask { get; set; }

        public RenderTexture targetTexture { get; set; }

        // Width over height of the view: the value set, else that of the target (texture or screen).
        public float aspect
        {
            get
            {
                if (_aspect > 0f)
                {
                    return _aspect;
                }
                int h = PixelHeight();
                return h > 0 ? (float)PixelWidth() / h : 1f;
            }
            set { _aspect = value; }
        }

        // Draws into targetTexture in Unity; nothing is drawn in the stand-in.
        public void Render()
        {
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfHeight = _orthographicSize;
            float halfWidth = _orthographicSize * aspect;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = _orthographicSize;
            float halfWidth = _orthographicSize * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * PixelWidth(), viewport.y * PixelHeight(), viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            int w = PixelWidth();
            int h = PixelHeight();
            Vector3 viewport = new Vector3(w > 0 ? position.x / w : 0f, h > 0 ? position.y / h : 0f, position.z);
            return ViewportToWorldPoint(viewport);
        }

        private int PixelWidth()
        {
            return targetTexture != null ? targetTexture.width : Screen.width;
        }

        private int PixelHeight()
        {
            return targetTexture != null ? targetTexture.height : Screen.height;
        }
    }
}
