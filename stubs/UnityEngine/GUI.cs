// Stand-in for UnityEngine.GUI, GUISkin, GUIStyle, GUIStyleState, ScaleMode (Unity 5 IMGUI, absent here): records what OnGUI draws each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public struct DrawnItem
        {
            public string kind;
            public Rect rect;
            public string text;
            public string texture;
        }

        public static readonly List<DrawnItem> drawn = new List<DrawnItem>();
        static readonly List<string> clickedTexts = new List<string>();
        static readonly List<Vector2> clickedPoints = new List<Vector2>();
        static GUISkin currentSkin;

        static GUI()
        {
            Engine.FrameStarted += drawn.Clear;
            Engine.FrameEnded += () =>
            {
                clickedTexts.Clear();
                clickedPoints.Clear();
            };
        }

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = new GUISkin()); }
            set { currentSkin = value; }
        }

        public static void Click(string text)
        {
            clickedTexts.Add(text);
        }

        public static void Click(Vector2 point)
        {
            clickedPoints.Add(point);
        }

        static void Record(string kind, Rect position, string text, Texture image)
        {
            drawn.Add(new DrawnItem { kind = kind, rect = position, text = text, texture = image != null ? image.name : null });
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", position, text, null);
        }

        /// <summary>
        /// Returns true when Click named its text or a point inside its rect during this frame,
        /// rather than from real mouse input as in Unity.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Record("Button", position, text, null);
            return clickedTexts.Contains(text) || clickedPoints.Exists(position.Contains);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill);
        }

        /// <summary>
        /// Draws nothing and ignores scaleMode; it only records the rect and the texture name for
        /// this frame.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Record("Texture", position, null, image);
        }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public sealed class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum ScaleMode
    {
        StretchToFill = 0
    }
}
