// Stand-in for Unity's Camera and Screen: real perspective and orthographic projection from the camera's transform; the host sets the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public sealed class Screen
    {
        static int s_Width = 640, s_Height = 1136;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 326f; } }
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = -2;

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width; s_Height = height; fullScreen = fullscreen;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f, m_NearClip = 0.3f, m_FarClip = 1000f, m_OrthographicSize = 5f, m_Depth;
        [SerializeField] bool m_Orthographic;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        [SerializeField] float m_Aspect;
        [SerializeField] bool m_AspectSet;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = o as Camera;
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
                }
                return list.ToArray();
            }
        }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
        public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }

        // Width over height of the camera's pixel rect unless set.
        public float aspect
        {
            get { if (m_AspectSet) return m_Aspect; float h = pixelHeight; return h > 0f ? pixelWidth / h : 1f; }
            set { m_Aspect = value; m_AspectSet = true; }
        }
        public void ResetAspect() { m_AspectSet = false; }

        // Half the view's width and height at a distance along the camera's forward axis.
        void HalfExtents(float distance, out float hx, out float hy)
        {
            hy = m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            hx = hy * aspect;
        }

        Vector3 CameraToWorld(Vector3 v) { return transform.position + transform.rotation * v; }
        Vector3 WorldToCamera(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position); }

        // Viewport: (0,0) bottom left, (1,1) top right, z the distance along the camera's forward axis.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hx, hy;
            HalfExtents(position.z, out hx, out hy);
            return CameraToWorld(new Vector3((position.x * 2f - 1f) * hx, (position.y * 2f - 1f) * hy, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = WorldToCamera(position);
            float hx, hy;
            HalfExtents(v.z, out hx, out hy);
            return new Vector3(v.x / (2f * hx) + 0.5f, v.y / (2f * hy) + 0.5f, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(position.x * r.width + r.x, position.y * r.height + r.y, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        // The ray starts on the near plane; perspective rays leave the camera's position, orthographic ones run along forward.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClip));
            Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
