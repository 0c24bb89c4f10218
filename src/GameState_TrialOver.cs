/*
 * Runs the trial-over screen as a lazily created single instance, where any pad moves a two-entry
 * selection between buying the game and returning to the menu. Each update first checks whether
 * trial mode has ended with the guide closed and, if so, switches to gameplay. It also pulses the
 * selector's alpha and plays a move sound when the selection differs from the last update's. The
 * draw places the selector under the entry it marks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class GameState_TrialOver : GameState
    {
        static GameState_TrialOver instance;

        public static GameState_TrialOver GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_TrialOver(game);
            return instance;
        }

        public int selectedItem = 0;
        int previousSelectedItem = 0;

        int selectorAlpha = 0xFF;
        bool selectorFadeOut = true;

        private GameState_TrialOver(Game1 game)
            : base(game)
        { }

        Texture2D bg;
        Texture2D selector;
        Texture2D menuItems;
        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/TrialOver_BG");
            selector = game.Content.Load<Texture2D>("Menus/All_Selector");
            menuItems = game.Content.Load<Texture2D>("Menus/TrialOver_MenuItems");
        }

        public override void customUpdate(GameTime gameTime)
        {
            if (!Guide.IsTrialMode && !Guide.IsVisible)
            {
                game.ChangeGameState(GameState_Playing.GetInstance(game));
            }

            // Input is read as held state on every update for all four pads. A held stick steps
            // the selection each frame until the 0 to 1 clamp stops it, and a held A repeats its
            // action.
            for (PlayerIndex pIndex = PlayerIndex.One; pIndex <= PlayerIndex.Four; pIndex++)
            {
                if (GamePad.GetState(pIndex).ThumbSticks.Left.Y <= -.25f)
                {
                    selectedItem += 1;
                }
                if (GamePad.GetState(pIndex).ThumbSticks.Left.Y >= .25f)
                {
                    selectedItem -= 1;
                }

                if (selectedItem < 0)
                    selectedItem = 0;
                else if (selectedItem > 1)
                    selectedItem = 1;

                if (GamePad.GetState(pIndex).Buttons.A == ButtonState.Pressed)
                {
                    if (selectedItem == 0)
                        game.PurchaseGame(pIndex);
                    else
                    {
                        game.playSound("menuOK");
                        game.setMusic("m_menu");
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                    }
                }
            }

            if (selectorFadeOut)
            {
                selectorAlpha -= 4;
                // Alpha falls by 4 from 255 and reaches 127 after 32 steps, where it is clamped to
                // 128 and starts rising. A full pulse takes about 64 updates.
                if (selectorAlpha <= 128)
                {
                    selectorAlpha = 128;
                    selectorFadeOut = false;
                }
            }
            else
            {
                selectorAlpha += 4;
                if (selectorAlpha >= 255)
                {
                    selectorAlpha = 255;
                    selectorFadeOut = true;
                }
            }

            if (selectedItem != previousSelectedItem)
            {
                game.playSound("menuMOVE");
            }

            previousSelectedItem = selectedItem;
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            // Entry 0 puts the selector at y 437 and entry 1 at y 523. Drawing it before menuItems
            // keeps the entry artwork on top.
            spriteBatch.Draw(selector, new Vector2(465, 437 + (selectedItem * 86)), new Color(Color.White, (byte)selectorAlpha));
            spriteBatch.Draw(menuItems, Vector2.Zero, Color.White);
        }
    }
}
