// Stand-in for Unity's Camera (and the Display it draws to): settings kept as state, and the real
// perspective and orthographic projection maths between world, viewport and a 1280x720 screen.
using System;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Looks along its transform's forward. The viewport is 0..1 over the camera's rect of the screen
    /// (or of its target texture); the z of a screen or viewport point is the distance along forward.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        float fieldOfViewValue = 60f;
        bool orthographicValue;
        float orthographicSizeValue = 5f;
        float nearClipPlaneValue = 0.3f;
        float depthValue;
        int cullingMaskValue = -1;
        Rect rectValue = new Rect(0f, 0f, 1f, 1f);
        RenderTexture targetTextureValue;
        RenderBuffer colorBuffer, depthBuffer;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Player.SceneObjects())
                {
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
                    foreach (Component c in go.components)
                        if (c is Camera cam && !cam.destroyed && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>The vertical angle of view in degrees.</summary>
        public float fieldOfView { get { return fieldOfViewValue; } set { fieldOfViewValue = value; } }

        public bool orthographic { get { return orthographicValue; } set { orthographicValue = value; } }

        /// <summary>Half the height of the view in world units, for an orthographic camera.</summary>
        public float orthographicSize { get { return orthographicSizeValue; } set { orthographicSizeValue = value; } }

        public float nearClipPlane { get { return nearClipPlaneValue; } set { nearClipPlaneValue = value; } }

        public float depth { get { return depthValue; } set { depthValue = value; } }

        public int cullingMask { get { return cullingMaskValue; } set { cullingMaskValue = value; } }

        /// <summary>The part of the screen it draws to, 0..1 each way.</summary>
        public Rect rect { get { return rectValue; } set { rectValue = value; } }

        public RenderTexture targetTexture { get { return targetTextureValue; } set { targetTextureValue = value; } }

        /// <summary>Width over height of the part of the screen it draws to.</summary>
        public float aspect { get { Rect p = PixelRect(); return p.height > 0f ? p.width / p.height : 1f; } }

        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
        {
            this.colorBuffer = colorBuffer;
            this.depthBuffer = depthBuffer;
        }

        /// <summary>Nothing is drawn headless.</summary>
        public void Render() { }

        Rect PixelRect()
        {
            float w = targetTextureValue != null ? targetTextureValue.width : Screen.width;
            float h = targetTextureValue != null ? targetTextureValue.height : Screen.height;
            float x0 = Mathf.Clamp01(rectValue.x), y0 = Mathf.Clamp01(rectValue.y);
            float x1 = Mathf.Clamp01(rectValue.x + rectValue.width), y1 = Mathf.Clamp01(rectValue.y + rectValue.height);
            return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
        }

        /// <summary>Half the view's height at the given distance along forward.</summary>
        float HalfHeight(float distance)
        {
            return orthographicValue ? orthographicSizeValue : (float)Math.Tan(fieldOfViewValue * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z), halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z), halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((2f * position.x - 1f) * halfWidth, (2f * position.y - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = PixelRect();
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = PixelRect();
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        /// <summary>From the near plane through the screen point: away from the eye, or straight ahead when orthographic.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlaneValue));
            Vector3 direction = orthographicValue ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }

    /// <summary>A handle on a display's colour or depth buffer.</summary>
    public struct RenderBuffer { }

    /// <summary>The displays of the device: one, the screen.</summary>
    public sealed class Display
    {
        static readonly Display[] all = { new Display() };
        int renderingWidthValue = Screen.width;
        int renderingHeightValue = Screen.height;

        public static Display[] displays { get { return all; } }

        public static Display main { get { return all[0]; } }

        public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }

        public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }

        public void SetRenderingResolution(int w, int h)
        {
            renderingWidthValue = w;
            renderingHeightValue = h;
        }
    }
}
