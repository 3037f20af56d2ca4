// Stand-in for the Unity engine (not Unity's code): the orthographic camera and Camera.main.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static List<Camera> cameras = new List<Camera>();

        public float orthographicSize = 5f;

        public Camera()
        {
            cameras.Add(this);
        }

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                foreach (Camera c in cameras)
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Screen pixels from world units: the camera looks along +z at its position, orthographicSize
        // is half the view's height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            return new Vector3((position.x - eye.x) * pixelsPerUnit + Screen.width / 2f,
                (position.y - eye.y) * pixelsPerUnit + Screen.height / 2f, position.z - eye.z);
        }

        internal static void ResetState()
        {
            cameras.Clear();
        }
    }
}
