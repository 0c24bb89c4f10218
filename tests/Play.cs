using System;
using System.Collections.Generic;
using System.IO;
using Avatar_3D_Adventure;
using Microsoft.Xna.Framework;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The one Game1 of the test process, made and stepped as Program does. Its first steps, from
    /// the splash screen to the press-start screen, are kept in BootLines.
    /// </summary>
    static class Play
    {
        static Game1 game;
        public static readonly List<string> BootLines = new List<string>();

        public static Game1 Game
        {
            get
            {
                if (game == null)
                {
                    game = new Game1();
                    do
                    {
                        game.Tick();
                        BootLines.Add(Terminal.Line);
                    } while (Terminal.Line != PressStartLine && BootLines.Count < 1000);
                }
                return game;
            }
        }

        public const string PressStartLine = "Menus/Logo_BG | Menus/All_Selector@726,448 | Menus/PressStart_PressStart";

        public static string Line { get { return Terminal.Line; } }

        public static void Steps(int count)
        {
            for (int i = 0; i < count; i++) Game.Tick();
        }

        /// <summary>A typed command, then enough steps for a press to come and go.</summary>
        public static void Type(string command, int steps = 8)
        {
            Terminal.Command(command);
            Steps(steps);
        }

        /// <summary>Steps until the condition holds; false if it does not within max steps.</summary>
        public static bool Until(Func<bool> condition, int max = 1200)
        {
            for (int i = 0; i < max; i++)
            {
                if (condition()) return true;
                Game.Tick();
            }
            return condition();
        }

        /// <summary>The lobby with nobody joined, as the menu's Play leaves it.</summary>
        public static Game1 ShowLobby()
        {
            Game1 game = Game;
            Game1.Player1.InGame = Game1.Player2.InGame = Game1.Player3.InGame = Game1.Player4.InGame = false;
            Show(GameState_PreGame.GetInstance(game));
            return game;
        }

        /// <summary>What the stand-in prints while the action runs.</summary>
        public static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try { action(); }
            finally { Console.SetOut(console); }
            return printed.ToString();
        }

        public static void ShowMenu(int item)
        {
            Show(GameState_Menu.GetInstance(Game));
            GameState_Menu.GetInstance(Game).selectedItem = item;
        }

        /// <summary>
        /// Steps until a line starting so shows with no fade over it, then once more: the step
        /// that ends a fade does not update the state.
        /// </summary>
        public static bool Shows(string start, int max = 1200)
        {
            bool shown = Until(() => Line.StartsWith(start) && !Line.Contains("fade@0,0,1280x720"), max);
            Steps(1);
            return shown;
        }

        /// <summary>
        /// The press-start screen as at boot, with the menu on its first item: a corrupt save
        /// leaves the load marked completed, and only boot shows this screen in the game.
        /// </summary>
        public static void ShowPressStart()
        {
            GameState_PressStart.GetInstance(Game).LoadingCompleted = false;
            GameState_Menu.GetInstance(Game).selectedItem = 0;
            Show(GameState_PressStart.GetInstance(Game));
        }

        /// <summary>
        /// Lets go of every stick, makes pad 1 the menu pad, then fades to the state and waits out
        /// the fade.
        /// </summary>
        public static void Show(GameState state)
        {
            Game1.MenuPlayer = PlayerIndex.One;
            for (int pad = 1; pad <= 4; pad++)
            {
                Terminal.Command(pad + " lstick 0 0");
                Terminal.Command(pad + " rstick 0 0");
            }
            Game.ChangeGameState(state);
            Steps(40);
        }
    }
}
