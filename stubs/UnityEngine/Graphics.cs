// Stand-in for the Unity engine (UnityEngine): textures, materials, renderers, lights, the
// immediate-mode GUI and the keys. There is no renderer: nothing is drawn, but what the scripts
// set is kept, and GUI.Button answers the clicks that the host makes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class GUI
    {
        static readonly HashSet<string> clicked = new HashSet<string>();

        public static Color color = Color.white;

        /// <summary>True in the frame in which the host clicked the button with this label.</summary>
        public static bool Button(Rect position, string text) { return clicked.Remove(text); }

        public static void DrawTexture(Rect position, Texture image) { }

        /// <summary>Host side: clicks the OnGUI button with this label in the next frame.</summary>
        public static void click(string label) { clicked.Add(label); }

        internal static void endFrame() { clicked.Clear(); }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    /// <summary>A texture on the screen: its rect is the transform's position in viewport units times the screen size, plus pixelInset.</summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            Rect r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            return enabled && gameObject.activeInHierarchy && r.Contains(screenPosition);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }
}
