// Stand-in for XNA 3.1's game pads (GamePad, GamePadState and its parts, ButtonState,
// GamePadDeadZone). The four pads are fed by the typed commands of StandIn.Terminal; vibration
// does nothing.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }
    public enum GamePadDeadZone { None, IndependentAxes, Circular }

    /// <summary>The buttons a command can press, in the order of Terminal's names.</summary>
    internal enum Button { A, B, X, Y, Start, Back, Up, Down, Left, Right }

    internal class Pad
    {
        /// <summary>Steps each button stays pressed.</summary>
        public readonly int[] Held = new int[10];
        public Vector2 LeftStick, RightStick;
        /// <summary>A default state has no pad, and so everything released.</summary>
        public static ButtonState Of(Pad pad, Button button) { return pad != null && pad.Held[(int)button] > 0 ? ButtonState.Pressed : ButtonState.Released; }
    }

    public struct GamePadButtons
    {
        internal Pad pad;
        public ButtonState A { get { return Pad.Of(pad, Button.A); } }
        public ButtonState B { get { return Pad.Of(pad, Button.B); } }
        public ButtonState X { get { return Pad.Of(pad, Button.X); } }
        public ButtonState Y { get { return Pad.Of(pad, Button.Y); } }
        public ButtonState Start { get { return Pad.Of(pad, Button.Start); } }
        public ButtonState Back { get { return Pad.Of(pad, Button.Back); } }
    }

    public struct GamePadDPad
    {
        internal Pad pad;
        public ButtonState Up { get { return Pad.Of(pad, Button.Up); } }
        public ButtonState Down { get { return Pad.Of(pad, Button.Down); } }
        public ButtonState Left { get { return Pad.Of(pad, Button.Left); } }
        public ButtonState Right { get { return Pad.Of(pad, Button.Right); } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
        public Vector2 Right { get; internal set; }
    }

    /// <summary>A snapshot of one pad; the default value has everything released.</summary>
    public struct GamePadState
    {
        internal GamePadState(Pad pad)
        {
            Pad copy = new Pad();
            Array.Copy(pad.Held, copy.Held, copy.Held.Length);
            Buttons = new GamePadButtons { pad = copy };
            DPad = new GamePadDPad { pad = copy };
            ThumbSticks = new GamePadThumbSticks { Left = pad.LeftStick, Right = pad.RightStick };
        }
        public GamePadButtons Buttons { get; private set; }
        public GamePadDPad DPad { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
    }

    public static class GamePad
    {
        internal static readonly Pad[] Pads = { new Pad(), new Pad(), new Pad(), new Pad() };

        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(Pads[(int)playerIndex]); }
        public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZoneMode) { return GetState(playerIndex); }
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { }

        /// <summary>Counts down each pressed button at the end of a step.</summary>
        internal static void EndStep()
        {
            foreach (Pad pad in Pads)
                for (int i = 0; i < pad.Held.Length; i++)
                    if (pad.Held[i] > 0) pad.Held[i]--;
        }
    }
}
