// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera looking down +z.
// The conversions use the camera's world position, orthographicSize and the screen of
// Screen.width x Screen.height pixels (the camera's rotation is not taken into account).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> Cameras = new List<Camera>();

        public float orthographicSize = 5f;

        public float nearClipPlane = 0.3f;

        static Camera()
        {
            Engine.Resetting += () => Cameras.Clear();
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                for (int i = Cameras.Count - 1; i >= 0; i--)
                {
                    if (Cameras[i] == null)
                    {
                        Cameras.RemoveAt(i);
                    }
                }
                foreach (Camera camera in Cameras)
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always the full screen width here, unlike Unity, where pixelWidth follows the camera's
        /// viewport rect.
        /// </summary>
        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>
        /// Read-only here and tied to the screen ratio (1 when the height is 0), while Unity lets a
        /// script set Camera.aspect.
        /// </summary>
        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                (position.x - eye.x + halfWidth) / (2f * halfWidth),
                (position.y - eye.y + halfHeight) / (2f * halfHeight),
                position.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                eye.x + (position.x * 2f - 1f) * halfWidth,
                eye.y + (position.y * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }

        private void Awake()
        {
            Register();
        }

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Cameras.Remove(this);
        }

        private void Register()
        {
            if (!Cameras.Contains(this))
            {
                Cameras.Add(this);
            }
        }
    }
}
