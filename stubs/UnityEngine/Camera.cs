// Stand-in for UnityEngine.Camera (Unity 5 engine, absent here): nothing is drawn; screen and world points are mapped from its pose, field of view and the screen.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float? m_Aspect;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return m_Aspect ?? PixelWidth / PixelHeight; }
            set { m_Aspect = value; }
        }

        float PixelWidth { get { return rect.width * Screen.width; } }
        float PixelHeight { get { return rect.height * Screen.height; } }
        internal float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        // Screen x, y in pixels from the bottom left of the camera's rect; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * TanHalfFov, w = h * aspect;
            return new Vector3(rect.x * Screen.width + (p.x / w + 1f) * 0.5f * PixelWidth,
                rect.y * Screen.height + (p.y / h + 1f) * 0.5f * PixelHeight, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalfFov, w = h * aspect;
            float nx = (position.x - rect.x * Screen.width) / PixelWidth * 2f - 1f;
            float ny = (position.y - rect.y * Screen.height) / PixelHeight * 2f - 1f;
            return transform.position + transform.rotation * new Vector3(nx * w, ny * h, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
