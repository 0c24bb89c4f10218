/*
 * Victory screen that shows each joined player's avatar playing a looping celebration over a
 * background, plays a sound once on entry and saves before moving on to the high-score table.
 * saveTimer drives three phases: waiting for any face button or Start on any pad, then a short
 * delay after refreshing the high scores, then a call to SaveGame.Save every SAVE_TIME
 * milliseconds until SavingCompleted is true. On completion it switches to the high-score state
 * and resets its flags and timer, because the single instance is reused on later wins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class GameState_Win : GameState
    {
        /// <summary>
        /// Milliseconds between save attempts. The first attempt comes a fifth of this after the
        /// button press, which is 100 ms.
        /// </summary>
        private const int SAVE_TIME = 500;

        //static persistant instance of this gamestate
        private static GameState_Win instance;

        /// <summary>
        /// Creates the instance lazily. The game argument only matters on the first call.
        /// </summary>
        public static GameState_Win GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Win(game);

            return instance;
        }

        Texture2D bg;

        /// <summary>
        /// One animation per player slot, paired by number with Player1 to Player4 in customDraw.
        /// </summary>
        private AvatarAnimation avatarAnimation;
        private AvatarAnimation avatarAnimation2;
        private AvatarAnimation avatarAnimation3;
        private AvatarAnimation avatarAnimation4;
        /// <summary>
        /// Limits the victory sound to the first update after entering. It is cleared on leaving.
        /// </summary>
        public bool PlayedSound = false;

        /// <summary>
        /// Only read and cleared in this class. While it stays false, saving is retried every
        /// SAVE_TIME.
        /// </summary>
        public bool SavingCompleted = false;
        /// <summary>
        /// Negative means waiting for a button, and positive means milliseconds until the next
        /// Save. It never rests at 0, because reaching 0 triggers a save that rearms it.
        /// </summary>
        private float saveTimer = -100;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the state.
        /// </summary>
        private GameState_Win(Game1 game)
            : base(game)
        {}

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Win_BG");

            avatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            avatarAnimation2 = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);
            avatarAnimation3 = new AvatarAnimation(AvatarAnimationPreset.Clap);
            avatarAnimation4 = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);
        }

        public override void customUpdate(GameTime gameTime)
        {
            if (!PlayedSound)
            {
                game.playSound("youWin");
                PlayedSound = true;
            }

            // All four animations advance every frame with looping on, including those for absent
            // players.
            avatarAnimation.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation2.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation3.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation4.Update(gameTime.ElapsedGameTime, true);

            if (SavingCompleted)
            {
                game.setMusic("m_menu");
                game.ChangeGameState(GameState_HighScores.GetInstance(game));
                // The high-score state's previous pad state is seeded with the current one, so
                // that a held button is not read there as a new press.
                GameState_HighScores.GetInstance(game).pgps = GamePad.GetState(Game1.MenuPlayer);
                // Resetting the flags and timer returns the singleton to its entry state for the
                // next win.
                PlayedSound = false;
                SavingCompleted = false;
                saveTimer = -100;
            }
            else
            {
                if (saveTimer > 0)
                {
                    // Example: at 16 ms frames, a timer of 100 drops to 4 after six frames and to
                    // -12 on the seventh, which triggers Save and rearms it at 500.
                    saveTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (saveTimer <= 0)
                    {
                        game.SaveGame.Save();
                        saveTimer = SAVE_TIME;
                    }
                }
                else if (saveTimer < 0)
                {
                    // Any of Start, Y, X, B or A on any of the four pads counts. The high scores
                    // are refreshed before the save is armed, and once the timer is positive this
                    // branch stops running.
                    for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                    {
                        if (GamePad.GetState(pi).Buttons.Start == ButtonState.Pressed ||
                            GamePad.GetState(pi).Buttons.Y == ButtonState.Pressed ||
                            GamePad.GetState(pi).Buttons.X == ButtonState.Pressed ||
                            GamePad.GetState(pi).Buttons.B == ButtonState.Pressed ||
                            GamePad.GetState(pi).Buttons.A == ButtonState.Pressed)
                        {
                            game.RefreshHighScores();
                            saveTimer = SAVE_TIME / 5;
                        }
                    }
                }
            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // In degrees.
            float fieldOfView = 45f;

            game.GraphicsDevice.Clear(Color.Black);
            // Each in-game player is drawn at scale 20 under one camera: the eye is at the origin
            // facing -Z, with a 16:9 projection and clip planes at 1 and 10000. The X offsets -24,
            // -8, 8 and 24 set the avatars in a row, 16 units apart and 100 units ahead.
            if (Game1.Player1.InGame)
            {
                Game1.Player1.AvatarModel.World = Matrix.CreateScale(20f) *
                           Matrix.CreateRotationY(60f) *
                           Matrix.CreateTranslation(new Vector3(-24f, -30, -100f));
                Game1.Player1.AvatarModel.Projection = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(fieldOfView),
                    16f / 9f, 1f, 10000);
                Game1.Player1.AvatarModel.View = Matrix.CreateLookAt(
                    Vector3.Zero,
                    new Vector3(0, 0, -50f),
                    Vector3.Up);
                Game1.Player1.AvatarModel.Draw(avatarAnimation.BoneTransforms, avatarAnimation.Expression);
            }
            if (Game1.Player2.InGame)
            {
                Game1.Player2.AvatarModel.World = Matrix.CreateScale(20f) *
                           Matrix.CreateRotationY(60f) *
                           Matrix.CreateTranslation(new Vector3(-8, -30, -100f));
                Game1.Player2.AvatarModel.Projection = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(fieldOfView),
                    16f / 9f, 1f, 10000);
                Game1.Player2.AvatarModel.View = Matrix.CreateLookAt(
                    Vector3.Zero,
                    new Vector3(0, 0, -50f),
                    Vector3.Up);
                Game1.Player2.AvatarModel.Draw(avatarAnimation2.BoneTransforms, avatarAnimation2.Expression);
            }
            if (Game1.Player3.InGame)
            {
                Game1.Player3.AvatarModel.World = Matrix.CreateScale(20f) *
                           Matrix.CreateRotationY(60f) *
                           Matrix.CreateTranslation(new Vector3(8, -30, -100f));
                Game1.Player3.AvatarModel.Projection = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(fieldOfView),
                    16f / 9f, 1f, 10000);
                Game1.Player3.AvatarModel.View = Matrix.CreateLookAt(
                    Vector3.Zero,
                    new Vector3(0, 0, -50f),
                    Vector3.Up);
                Game1.Player3.AvatarModel.Draw(avatarAnimation3.BoneTransforms, avatarAnimation3.Expression);
            }
            if (Game1.Player4.InGame)
            {
                Game1.Player4.AvatarModel.World = Matrix.CreateScale(20f) *
                           Matrix.CreateRotationY(60f) *
                           Matrix.CreateTranslation(new Vector3(24f, -30, -100f));
                Game1.Player4.AvatarModel.Projection = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(fieldOfView),
                    16f / 9f, 1f, 10000);
                Game1.Player4.AvatarModel.View = Matrix.CreateLookAt(
                    Vector3.Zero,
                    new Vector3(0, 0, -50f),
                    Vector3.Up);
                Game1.Player4.AvatarModel.Draw(avatarAnimation4.BoneTransforms, avatarAnimation4.Expression);
            }

            // The avatars render directly to the device, while the background is only queued on
            // the sprite batch passed in.
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
        }
    }
}
