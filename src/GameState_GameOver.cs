/*
 * Game-over screen that shows each joined player's avatar playing its own looping animation in
 * front of a background, plays a sound once on entry and saves before moving on to the high-score
 * table. It runs in three phases, tracked by saveTimer: it waits for any face button or Start on
 * any pad, then refreshes the high scores and arms a short timer. When that timer runs out it
 * calls SaveGame.Save and retries every SAVE_TIME milliseconds until SavingCompleted is true. At
 * that point it switches to the high-score state and resets itself, because the single instance is
 * reused the next time the game ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    class GameState_GameOver : GameState
    {
        /// <summary>
        /// Milliseconds between save attempts. A button press arms the first attempt after a fifth
        /// of this, which is 100 ms.
        /// </summary>
        private const int SAVE_TIME = 500;

        /// <summary>
        /// Reused across every game over, so customUpdate must reset its flags and timer when it
        /// leaves.
        /// </summary>
        private static GameState_GameOver instance;
        

        /// <summary>
        /// Only read and cleared in this class. While it stays false, the screen keeps calling Save
        /// again every SAVE_TIME.
        /// </summary>
        public bool SavingCompleted = false;
        /// <summary>
        /// Limits the game-over sound to the first update after entering. It is cleared on leaving
        /// so that the next entry plays it again.
        /// </summary>
        public bool PlayedSound = false;
        /// <summary>
        /// Negative means idle and waiting for a button. Positive means milliseconds left before
        /// the next Save. It is never left at exactly 0, because reaching 0 triggers a save that
        /// resets it to SAVE_TIME.
        /// </summary>
        private float saveTimer = -100;

        /// <summary>
        /// Creates the instance lazily. The game argument only matters on the first call, and later
        /// calls return the existing instance.
        /// </summary>
        public static GameState_GameOver GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_GameOver(game);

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
        /// Private, so GetInstance is the only way to obtain the state.
        /// </summary>
        private GameState_GameOver(Game1 game)
            : base(game)
        {}

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/GameOver_BG");
            avatarAnimation = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
            avatarAnimation2 = new AvatarAnimation(AvatarAnimationPreset.MaleIdleCheckHand);
            avatarAnimation3 = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);
            avatarAnimation4 = new AvatarAnimation(AvatarAnimationPreset.MaleIdleStretch);
        }


        public override void customUpdate(GameTime gameTime)
        {
            if (!PlayedSound)
            {
                game.playSound("gameOver");
                PlayedSound = true;
            }

            // All four animations advance every frame with looping on, including slots whose
            // player is not in the game.
            avatarAnimation.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation2.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation3.Update(gameTime.ElapsedGameTime, true);
            avatarAnimation4.Update(gameTime.ElapsedGameTime, true);

            // The high-score state's previous pad state is seeded with the current one, so that a
            // button still held from this screen does not count as a fresh press there.
            if (SavingCompleted)
            {
                game.ChangeGameState(GameState_HighScores.GetInstance(game));
                GameState_HighScores.GetInstance(game).pgps = GamePad.GetState(Game1.MenuPlayer);
                game.setMusic("m_menu");
                // Resetting the flags and the timer returns the singleton to its entry state for
                // the next game over.
                SavingCompleted = false;
                PlayedSound = false;
                saveTimer = -100;
            }
            else
            {
                // Example: at 16 ms frames, a timer armed at 100 reaches 4 after six frames and
                // -12 on the seventh, which triggers Save and rearms it at 500.
                if (saveTimer > 0)
                {
                    saveTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (saveTimer <= 0)
                    {
                        game.SaveGame.Save();
                        saveTimer = SAVE_TIME;
                    }
                }
                else if (saveTimer < 0)
                {
                    // Checks all four pads, so any of Start, Y, X, B or A on any pad counts. The
                    // high scores are refreshed before the first save is armed, and once saveTimer
                    // is positive this branch is no longer entered.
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
            // Given in degrees and converted to radians for the projection.
            float fieldOfView = 45f;

            game.GraphicsDevice.Clear(Color.Black);
            // Each in-game player is drawn at scale 20 with the same camera: the eye is at the
            // origin looking down -Z, with a 16:9 projection clipping from 1 to 10000. The X
            // offsets -24, -8, 8 and 24 place up to four avatars 16 units apart, 100 units in
            // front of the camera.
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
                Game1.Player1.AvatarModel.Draw(avatarAnimation.BoneTransforms,avatarAnimation.Expression);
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
