// Stand-in for UnityEngine's Camera: keeps its settings and maps between screen and world with a plain perspective
// or orthographic model over the whole screen (the camera's scale is ignored); nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // The first enabled camera, on an active object, tagged MainCamera; null when there is none.
        public static Camera main
        {
            get
            {
                foreach (Camera c in SceneQuery.Active<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Half the view's height at the given distance in front of the camera.
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3(
                (position.x / pixelWidth * 2f - 1f) * h * aspect,
                (position.y / pixelHeight * 2f - 1f) * h,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // The result's z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            }
            return new Vector3(
                (local.x / (h * aspect) + 1f) * 0.5f * pixelWidth,
                (local.y / h + 1f) * 0.5f * pixelHeight,
                local.z);
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : start - transform.position;
            return new Ray(start, direction);
        }
    }
}
