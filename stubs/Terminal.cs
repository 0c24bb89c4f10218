// The stand-in's only window: after each frame it prints what SpriteBatch put on the back
// buffer as one "screen:" line, and it reads typed commands from standard input that press the
// pads' buttons, hold their sticks and sign profiles in. Tests give commands through Command and
// read the frame's line from Line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace StandIn
{
    public static class Terminal
    {
        /// <summary>Steps a typed button stays pressed (0.1 s).</summary>
        const int PressSteps = 6;
        static readonly string[] buttons = { "a", "b", "x", "y", "start", "back", "up", "down", "left", "right" };
        static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        static string printed;
        static bool showScreen;

        internal static int Meshes, Avatars;

        /// <summary>The last frame's screen line.</summary>
        public static string Line { get; private set; }

        /// <summary>A command as if typed; it is applied at the next step.</summary>
        public static void Command(string text) { commands.Enqueue(text); }

        internal static void Print(string text) { Console.Out.WriteLine(text); }

        /// <summary>
        /// Reads standard input on a background thread, so the program still ends on Exit; at its
        /// end every stick is let go.
        /// </summary>
        internal static void StartReading()
        {
            Thread reader = new Thread(() =>
            {
                string text;
                while ((text = Console.In.ReadLine()) != null) Command(text);
                for (int pad = 1; pad <= 4; pad++)
                {
                    Command(pad + " lstick 0 0");
                    Command(pad + " rstick 0 0");
                }
            });
            reader.IsBackground = true;
            reader.Start();
        }

        internal static void ApplyCommands()
        {
            string text;
            while (commands.TryDequeue(out text))
                if (text.Trim().Length > 0 && !apply(text.Trim()))
                    Print("unknown command: " + text.Trim());
        }

        static bool apply(string text)
        {
            if (text == "screen") { showScreen = true; return true; }
            string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int pad = 1, next = 0;
            if (int.TryParse(words[0], out pad)) next = 1; else pad = 1;
            if (pad < 1 || pad > 4 || words.Length <= next) return false;
            Pad target = GamePad.Pads[pad - 1];
            string verb = words[next];
            int button = Array.IndexOf(buttons, verb);
            if (button >= 0 && words.Length == next + 1)
            {
                target.Held[button] = PressSteps;
                return true;
            }
            if ((verb == "lstick" || verb == "rstick") && words.Length == next + 3)
            {
                float x, y;
                if (!float.TryParse(words[next + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                    !float.TryParse(words[next + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    return false;
                Vector2 stick = new Vector2(Math.Clamp(x, -1f, 1f), Math.Clamp(y, -1f, 1f));
                if (verb == "lstick") target.LeftStick = stick; else target.RightStick = stick;
                return true;
            }
            if (verb == "signin" && words.Length > next + 1)
            {
                string name = text.Substring(text.IndexOf("signin", StringComparison.Ordinal) + 6).Trim();
                Gamer.SignedInGamers.SignIn((PlayerIndex)(pad - 1), name);
                Print("signed in: " + name + " on pad " + pad);
                return true;
            }
            return false;
        }

        internal static void BeginFrame() { Meshes = 0; Avatars = 0; }

        /// <summary>
        /// Builds the frame's line from the back buffer, each distinct string once, and prints it
        /// when it differs from the last one printed, or when the screen command asked for it.
        /// </summary>
        internal static void EndFrame(GraphicsDevice device)
        {
            List<string> parts = new List<string>();
            HashSet<string> strings = new HashSet<string>();
            foreach (ScreenItem item in device.BackBuffer)
                if (!item.IsString || strings.Add(item.Text))
                    parts.Add(item.Text);
            Line = string.Join(" | ", parts);
            if (showScreen)
            {
                showScreen = false;
                printed = Line;
                Print("screen: " + Line + " (" + Meshes + " meshes, " + Avatars + " avatars drawn)");
            }
            else if (Line != printed)
            {
                printed = Line;
                Print("screen: " + Line);
            }
        }
    }
}
