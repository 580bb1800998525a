// Stand-in for the Unity engine: Camera (Camera.main by the tag MainCamera; perspective math for the
// screen, viewport and world conversions with the Screen size; the rest is plain state), CameraClearFlags, RenderingPath.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public enum RenderingPath { UsePlayerSettings = -1, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera")
                    .SelectMany(go => go.GetComponents<Camera>()).FirstOrDefault(c => c.isActiveAndEnabled);
            }
        }

        float TanHalfV() { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        // Viewport (0..1, z = distance along the view direction) to camera space and back.
        Vector3 ViewportToLocal(Vector3 v)
        {
            float tanV = TanHalfV(), tanH = tanV * aspect;
            return new Vector3((2f * v.x - 1f) * tanH * v.z, (2f * v.y - 1f) * tanV * v.z, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanV = TanHalfV(), tanH = tanV * aspect;
            if (Math.Abs(p.z) < 1e-7f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(p.x / (p.z * tanH) * 0.5f + 0.5f, p.y / (p.z * tanV) * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) { return transform.position + transform.rotation * ViewportToLocal(position); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        // The ray starts on the near clip plane, as in Unity.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 onNear = transform.rotation * ViewportToLocal(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(transform.position + onNear, onNear);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
        }
    }
}
