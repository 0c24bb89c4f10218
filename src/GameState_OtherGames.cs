/*
 * Menu screen that lets the menu player step through three game preview pictures and a back entry.
 * Stick or D-pad presses change Selection, whose setter picks the target picture; each update then
 * fades the shown picture out by FADE_SPEED, swaps it for the target, and fades it back in.
 * Pressing A acts only on the back entry, which returns to the main menu with its first item
 * selected and menu music. customLoadContent must run before Selection is set, since the setter
 * reads the loaded textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class GameState_OtherGames : GameState
    {
        //tunnable parameters
        private const int FADE_SPEED = 20;

        //singleton
        private static GameState_OtherGames instance;
        private Texture2D bg, gameList, game_E13, game_Plucky, game_Frequency, selector, currentGame, targetGame;
        /// <summary>
        /// Current and previous pad state; comparing them makes each input fire once per press.
        /// pgps starts as the default state, which reads as released buttons and centered sticks.
        /// </summary>
        private GamePadState gps, pgps;

        public static GameState_OtherGames GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_OtherGames(game);
            return instance;
        }

        private int selection = 0;
        /// <summary>
        /// Opacity of the shown picture, kept within 0 to 255 so the byte cast in customDraw stays
        /// in range.
        /// </summary>
        private int gameAlpha = 255;
        public int Selection
        {
            get { return selection; }
            set 
            { 
                // Values outside 0 to 3 leave targetGame unchanged; 3 is the back entry, which has
                // no picture.
                switch(value)
                {
                    case 0:
                        targetGame = game_Frequency;
                        break;
                    case 1:
                        targetGame = game_Plucky;
                        break;
                    case 2:
                        targetGame = game_E13;
                        break;
                    case 3:
                        targetGame = null;
                        break;
                }

                // When nothing is shown, as after the back entry, the new picture replaces it at
                // once at alpha 0 and only fades in.
                if (currentGame == null)
                {
                    gameAlpha = 0;
                    currentGame = targetGame;
                }

                selection = value;
            }
        }

        //constructor
        private GameState_OtherGames(Game1 game)
            : base(game)
        {
        }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/otherGames_BG");
            gameList = game.Content.Load<Texture2D>("Menus/otherGames_GameList");
            selector = game.Content.Load<Texture2D>("Menus/otherGames_Selector");
            game_E13 = game.Content.Load<Texture2D>("Menus/game_E13");
            game_Frequency = game.Content.Load<Texture2D>("Menus/game_Frequency");
            game_Plucky = game.Content.Load<Texture2D>("Menus/game_Plucky");
            currentGame = game_Frequency;
            targetGame = game_Frequency;
        }

        public override void customUpdate(GameTime gameTime)
        {
            gps = GamePad.GetState(Game1.MenuPlayer);

            if ((gps.ThumbSticks.Left.X >= 0.5f && pgps.ThumbSticks.Left.X < 0.5f) || (gps.DPad.Right == ButtonState.Pressed && pgps.DPad.Right != ButtonState.Pressed))
            {
                Selection++;
                game.playSound("menuMOVE");
            }

            if ((gps.ThumbSticks.Left.X <= -0.5f && pgps.ThumbSticks.Left.X > -0.5f) || (gps.DPad.Left == ButtonState.Pressed && pgps.DPad.Left != ButtonState.Pressed))
            {
                Selection--;
                game.playSound("menuMOVE");
            }

            // Clamping goes through the setter, so stepping right from 3 first stores 4, then
            // Selection = 3 sets targetGame back to null.
            if (Selection > 3)
                Selection = 3;
            if (Selection < 0)
                Selection = 0;
            
            //A
            if (gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed)
            {
                // Entries 0 to 2 do nothing when picked.
                switch (selection)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        GameState_Menu.GetInstance(game).selectedItem = 0;
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        game.setMusic("m_menu");
                        break;
                    default:
                        GameState_Menu.GetInstance(game).selectedItem = 0;
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        game.setMusic("m_menu");
                        break;
                }
            }

            // Saved after input handling so the next update compares against this frame.
            pgps = gps;


            //alpha
            if (currentGame != null && currentGame != targetGame)
            {
                gameAlpha -= FADE_SPEED;
                if (gameAlpha <= 0)
                {
                    currentGame = targetGame;
                    gameAlpha = 0;
                }
            }
            else if (gameAlpha < 255)
            {
                gameAlpha += FADE_SPEED;
                if (gameAlpha >= 255)
                {
                    gameAlpha = 255;
                }
            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            if(currentGame != null)
                spriteBatch.Draw(currentGame, Vector2.Zero, new Color(Color.White, (byte)gameAlpha));

            spriteBatch.Draw(gameList, Vector2.Zero, Color.White);
            // The selector moves 100 pixels per entry, so entry 2 is drawn at x 350.
            spriteBatch.Draw(selector, new Vector2(150 + selection * 100, 539), Color.White);
        }
    }
}
