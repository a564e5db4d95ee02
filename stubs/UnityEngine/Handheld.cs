// Stand-in for UnityEngine.Handheld, FullScreenMovie*Mode, TouchScreenKeyboard(+Type) (Unity 5 engine, absent here): calls recorded, keyboard set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Handheld
    {
        public static readonly List<string> calls = new List<string>();

        static void Record(string call)
        {
            calls.Add(call);
            Console.WriteLine("Handheld: " + call);
        }

        /// <summary>
        /// Nothing plays, unlike Unity; the colour and modes are ignored, the path is only logged
        /// and true is returned.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Record("PlayFullScreenMovie " + path);
            return true;
        }

        public static void Vibrate()
        {
            Record("Vibrate");
        }
    }

    public enum FullScreenMovieControlMode
    {
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        Fill = 3
    }

    public sealed class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard last;

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }

        /// <summary>
        /// No on-screen keyboard appears, unlike Unity; only the text is kept and every other
        /// option is ignored.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return last = new TouchScreenKeyboard { text = text, active = true };
        }
    }

    public enum TouchScreenKeyboardType
    {
        NumberPad = 4
    }
}
