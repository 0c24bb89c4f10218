/*
 * Runs the XNA game loop: it loads every shared asset, the four players, the camera, the
 * game-state singletons and a pool of inactive enemies, then hands each frame's Update and Draw to
 * whichever GameState is current. A state change goes through ChangeGameState, which only records
 * the pending state and starts a fade to black. updateTransition performs the swap once the screen
 * is fully black and then fades back in, and the current state's update is skipped for the whole
 * fade. The static players and camera are null until LoadContent has run, so every helper that
 * touches them depends on that order. Around this loop the class keeps a three-slot high-score
 * table, manages music cues, centres text and draws models with the rim-light shader.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Avatar_3D_Adventure
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Variables
/**============== VARIABLES ===========**/
        // Main Variables
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Used as the back-buffer width and as the width of the fade overlay; the height of 720 is
        /// written out separately in the constructor and in Draw.
        /// </summary>
        public const int GAME_WIDTH = 1280;

        // Asset Console
        public Texture2D Empty;
        public Model CubeModel;
        public SpriteFont GameFont;
        public SpriteFont ZombieFont;

        // Entities
        #region Entities
        public static PlayerIndex MenuPlayer = PlayerIndex.One;
        /// <summary>
        /// One shared generator, so repeated draws in the same tick do not share a time-based seed.
        /// </summary>
        public static Random RandomNumber = new Random();
        public EntityFactory factory;
        /// <summary>
        /// Player1 to Player4 are static and are only assigned in LoadContent; ActivePlayers,
        /// RefreshHighScores, StartANewGame and GetPlayer dereference them without null checks.
        /// </summary>
        public static Player Player1;
        public static Player Player2;
        public static Player Player3;
        public static Player Player4;
        /// <summary>
        /// Read by TestDraw and DrawWithRimLight for the view and projection matrices on every
        /// draw.
        /// </summary>
        public static MyCamera Camera;
        #endregion

        // Game States
        GameState currentState;
        /// <summary>
        /// The state waiting to become current; null when no change is pending, and cleared by
        /// updateTransition once the fade-out completes.
        /// </summary>
        GameState newState;


        // Effects
        #region Effects
        Effect effect;
        Effect animatedEffect;
        #endregion

        // Saved Game Data
        #region SaveGame
        public SaveGame SaveGame;
        /// <summary>
        /// Kept ordered with the highest score in slot 0; RefreshHighScores relies on that order
        /// when it inserts and shifts entries.
        /// </summary>
        public SaveGameData[] HighScores = { new SaveGameData(), new SaveGameData(), new SaveGameData() };
        #endregion

        // Model Assets
        #region Models
        public Model PlayerBulletModel;
        public Model PlayerImpactModel;
        public Model PlayerHilightModel;
        #endregion

        // Texture Assets
        #region Textures
        public Texture2D bullet_1;
        public Texture2D bullet_2;
        public Texture2D bullet_3;
        public Texture2D bullet_4;
        public Texture2D explosion;
        public Texture2D HUD;
        public Texture2D trailTex;
        public Texture2D trailPoopTexture;
        public Texture2D astTex;
        public Texture2D bombTex;
        public Texture2D shieldTex;
        public Texture2D tankTex;
        public Texture2D wobbleTex;
        public Texture2D zombTex;
        #endregion

        // enemy models
        #region Enemy Models
        public Model e_wobble;
        public Model e_trailPoop;
        public Model e_trail1;
        public Model e_trail2;
        public Model e_split;
        public Model e_bounce;
        public Model e_shield;
        public Model e_zombie;
        public Model e_tank;
        #endregion

        // Powerup Assets
        #region PowerUps
        // powerup models
        public Model p_rapid;
        public Model p_splash;
        public Model p_spread;
        public Texture2D p_tex;
        #endregion

        // Vectors
        public static Vector3 GRAVITY = new Vector3(0, -2.14f, 0);

        // Graphics Stuff
        public BloomComponent bloom;

        // Screen Filters
        public bool InvertedCamera = false;
        /// <summary>
        /// Alpha of the black overlay drawn over every frame: 0 leaves the scene visible and 255
        /// covers it completely.
        /// </summary>
        byte fadeAlpha = 0;
        /// <summary>
        /// True while fading toward black; once the swap happens it goes false, and fadeAlpha then
        /// counts back down to 0.
        /// </summary>
        bool fadeOut = false;
        #region WAVE VARIABLES
        /// <summary>
        /// Static wave counter, reset to 0 by StartANewGame and stored in any high-score entry
        /// RefreshHighScores creates.
        /// </summary>
        public static int Wave = 0;
        #endregion

        // Sound
        #region Sound
        AudioEngine engine;
        public SoundBank soundBank;
        WaveBank waveBank;
        /// <summary>
        /// Only replaced through the CurrentMusic property, which plays the new cue and disposes
        /// the one it replaces.
        /// </summary>
        Cue currentMusic;
        #endregion

        #endregion //-----------------------------------------------------------

        /// <summary>
        /// Sets up graphics, the save-game helper and gamer services, and seeds three default
        /// high-score entries so the comparisons in RefreshHighScores have a baseline from the
        /// first game on.
        /// </summary>
        public Game1()
            : base()
        {
            // Graphics
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = GAME_WIDTH;
            // The device must support at least shader model 2.0 for both vertex and pixel shaders.
            graphics.MinimumVertexShaderProfile = ShaderProfile.VS_2_0;
            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

            // SavedGameData
            SaveGame = new SaveGame(this);

            // Enable XNA GamerServices
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            // High scores #1
            HighScores[0].PlayerNames = new string[] { "Nova", "Ember", "Quill", "Rook" };
            // The seeded scores descend from slot 0 (10000, 5000, 1000), which matches the order
            // RefreshHighScores expects.
            HighScores[0].Wave = 12;
            HighScores[0].Score = 10000;

            // High scores #2
            HighScores[1].PlayerNames = new string[] { "Plucky", "Prisoner 13", "Spaceman", "Pixel" };
            HighScores[1].Wave = 7;
            HighScores[1].Score = 5000;

            // High scores #3
            HighScores[2].PlayerNames = new string[] { "Santa", "Runner", "Shooter", "Killer" };
            HighScores[2].Wave = 3;
            HighScores[2].Score = 1000;
        }

        /// <summary>
        /// The audio engine is created before the sound and wave banks because both banks take it
        /// as input. The Silence cue assigned here goes through the CurrentMusic setter, so
        /// currentMusic is never null afterwards, and setMusic depends on that.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize Audio Engine
            engine = new AudioEngine(@"Content\Audio\AvsZ.xgs");
            soundBank = new SoundBank(engine, @"Content\Audio\Sound Bank.xsb");
            waveBank = new WaveBank(engine, @"Content\Audio\Wave Bank.xwb");
            engine.Update();
            CurrentMusic = soundBank.GetCue("Silence");

            // Initialize Bloom
            bloom = new BloomComponent(this);

            // XNA's Game.Initialize calls LoadContent, so the audio objects and bloom exist before
            // any asset or state is loaded.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Load Content Files
            #region loaded content
            Empty = Content.Load<Texture2D>("fade");
            GameFont = Content.Load<SpriteFont>("Arial");
            ZombieFont = Content.Load<SpriteFont>("Zombie");
            effect = Content.Load<Effect>(@"Shaders\RimLight");
            animatedEffect = Content.Load<Effect>(@"Shaders\SkinnedRimLight");
            CubeModel = Content.Load<Model>("cube");

            // player bullet models
            PlayerBulletModel = Content.Load<Model>("Models/Player/bullet");
            PlayerImpactModel = Content.Load<Model>("Models/Player/impact");
            PlayerHilightModel = Content.Load<Model>("Models/Player/playerHighlight");
            bullet_1 = Content.Load<Texture2D>("Models/Player/bullet_p1");
            bullet_2 = Content.Load<Texture2D>("Models/Player/bullet_p2");
            bullet_3 = Content.Load<Texture2D>("Models/Player/bullet_p3");
            bullet_4 = Content.Load<Texture2D>("Models/Player/bullet_p4");
            explosion = Content.Load<Texture2D>("Models/Player/boom");

            HUD = Content.Load<Texture2D>("Sprites/hud");

            // Load Enemy Textures
            trailTex = Content.Load<Texture2D>("Models/Enemies/playerUV");
            // The same asset name as bombTex; ContentManager caches loads by name, so both fields
            // refer to one texture.
            trailPoopTexture = Content.Load<Texture2D>("Models/Enemies/bomb");
            astTex = Content.Load<Texture2D>("Models/Enemies/SmoothGreyStone");
            bombTex = Content.Load<Texture2D>("Models/Enemies/bomb");
            shieldTex = Content.Load<Texture2D>("Models/Enemies/shieldT");
            tankTex = Content.Load<Texture2D>("Models/Enemies/tankT");
            wobbleTex = Content.Load<Texture2D>("Models/Enemies/wobbleT");
            zombTex = Content.Load<Texture2D>("Models/Enemies/zombieT");

            // Load Enemy Models
            e_wobble = Content.Load<Model>("Models/Enemies/wobble");
            e_trailPoop = Content.Load<Model>("Models/Enemies/trailPoop");
            e_trail1 = Content.Load<Model>("Models/Enemies/trail1");
            e_trail2 = Content.Load<Model>("Models/Enemies/trail2");
            e_split = Content.Load<Model>("Models/Enemies/splitter");
            e_bounce = Content.Load<Model>("Models/Enemies/bounce");
            e_shield = Content.Load<Model>("Models/Enemies/shield");
            e_zombie = Content.Load<Model>("Models/Enemies/zombie");
            e_tank = Content.Load<Model>("Models/Enemies/tank");

            // Powerup Models
            p_rapid = Content.Load<Model>("Models/Powerup/powerup_rapid");
            p_splash = Content.Load<Model>("Models/Powerup/powerup_splash");
            p_spread = Content.Load<Model>("Models/Powerup/powerup_spread");
            p_tex = Content.Load<Texture2D>("Models/Powerup/powerupTex");
            #endregion

            // Load Assets
            factory = EntityFactory.getInstance(this);
            Player1 = factory.makeTestPlayer(Vector3.Zero, PlayerIndex.One);
            Player2 = factory.makeTestPlayer(Vector3.Zero, PlayerIndex.Two);
            Player3 = factory.makeTestPlayer(Vector3.Zero, PlayerIndex.Three);
            Player4 = factory.makeTestPlayer(Vector3.Zero, PlayerIndex.Four);
            Camera = new MyCamera(50f, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight, 1f, 5000f, this);

            // Load Game States
            #region Load GameStates
            GameState_GameOver.GetInstance(this);
            GameState_HighScores.GetInstance(this);
            GameState_Loading.GetInstance(this);
            GameState_Menu.GetInstance(this);
            GameState_Pause.GetInstance(this);
            GameState_Playing.GetInstance(this);
            GameState_PreGame.GetInstance(this);
            GameState_PressStart.GetInstance(this);
            GameState_TrialOver.GetInstance(this);
            GameState_Win.GetInstance(this);
            GameState_OtherGames.GetInstance(this);
            GameState_Corrupt.GetInstance(this);
            currentState = GameState_Splash.GetInstance(this);
            #endregion

            // Load Enemies
            #region load enemies
            for (int i = 0; i < 20; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Shield());
            for (int i = 0; i < 10; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Tank());
            for (int i = 0; i < 20; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Trail());
            for (int i = 0; i < 20; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Splitter());
            for (int i = 0; i < 40; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Wobble());
            for (int i = 0; i < 40; i++)
                EntityFactory.Enemies.Add(EntityFactory.getInstance().makeE_Zombie());
            // Every pooled enemy is marked dead so that none of them is active when play starts.
            foreach (Entity3D e in EntityFactory.Enemies)
            {
                e.Alive = false;
            }
            #endregion
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// The audio engine is pumped every frame. While updateTransition reports a fade in
        /// progress, the current state's customUpdate is skipped, but base.Update runs in both
        /// branches so registered components keep updating.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            engine.Update();
            if (!updateTransition(gameTime))
            {
                currentState.customUpdate(gameTime);
                base.Update(gameTime);
            }
            else
                base.Update(gameTime);
            
        }

        protected override void Draw(GameTime gameTime)
        {
            // Depth testing is switched on before the state draws, because its 3D models are drawn
            // inside the sprite batch.
            GraphicsDevice.RenderState.DepthBufferEnable = true;
            GraphicsDevice.PresentationParameters.EnableAutoDepthStencil = true;
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.CornflowerBlue, 1.0f, 0);

            // Immediate sorting draws sprites as soon as they are issued, so the state's 3D draws
            // and sprites interleave in call order. SaveState restores the device render state
            // when End is called.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            currentState.customDraw(spriteBatch, gameTime);
            // The overlay is the last thing drawn in the batch, so it covers everything the state
            // drew; with fadeAlpha at 0 it is fully transparent.
            spriteBatch.Draw(Empty, new Rectangle(0, 0, GAME_WIDTH, 720), new Color(Color.Black, fadeAlpha));
            spriteBatch.End();
            base.Draw(gameTime);
        }


#region Utilities

        /// <summary>
        /// This method can be used to launch the XBOX Live Marketplace to
        /// purchase game.
        /// </summary>
        /// <param name="playerIndex"></param>
        public void PurchaseGame(PlayerIndex playerIndex)
        {
            // If the profile lacks the privilege to open the marketplace, the sign-in guide is
            // shown instead, with one pane and online profiles only.
            try
            {
                Guide.ShowMarketplace(playerIndex);
            }
            catch (GamerPrivilegeException)
            {
                Guide.ShowSignIn(1, true);
            }
        }

        /// <summary>
        /// Counts the players whose InGame flag is set, giving a result from 0 to 4.
        /// </summary>
        public int ActivePlayers()
        {
            int total = 0;
            if (Player1.InGame) total++;
            if (Player2.InGame) total++;
            if (Player3.InGame) total++;
            if (Player4.InGame) total++;
            return total;
        }

        /// <summary>
        /// Gives a shifted high-score slot its own object instead of aliasing the slot above it. It
        /// writes names at indexes 0 to 3, so a new SaveGameData must already hold a PlayerNames
        /// array with at least four entries.
        /// </summary>
        private SaveGameData clone(SaveGameData sgData)
        {
            SaveGameData clone = new SaveGameData();
            clone.PlayerNames[0] = sgData.PlayerNames[0];
            clone.PlayerNames[1] = sgData.PlayerNames[1];
            clone.PlayerNames[2] = sgData.PlayerNames[2];
            clone.PlayerNames[3] = sgData.PlayerNames[3];
            clone.Score = sgData.Score;
            clone.Wave = sgData.Wave;
            return clone;
        }

        /// <summary>
        /// Totals the four players' scores into one entry and inserts it at the first slot it
        /// strictly beats, pushing lower entries down; the old third entry is dropped, and a tie
        /// does not enter the table. Example: with 10000/5000/1000, a total of 6000 fails the first
        /// test and passes the second, so slot 2 gets a copy of 5000 and the table becomes
        /// 10000/6000/5000.
        /// </summary>
        public void RefreshHighScores()
        {
            int score = Player1.Score + Player2.Score + Player3.Score + Player4.Score;
            SaveGameData result = new SaveGameData();
            result.PlayerNames[0] = Player1.PlayerName;
            result.PlayerNames[1] = Player2.PlayerName;
            result.PlayerNames[2] = Player3.PlayerName;
            result.PlayerNames[3] = Player4.PlayerName;
            result.Score = score;
            result.Wave = Wave;
            if(score > HighScores[0].Score)
            {
                HighScores[2] = clone(HighScores[1]);
                HighScores[1] = clone(HighScores[0]);
                HighScores[0] = result;
            }
            else if(score > HighScores[1].Score)
            {
                HighScores[2] = clone(HighScores[1]);
                HighScores[1] = result;
            }
            else if(score > HighScores[2].Score)
            {
                HighScores[2] = result;
            }
        }

        /// <summary>
        /// Resets the wave, timers, weapons, scores, positions and avatar models of all four
        /// players, then queues the loading state.
        /// </summary>
        public void StartANewGame()
        {
            GameState_GameOver.GetInstance(this).SavingCompleted = false;
            GameState_Win.GetInstance(this).SavingCompleted = false;

            Wave = 0;
            GameState_PreGame.GetInstance(this).pTimer = 0;

            Player1.WeaponType = WeaponType.Normal;
            Player2.WeaponType = WeaponType.Normal;
            Player3.WeaponType = WeaponType.Normal;
            Player4.WeaponType = WeaponType.Normal;

            Player1.Score = 0;
            Player2.Score = 0;
            Player3.Score = 0;
            Player4.Score = 0;
            Player1.Alive = true;
            Player2.Alive = true;
            Player3.Alive = true;
            Player4.Alive = true;
            // The four players start at the corners of a square centred on the origin, each 100
            // units out on x and on z.
            Player1.Teleport(new Vector3(-100, 0, 100));
            Player2.Teleport(new Vector3(100, 0, 100));
            Player3.Teleport(new Vector3(-100, 0, -100));
            Player4.Teleport(new Vector3(100, 0, -100));

            Player1.RefreshAvatarModel();
            Player2.RefreshAvatarModel();
            Player3.RefreshAvatarModel();
            Player4.RefreshAvatarModel();

            // This only queues the loading state and starts the fade; the actual swap happens
            // frames later in updateTransition. The Reset and camera update below take effect
            // straight away.
            ChangeGameState(GameState_Loading.GetInstance(this));
            GameState_Playing.GetInstance(this).Reset();
            Camera.customUpdate();

            // With exactly one active player every player gets 3 lives; any other count, including
            // zero, sets every player's lives to 0.
            if (ActivePlayers() == 1)
            {
                Player1.Lives = 3;
                Player2.Lives = 3;
                Player3.Lives = 3;
                Player4.Lives = 3;
            }
            else
            {
                Player1.Lives = 0;
                Player2.Lives = 0;
                Player3.Lives = 0;
                Player4.Lives = 0;
            }
        }

        /// <summary>
        /// Formats a duration as minutes:seconds:milliseconds. Values of 30 minutes or more become
        /// 30:00:000, and values of 1 ms or less become a dashed placeholder. Example: 125042 gives
        /// 2 minutes and a remainder of 5042, which splits into 5 seconds and 42 ms, producing
        /// 02:05:042. Fractional milliseconds are truncated by the int cast.
        /// </summary>
        public string convertMillisecondsToTime(float milliseconds)
        {
            if (milliseconds >= 1800000)
                return "30:00:000";
            if (milliseconds <= 1)
                return "--:--:--";
            int minutes = (int)(milliseconds / 60000);
            int seconds = (int)(milliseconds % 60000);
            int millis = seconds % 1000;
            seconds = seconds / 1000;

            string s_min;
            if (minutes < 10)
                s_min = "0" + minutes;
            else
                s_min = minutes + "";
            string s_sec;
            if (seconds < 10)
                s_sec = "0" + seconds;
            else
                s_sec = seconds + "";
            string s_mil;
            if (millis < 10)
                s_mil = "00" + millis;
            else if (millis < 100)
                s_mil = "0" + millis;
            else
                s_mil = millis + "";
            return s_min + ":" + s_sec + ":" + s_mil;
        }



        #endregion

#region State Transitions

        // Game State Stuff
        // --------------------------------------------------------------
        #region Game State Stuff
        public void ChangeGameState(GameState gameState)
        {
            // Calling this again before the swap replaces the pending state without restarting the
            // fade. Passing null fades out and back in without changing the state.
            newState = gameState;
            fadeOut = true;
        }

        /// <summary>
        /// Returns true on every frame of a fade in either direction, which tells Update to skip
        /// the state's logic. The sums are compared as ints before any byte is written, so
        /// fadeAlpha clamps at 255 or 0 instead of wrapping. At 16 ms per frame the fade-out
        /// reaches 240 after 15 frames; on the 16th frame 256 ≥ 255, so alpha clamps and the state
        /// swaps in that same frame. The fade-in then subtracts at the same rate.
        /// </summary>
        private bool updateTransition(GameTime gameTime)
        {
            if (fadeOut)
            {
                if (fadeAlpha + gameTime.ElapsedGameTime.Milliseconds >= byte.MaxValue)
                {
                    fadeAlpha = byte.MaxValue;
                    fadeOut = false;
                    if (newState != null)
                    {
                        currentState = newState;
                        newState = null;
                    }
                }
                else
                    fadeAlpha += (byte)gameTime.ElapsedGameTime.Milliseconds;
                // Rumble is set to zero on all four pads on every fading frame, because the
                // current state's update is not running during the fade.
                GamePad.SetVibration(PlayerIndex.One, 0, 0);
                GamePad.SetVibration(PlayerIndex.Two, 0, 0);
                GamePad.SetVibration(PlayerIndex.Three, 0, 0);
                GamePad.SetVibration(PlayerIndex.Four, 0, 0);
                return true;
            }
            else
            {
                if (fadeAlpha > 0)
                {
                    if (fadeAlpha - gameTime.ElapsedGameTime.Milliseconds > 0)
                        fadeAlpha -= (byte)gameTime.ElapsedGameTime.Milliseconds;
                    else
                        fadeAlpha = 0;
                    GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    GamePad.SetVibration(PlayerIndex.Two, 0, 0);
                    GamePad.SetVibration(PlayerIndex.Three, 0, 0);
                    GamePad.SetVibration(PlayerIndex.Four, 0, 0);
                    return true;
                }
                else
                    return false;
            }
        }
        #endregion

#endregion

#region Draw Utilities
        /// <summary>
        /// Uses the class's spriteBatch, so it may only be called between Begin and End, which in
        /// practice means from a state's customDraw.
        /// </summary>
        public void DrawStringCentered(string text, Vector2 textPosition, Color color)
        {
            DrawStringCentered(ZombieFont, text, textPosition, color);
        }

        public void DrawStringCentered(SpriteFont drawFont, string text, Vector2 textPosition, Color color)
        {
            // Subtracts half the measured size so the text is centred on the given point,
            // truncating to whole pixels. Example: text measuring 200×40 at (640,360) is drawn
            // from (540,340).
            Vector2 textSize = drawFont.MeasureString(text) * .5f;
            textPosition.X = (int)(textPosition.X - textSize.X);
            textPosition.Y = (int)(textPosition.Y - textSize.Y);
            spriteBatch.DrawString(drawFont, text, textPosition, color);
        }
        /// <summary>
        /// Any index other than One, Two or Three returns Player4.
        /// </summary>
        public Player GetPlayer(PlayerIndex pIndex)
        {
            if (pIndex == PlayerIndex.One)
                return Player1;
            else if (pIndex == PlayerIndex.Two)
                return Player2;
            else if (pIndex == PlayerIndex.Three)
                return Player3;
            else
                return Player4;
        }
#endregion

#region Sound and Music

        /// <summary>
        /// Setting null always fetches and plays a fresh Silence cue. Setting the cue that is
        /// already current does nothing. Otherwise the new cue starts first and the previous one is
        /// disposed afterwards.
        /// </summary>
        public Cue CurrentMusic
        {
            get { return currentMusic; }
            set
            {
                if (value == null)
                {
                    Cue temp = currentMusic;
                    currentMusic = soundBank.GetCue("Silence");
                    currentMusic.Play();
                    if (temp != null) temp.Dispose();
                }
                else
                {
                    if (currentMusic == value)
                        return;
                    Cue temp = currentMusic;
                    currentMusic = value;
                    currentMusic.Play();
                    if (temp != null) temp.Dispose();
                }

            }
        }

        /// <summary>
        /// Compares track names so that asking for the track already playing does not restart it;
        /// this reads currentMusic.Name, which relies on the Silence cue set in Initialize. A null
        /// name goes straight to Silence without the name check, so the Silence cue is restarted.
        /// </summary>
        public void setMusic(string trackName)
        {
            if (trackName != null)
            {
                if (trackName.Equals(currentMusic.Name))
                    return;
                else
                    CurrentMusic = soundBank.GetCue(trackName);
            }
            else
                CurrentMusic = soundBank.GetCue("Silence");
        }

        /// <summary>
        /// Fire-and-forget: a new cue is fetched and played, and no reference to it is kept.
        /// </summary>
        public void playSound(string soundName)
        {
            Cue cue = soundBank.GetCue(soundName);
            cue.Play();
        }

#endregion

#region Model drawing
        /// <summary>
        /// Every mesh effect must be a BasicEffect, because the foreach cast throws otherwise; that
        /// includes a model whose parts DrawWithRimLight has already switched to the rim-light
        /// effect. With XNA's row-vector order the model is scaled, then rotated about Y, then
        /// moved to Position.
        /// </summary>
        public void TestDraw(Model Model, Vector3 Position, float rotation, Vector3 dimensions)
        {
            Matrix[] boneTransforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(boneTransforms);
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = boneTransforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(dimensions) *
                        Matrix.CreateRotationY(rotation) *
                        Matrix.CreateTranslation(Position);
                    effect.View = Game1.Camera.ViewMatrix;
                    effect.Projection = Game1.Camera.ProjectionMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// The same as the scaled overload, except the bone transform goes straight into the Y
        /// rotation and translation.
        /// </summary>
        public void TestDraw(Model Model, Vector3 Position, float rotation)
        {
            Matrix[] boneTransforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(boneTransforms);
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = boneTransforms[mesh.ParentBone.Index] *
                        Matrix.CreateRotationY(rotation) *
                        Matrix.CreateTranslation(Position);
                    effect.View = Game1.Camera.ViewMatrix;
                    effect.Projection = Game1.Camera.ProjectionMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Sets the camera, texture, opacity and fixed rim parameters once, then for each mesh part
        /// assigns the rim-light effect and sets World and WorldIT before the mesh draws. The
        /// assignment to part.Effect stays on the model after this call returns. Z rotation is
        /// applied before Y rotation.
        /// </summary>
        public void DrawWithRimLight(Entity3D entity3D)
        {
            Matrix[] boneTransforms = new Matrix[entity3D.Model.Bones.Count];
            entity3D.Model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            effect.Parameters["View"].SetValue(Camera.ViewMatrix);
            effect.Parameters["ViewI"].SetValue(Matrix.Invert(Camera.ViewMatrix));
            effect.Parameters["Projection"].SetValue(Camera.ProjectionMatrix);
            effect.Parameters["Texture"].SetValue(entity3D.Texture);
            effect.Parameters["Rim_Start"].SetValue(0.6f);
            effect.Parameters["Rim_End"].SetValue(1.0f);
            effect.Parameters["Rim_Multiplier"].SetValue(0.75f);
            effect.Parameters["Rim_Color"].SetValue(Color.White.ToVector4());
            effect.Parameters["Opacity"].SetValue(entity3D.Opacity);


            foreach (ModelMesh mesh in entity3D.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                    effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index]
                        * Matrix.CreateRotationZ(entity3D.rotationZ) * Matrix.CreateRotationY(entity3D.rotationY)
                        * Matrix.CreateTranslation(entity3D.Position));
                    // The inverse-transpose for normals takes the bone, the entity's rotation and
                    // its translation, as the World matrix above does.
                    effect.Parameters["WorldIT"].SetValue(
                        Matrix.Transpose(Matrix.Invert(
                            boneTransforms[mesh.ParentBone.Index] *
                            Matrix.CreateRotationZ(entity3D.rotationZ) * Matrix.CreateRotationY(entity3D.rotationY) *
                            Matrix.CreateTranslation(entity3D.Position)
                            )));
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// The scale is applied in model space, before the Z and Y rotations, in the World matrix
        /// only.
        /// </summary>
        public void DrawWithRimLight(Entity3D entity3D, float scale)
        {
            Matrix[] boneTransforms = new Matrix[entity3D.Model.Bones.Count];
            entity3D.Model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            effect.Parameters["View"].SetValue(Camera.ViewMatrix);
            effect.Parameters["ViewI"].SetValue(Matrix.Invert(Camera.ViewMatrix));
            effect.Parameters["Projection"].SetValue(Camera.ProjectionMatrix);
            effect.Parameters["Texture"].SetValue(entity3D.Texture);
            effect.Parameters["Rim_Start"].SetValue(0.6f);
            effect.Parameters["Rim_End"].SetValue(1.0f);
            effect.Parameters["Rim_Multiplier"].SetValue(0.75f);
            effect.Parameters["Rim_Color"].SetValue(Color.White.ToVector4());
            effect.Parameters["Opacity"].SetValue(entity3D.Opacity);


            foreach (ModelMesh mesh in entity3D.Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                    effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(scale) * Matrix.CreateRotationZ(entity3D.rotationZ) * Matrix.CreateRotationY(entity3D.rotationY)
                        * Matrix.CreateTranslation(entity3D.Position));
                    effect.Parameters["WorldIT"].SetValue(
                        Matrix.Transpose(Matrix.Invert(
                            boneTransforms[mesh.ParentBone.Index] *
                            Matrix.CreateRotationZ(entity3D.rotationZ) * Matrix.CreateRotationY(entity3D.rotationY) *
                            Matrix.CreateTranslation(entity3D.Position)
                            )));
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a model by position alone, with no rotation, taking the texture and opacity
        /// directly instead of from an entity. CreateRotationY(0) is the identity, so WorldIT is
        /// built from the same transform as World.
        /// </summary>
        public void DrawWithRimLight(Vector3 position, Model model, Texture2D texture, float opacity)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            effect.Parameters["View"].SetValue(Camera.ViewMatrix);
            effect.Parameters["ViewI"].SetValue(Matrix.Invert(Camera.ViewMatrix));
            effect.Parameters["Projection"].SetValue(Camera.ProjectionMatrix);
            effect.Parameters["Texture"].SetValue(texture);
            effect.Parameters["Rim_Start"].SetValue(0.6f);
            effect.Parameters["Rim_End"].SetValue(1.0f);
            effect.Parameters["Rim_Multiplier"].SetValue(0.75f);
            effect.Parameters["Rim_Color"].SetValue(Color.White.ToVector4());
            effect.Parameters["Opacity"].SetValue(opacity);


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                    effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index]
                        * Matrix.CreateTranslation(position));
                    effect.Parameters["WorldIT"].SetValue(
                        Matrix.Transpose(Matrix.Invert(
                            boneTransforms[mesh.ParentBone.Index] *
                            Matrix.CreateRotationY(0) *
                            Matrix.CreateTranslation(position)
                            )));
                }
                mesh.Draw();
            }
        }
#endregion
    }
}
