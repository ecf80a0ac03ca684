// Stand-in for the Unity engine (UnityEngine): Camera (nothing is drawn; it turns screen points
// into rays) and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool isOrthoGraphic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        private float _aspect;

        // The screen's width over height unless set.
        public float aspect
        {
            get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (GameObject go in Scene.LiveObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        cameras.Add(c);
                    }
                }
                return cameras.ToArray();
            }
        }

        /// <summary>
        /// A perspective ray starts at the camera's position here, whereas Unity starts it on the
        /// near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1;
            float ny = position.y / Screen.height * 2 - 1;
            Quaternion r = transform.rotation;
            if (isOrthoGraphic)
            {
                Vector3 offset = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0);
                return new Ray(transform.position + r * offset, r * Vector3.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, r * new Vector3(nx * tan * aspect, ny * tan, 1));
        }

        // The host's side: where a world point shows on the screen of an orthographic camera.
        internal Vector2 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector2((local.x / (orthographicSize * aspect) + 1) * Screen.width / 2,
                (local.y / orthographicSize + 1) * Screen.height / 2);
        }
    }

    public static class Screen
    {
        public static int width { get { return Host._screenWidth; } }
        public static int height { get { return Host._screenHeight; } }
    }
}
