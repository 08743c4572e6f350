// Stand-in for UnityEngine.Camera (Unity 4): nothing is drawn, but a camera keeps its settings and
// does the real perspective maths from its transform (position and rotation; scale is ignored, the
// view looks along the transform's forward) over the whole screen (Screen.width × Screen.height):
// screen and viewport points to rays and back. `fieldOfView` is the vertical angle in degrees.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _fieldOfView = 60f;
        private float _nearClipPlane = 0.3f;
        private float _farClipPlane = 1000f;
        private float _depth;
        private int _cullingMask = -1;
        private float _aspect = -1f;

        public Camera()
        {
            Physics.MarkCollidersDirty();
        }

        protected internal override void OnCloned()
        {
            base.OnCloned();
            Physics.MarkCollidersDirty();
        }

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                List<Camera> all = Physics.SceneCameras();
                for (int i = 0; i < all.Count; i++)
                {
                    Camera c = all[i];
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Every enabled camera on an active object.
        /// </summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> all = Physics.SceneCameras();
                List<Camera> found = new List<Camera>();
                for (int i = 0; i < all.Count; i++)
                {
                    Camera c = all[i];
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                    {
                        found.Add(c);
                    }
                }
                return found.ToArray();
            }
        }

        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        public float depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        /// <summary>
        /// Width over height: the screen's, unless set (ResetAspect goes back to the screen's).
        /// </summary>
        public float aspect
        {
            get
            {
                if (_aspect > 0f)
                {
                    return _aspect;
                }
                int w = Screen.width;
                int h = Screen.height;
                return h > 0 && w > 0 ? (float)w / h : 1f;
            }
            set { _aspect = value; }
        }

        private float TanHalfFov()
        {
            return (float)Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>
        /// Camera-space point (x right, y up, z forward) for a viewport point and a depth.
        /// </summary>
        private Vector3 ViewportToCamera(Vector3 viewport, float z)
        {
            float tan = TanHalfFov();
            return new Vector3((viewport.x * 2f - 1f) * tan * aspect * z, (viewport.y * 2f - 1f) * tan * z, z);
        }

        /// <summary>
        /// The ray from the camera through a viewport point (0..1 each way), starting on the near
        /// plane.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            Vector3 onNear = ViewportToCamera(position, _nearClipPlane);
            Vector3 origin = t.position + rot * onNear;
            Vector3 dir = (rot * onNear).normalized;
            return new Ray(origin, dir);
        }

        /// <summary>
        /// The ray from the camera through a screen pixel (z is ignored).
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            float w = Math.Max(1, Screen.width);
            float h = Math.Max(1, Screen.height);
            return new Vector3(position.x / w, position.y / h, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        /// <summary>
        /// Viewport x and y (0..1 across the view) of a world point, z its distance in front of the
        /// camera along its forward axis.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = local.z;
            float tan = TanHalfFov();
            float div = Math.Abs(z) < 1e-7f ? 1e-7f : z;
            float x = local.x / (div * tan * aspect);
            float y = local.y / (div * tan);
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, z);
        }

        /// <summary>
        /// Screen pixel x and y (from the bottom left) of a world point, z its distance in front of
        /// the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }
    }
}
