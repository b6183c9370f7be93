// Stand-in for the Unity engine: Camera (orthographic mapping), Screen, Canvas, CanvasGroup, RectTransformUtility.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic camera: the screen's centre shows the camera's (x, y); half the screen height is
    /// orthographicSize world units. main = the first enabled camera on an active object.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public static Camera main
        {
            get { return Runner.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled); }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
        }

        /// <summary>Width / height of the screen.</summary>
        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        private float UnitsPerPixel
        {
            get { return 2f * m_OrthographicSize / pixelHeight; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - pixelWidth / 2f) * UnitsPerPixel,
                cam.y + (position.y - pixelHeight / 2f) * UnitsPerPixel, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) / UnitsPerPixel + pixelWidth / 2f,
                (position.y - cam.y) / UnitsPerPixel + pixelHeight / 2f, position.z - cam.z);
        }
    }

    /// <summary>Screen size: env GAME_SCREEN "WIDTHxHEIGHT" (default 1920x1080).</summary>
    public static class Screen
    {
        public static int width
        {
            get { return Parse(0, 1920); }
        }

        public static int height
        {
            get { return Parse(1, 1080); }
        }

        private static int Parse(int part, int fallback)
        {
            string s = Environment.GetEnvironmentVariable("GAME_SCREEN");
            string[] parts = s?.Split('x', 'X');
            return parts != null && parts.Length == 2 && int.TryParse(parts[part], out int v) && v > 0 ? v : fallback;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; } = 1f;
        public Camera worldCamera { get; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Screen/UI point conversion. Without a camera (overlay canvas) screen pixels are world units;
    /// with one, the camera's mapping is used. Local points are relative to the rect's world position.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null
                ? new Vector3(screenPoint.x, screenPoint.y, rect.position.z)
                : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            Vector3 local = world - rect.position;
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
