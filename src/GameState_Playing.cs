/*
 * Runs the arena play loop as a singleton game state. Each update either counts down a fade once
 * every player slot is dead or out of the game, or advances a mode machine: Load shows the wave
 * number, Attack feeds queued enemies into the world, and BreakTime fades the arena out before the
 * next one is built. LoadNextWave queues the waves row for Game1.Wave, Reset starts a run through
 * it, and clearing the last row leads to the win state. Drawing renders a break-time card
 * offscreen, then the scene into a bloom target, then overlays.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class GameState_Playing : GameState
    {
        // Static Fields
        private static GameState_Playing instance;

        // Constants
        private const int DEATH_FADEOUT_TIME = 1530; // Time To Wait Until Game Over State When All Players Are Dead
        private const int LOAD_TIME = 800; // How Long The Loading Time Lasts
        private const int SPAWN_TIME = 1200; // Time Between Enemy Spawns During Attacks
        private const int BREAK_TIME = 6000; // Time Between Waves
        private const int DEATH_PENALTY = 1000; // Points Lost per Death
        private const int CONCURRENT_SPAWNS = 3; // Amount Of Enemies That Can Spawn At A Given Time

        // Fields
        public float DeathTimer = -100;
        /// <summary>
        /// Millisecond countdown shared by every mode. What happens when it reaches zero depends on
        /// GameMode, so each mode change also sets it.
        /// </summary>
        public float GameTimer = LOAD_TIME; // Arena Timer
        public GameMode GameMode = GameMode.Load; // Current Arena Mode

        /// <summary>
        /// Offscreen 512x512 target the break-time card is drawn into whenever it is shown. Its
        /// texture is then applied to breakTimeDetail.
        /// </summary>
        private RenderTarget2D breakTimeRenderTarget; // Where We Draw The Break Time Image
        private SpriteFont breakTimeFont; // The Font We Use For Break Time
        private Model breakTime; // Break Time BG Image        
        private Detail breakTimeDetail; // Break Time BG
        private Texture2D breakTimeBG; // Break Time BG Texture
        private Texture2D breakTimeTexture; // Texture To Draw Break Time Image

        private RenderTarget2D bloomBlurRenderTarget;
        private Texture2D bloomBlurTexture;

        /// <summary>
        /// Enemies built for the current wave but not yet spawned. Attack mode moves them one at a
        /// time into EntityFactory.Enemies.
        /// </summary>
        public List<Enemy> currentWave = new List<Enemy>(); // Enemies Left In The Current Wave
        /// <summary>
        /// Stops the arena from being built twice. loadNewLevel sets it, BreakTime sets it after
        /// clearing the faded arena, and the end of a break clears it so LoadNextWave builds a new
        /// arena.
        /// </summary>
        private bool loadedNewLevel = false; // True When A New Level Has Been Loaded
        private List<Detail> currentLevel = new List<Detail>(); // Contains Current Level Data
        /// <summary>
        /// Starts at 100, outside the 0 to 1 range the property clamps to, because the field
        /// initializer bypasses the setter; Reset assigns 1 through the property.
        /// </summary>
        private float currentLevelOpacity = 100f; // Current Opacity For Each Detail In currentLevel

        /// <summary>
        /// Parallel lists with ten entries each; loadNewLevel reads the same index, Game1.Wave / 3,
        /// from all three.
        /// </summary>
        private List<Detail> levelGrounds = new List<Detail>(); // All Possible Arena Ground Pieces
        private List<Detail> levelBorders = new List<Detail>(); // All Possible Arena Border Pieces
        /// <summary>
        /// Every entry is null, so no special piece is ever added. The waves table below has one
        /// row per wave index (31 rows) and seven columns in the same order as the switch in
        /// LoadNextWave: Zombie, Bounce, Shield, Splitter, Trail, Tank, Wobble.
        /// </summary>
        private List<Detail> levelDetails = new List<Detail>(); // All Possible Arena Detail (Special) Pieces

        // Waves Per Level
        private int[,] waves = new int[,]{
                                          {30,  0, 0, 0, 0, 0, 0}, // Wave 0  -  Ingame# 1    (Zombies Only)
                                          {25,  0, 0, 0, 0, 0, 0}, // Wave 1  -  Ingame# 2    (Zombies Only)
                                          {30,  0, 0, 0, 3, 0, 0}, // Wave 2  -  Ingame# 3    (Zombies x30, Trails x3)
                                          { 0,  6, 0, 3, 0, 0, 0}, // Wave 3  -  Ingame# 4    (Bounce x6, Splitters x3)
                                          {10,  0, 0, 0, 0, 0,30}, // Wave 4  -  Ingame# 5    (Zombies x10, Wobbles x30)
                                          {25,  0, 5, 0, 0, 0, 0}, // Wave 5  -  Ingame# 6    (Zombies x25, Shields x5)
                                          {30,  0, 0, 0, 0, 1, 0}, // Wave 6  -  Ingame# 7    (Zombies x30, Tanks x1)
                                          { 0, 10, 0,10, 0, 0, 0}, // Wave 7  -  Ingame# 8    (Bounce x10, Splitters x10)
                                          {20,  0, 5, 0, 0, 0,25}, // Wave 8  -  Ingame# 9    (Zombies x20, Shields x5, Wobbles x25)
                                          { 0,  0, 0, 0, 5, 1, 0}, // Wave 9  -  Ingame# 10   (Trails x5, Tanks x1)
                                          {50,  0, 0, 0, 0, 0, 0}, // Wave 10 -  Ingame# 11   (Zombies x50)
                                          {40,  0, 0,10, 0, 0, 0}, // Wave 11 -  Ingame# 12   (Zombies x40, Splitters x10)
                                          {20,  0, 5, 0, 5, 0, 0}, // Wave 12 -  Ingame# 13   (Zombies x20, Shields x5, Trails x5)
                                          { 0,  0, 0, 5, 0, 0,40}, // Wave 13 -  Ingame# 14   (Splitters x5, Wobbles x40)
                                          {30,  0, 0, 0, 0, 0,30}, // Wave 14 -  Ingame# 15   (Zombies x30, Wobbles x30)
                                          { 0,  0, 0, 0, 6, 2, 0}, // Wave 15 -  Ingame# 16   (Trails x6, Tanks x2)
                                          { 0, 10, 7, 0, 0, 0, 0}, // Wave 16 -  Ingame# 17   (Bounce x10, Shield x7)
                                          { 0, 30, 2, 0, 0, 0,20}, // Wave 17 -  Ingame# 18   (Bounce x30, Shield x2, Wobbles x20)
                                          { 0,  0, 0, 0,10, 0, 0}, // Wave 18 -  Ingame# 19   (Trails x10)
                                          {40,  0, 0, 5, 0, 0,30}, // Wave 19 -  Ingame# 20   (Zombies x40, Splitters x5, Wobbles x30)
                                          { 0, 40, 0, 0, 5, 0, 0}, // Wave 20 -  Ingame# 21   (Bounce x40, Trails x5)
                                          {30,  0, 5, 0, 0, 1, 0}, // Wave 21 -  Ingame# 22   (Zombies x30, Shields x5, Tanks x1)
                                          { 0,  0, 3, 0, 0, 2,30}, // Wave 22 -  Ingame# 23   (Shields x3, Tanks x2, Wobbles x30)
                                          {30,  0, 0,10, 6, 0, 0}, // Wave 23 -  Ingame# 24   (Zombies x30, Splitters x10, Trails x6)
                                          {40,  0,10, 0, 0, 0, 0}, // Wave 24 -  Ingame# 25   (Zombies x40, Shields x10)
                                          { 0,  0, 0, 5, 3, 0,20}, // Wave 25 -  Ingame# 26   (Splitters x5, Trails x3, Wobbles x20)
                                          {50,  0, 4, 0, 0, 0,20}, // Wave 26 -  Ingame# 27   (Zombies x50, Shields x4, Wobbles x20)
                                          { 0, 30, 5, 0, 5, 0, 0}, // Wave 27 -  Ingame# 28   (Bounce x30, Shields x5, Trails x5)
                                          { 0, 70, 5, 0, 0, 0, 0}, // Wave 28 -  Ingame# 29   (Bounce x70, Shields x5)
                                          { 0, 10, 0, 0, 0, 4, 0}, // Wave 29 -  Ingame# 30   (Bounce x10, Tanks x4)
                                          {70,  0, 0,10, 0, 0,70}, // Wave 30 -  Ingame# 31   (Zombies x70, Splitters x10, Wobbles x70)
                                          };

        /// <summary>
        /// Because the instance is reused, fields carry over between runs; Reset restores the ones
        /// a new run depends on.
        /// </summary>
        public static GameState_Playing GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Playing(game);
            return instance;
        }

        private GameState_Playing(Game1 game)
          : base(game)
        {
        }

        /// <summary>
        /// The setter clamps to 0..1, so the per-update fade steps stop exactly at full or zero;
        /// for example 0.995 + 0.0085 is stored as 1.
        /// </summary>
        public float CurrentLevelOpacity
        {
            get
            {
                return currentLevelOpacity;
            }
            set
            {
                if (value > 1)
                    value = 1;

                else if (value < 0)
                    value = 0;

                currentLevelOpacity = value;
            }
        }

        #region Initialization Methods

        /// <summary>
        /// makeLevelBasics runs before any arena piece is built through the same factory. The three
        /// lists are filled in one fixed order so that each index names one arena's ground, border
        /// and detail together.
        /// </summary>
        public override void customLoadContent()
        {
            EntityFactory.getInstance().makeLevelBasics();

            breakTime = game.Content.Load<Model>("Models/Arenas/BreakTime/level_breakTime_ground");
            breakTimeDetail = new Detail(new Vector3(0, -110, 0), breakTime, new Vector3(50), game);
            breakTimeBG = game.Content.Load<Texture2D>("Models/Arenas/BreakTime/breakTime");
            // Loads the same asset as breakTimeBG as a starting value; customDraw replaces it with
            // the render target's texture each time the card is drawn.
            breakTimeTexture = game.Content.Load<Texture2D>("Models/Arenas/BreakTime/breakTime");
            breakTimeFont = game.Content.Load<SpriteFont>("BreakTimeFont");
            breakTimeRenderTarget = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, game.GraphicsDevice.DisplayMode.Format);

            // Scene target of game width by 720 pixels. The whole frame is drawn here before being
            // copied to the back buffer.
            bloomBlurRenderTarget = new RenderTarget2D(game.GraphicsDevice, Game1.GAME_WIDTH, 720, 1, game.GraphicsDevice.DisplayMode.Format);

            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/grass/level_grass_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desk/level_desk_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/stadium/level_stadium_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/3D/level_3D_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/grass/level_grass2_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/street/level_street_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desk/level_desk2_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/funhouse/level_funhouse_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desert/level_desert_ground"));
            levelGrounds.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/3D/level_3D2_ground"));

            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/grass/level_grass_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desk/level_desk_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/stadium/level_stadium_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/3D/level_3D_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/grass/level_grass2_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/street/level_street_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desk/level_desk_border"));
            // Index 7 has no border, so loadNewLevel's null check leaves that arena with its
            // ground only.
            levelBorders.Add(null);
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/desert/level_desert_border"));
            levelBorders.Add(EntityFactory.getInstance().makeDetail("Models/Arenas/3D/level_3D2_border"));

            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
            levelDetails.Add(null);
        }

        #endregion
        
        #region Main Game Methods

        /// <summary>
        /// While DeathTimer is positive only the countdown runs, so the world freezes during the
        /// fade. Otherwise the mode step runs first; then arena opacity is applied and players,
        /// camera, entities and effects are updated in that order.
        /// </summary>
        public override void customUpdate(GameTime gameTime)
        {
            // If No Player Is Alive
            if (DeathTimer < 0) if (Game1.Player1.InGame && !Game1.Player1.Alive || !Game1.Player1.InGame)
                    if (Game1.Player2.InGame && !Game1.Player2.Alive || !Game1.Player2.InGame)
                        if (Game1.Player3.InGame && !Game1.Player3.Alive || !Game1.Player3.InGame)
                            if (Game1.Player4.InGame && !Game1.Player4.Alive || !Game1.Player4.InGame)
                            {
                                // This is also reached when no player is in the game at all. It
                                // can only be armed while DeathTimer is negative, so after the
                                // countdown ends at 0 it stays disarmed until Reset sets -100.
                                DeathTimer = DEATH_FADEOUT_TIME;
                            }
             
            if (DeathTimer > 0) // If All Players Dead At Some Point
            {
                DeathTimer -= gameTime.ElapsedGameTime.Milliseconds; // Count Down
                
                if (DeathTimer <= 0)
                {
                    game.ChangeGameState(GameState_GameOver.GetInstance(game)); // Move To Game Over Menu
                    game.setMusic("Silence"); // Stop Music
                    // Setting 0 keeps DeathTimer out of both the arm check and this countdown.
                    DeathTimer = 0;
                }
            }
            else
            {
                // Load Mode
                if (GameMode == GameMode.Load)
                {
                    // When this reaches zero after the 800 ms set by LoadNextWave, launchNextWave
                    // picks the next mode and its timer.
                    GameTimer -= gameTime.ElapsedGameTime.Milliseconds;

                    if (GameTimer <= 0)
                    {
                        GameTimer = 5000;
                        launchNextWave();
                    }

                    // The step is per update, not scaled by elapsed time; rising from 0 to 1 takes
                    // 118 updates at 0.0085 each.
                    if (CurrentLevelOpacity < 1)
                    {
                        CurrentLevelOpacity += 0.0085f;
                    }
                }
                else if (GameMode == GameMode.Attack)
                {
                    CurrentLevelOpacity = 1; // Make Sure Fully Visible

                    // Handle Things
                    GameTimer -= gameTime.ElapsedGameTime.Milliseconds;

                    // Spawning and the end-of-wave check happen only on these ticks, one every
                    // 1200 ms, so a cleared wave is noticed up to one tick late.
                    if (GameTimer <= 0)
                    {
                        GameTimer = SPAWN_TIME;
                        // Attempts per tick grow with the player count. With two active players, 3
                        // + 2 * 2 = 7 enemies can enter at once, or fewer if the queue empties or
                        // the active cap is reached.
                        for (int i = 0; i < CONCURRENT_SPAWNS + game.ActivePlayers() * 2; i++)
                        {
                            if (currentWave.Count > 0 && EntityFactory.HowManyActiveEnemies() < EntityFactory.MAX_ACTIVE_ENEMIES)
                            {
                                // A random queue index mixes enemy types instead of spawning them
                                // in table order.
                                int randomEnemy = Game1.RandomNumber.Next(0, currentWave.Count);
                                
                                // Each enemy is placed and given a target before joining the
                                // active list, then removed from the queue so it spawns only once.
                                currentWave[randomEnemy].Teleport(EntityFactory.getInstance().GetValidPosition());
                                currentWave[randomEnemy].GetNewTarget();

                                EntityFactory.Enemies.Add(currentWave[randomEnemy]);
                                currentWave.RemoveAt(randomEnemy);
                            }
                        }

                        if (currentWave.Count <= 0 && EntityFactory.HowManyActiveEnemies() <= 0)
                        {
                            GameTimer = 5000;
                            // waves has 31 rows, so finishing wave index 30 leads to the win
                            // state.
                            if (Game1.Wave >= (waves.GetLength(0) - 1))
                            {
                                game.ChangeGameState(GameState_Win.GetInstance(game));
                                game.setMusic("Silence");

                            }
                            // Otherwise every third wave index, including zero, gets a break before
                            // the next wave; the break's end then loads a new arena.
                            else if (Game1.Wave % 3 == 0)
                                enterBreakTime();
                            else
                                LoadNextWave();
                        }
                    }
                }
                else if (GameMode == GameMode.BreakTime)
                {
                    GameTimer -= gameTime.ElapsedGameTime.Milliseconds;

                    if (GameTimer <= 0)
                    {
                        GameTimer = 5000;
                        // Clearing the flag here makes LoadNextWave build the next arena from the
                        // wave index that has just ended.
                        loadedNewLevel = false;
                        LoadNextWave();
                    }

                    // Opacity falls by 0.0075 per update, about 134 updates from 1 to 0. Once the
                    // clamp holds it at 0, the old arena is removed a single time.
                    if (CurrentLevelOpacity > 0)
                    {
                        CurrentLevelOpacity -= 0.0075f;
                    }
                    else if (!loadedNewLevel)
                    {
                        currentLevel.Clear();
                        loadedNewLevel = true;
                    }
                }

                // This runs on every update, so Load's fade-in and BreakTime's fade-out reach each
                // arena piece.
                foreach (Detail d in currentLevel)
                {
                    d.Opacity = CurrentLevelOpacity;
                }

                // Handle Player Update
                if (Game1.Player1.InGame) Game1.Player1.customUpdate(gameTime);
                if (Game1.Player2.InGame) Game1.Player2.customUpdate(gameTime);
                if (Game1.Player3.InGame) Game1.Player3.customUpdate(gameTime);
                if (Game1.Player4.InGame) Game1.Player4.customUpdate(gameTime);

                Game1.Camera.customUpdate();

                foreach (Entity3D e in EntityFactory.GetActiveEntities())
                    e.customUpdate(gameTime);
                foreach (fxObject fx in EntityFactory.GetActiveFXObjects())
                    fx.customUpdate(gameTime);
            }

        }

        /// <summary>
        /// Expects spriteBatch already begun, since both branches draw into it or end it before any
        /// Begin here, and leaves the final Begin open for the caller to end.
        /// </summary>
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Draw Break Time Image

            if (GameMode != GameMode.Attack)
            {
                #region Break Time Drawing

                game.GraphicsDevice.SetRenderTarget(0, breakTimeRenderTarget);
                spriteBatch.Draw(breakTimeBG, new Vector2(0, 0), Color.White);

                // In Load mode the card reads GO!! instead.
                if (GameMode == GameMode.BreakTime)
                {
                    // Positions are within the 512x512 card, so x = 256 centres the text; the
                    // second line shows the break time left on GameTimer.
                    game.DrawStringCentered(breakTimeFont, "GET READY!", new Vector2(256, 224), Color.Black);

                    game.DrawStringCentered(breakTimeFont, game.convertMillisecondsToTime(GameTimer), new Vector2(256, 288), Color.Black);
                }
                else
                    game.DrawStringCentered(breakTimeFont, "GO!!", new Vector2(256, 224), Color.DarkRed);



                // The total sums all four player scores, including slots not in the game.
                game.DrawStringCentered(Game1.Player1.hudFont, "TOTAL SCORE: " +
                    (Game1.Player1.Score + Game1.Player2.Score + Game1.Player3.Score + Game1.Player4.Score).ToString(), new Vector2(256, 420), Color.Black);


                // Ending the batch flushes the card into its target before the target is switched
                // away.
                spriteBatch.End();

                game.GraphicsDevice.SetRenderTarget(0, null);
                // The card texture is read only after the target is unset, and then becomes the
                // texture of the 3D detail drawn in the scene.
                breakTimeTexture = breakTimeRenderTarget.GetTexture();
                breakTimeDetail.Texture = breakTimeTexture;

                // Draw The Image To The BloomBlur Texture To Add The Glow Around It
                game.GraphicsDevice.SetRenderTarget(0, bloomBlurRenderTarget);
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                breakTimeDetail.Opacity = 1;
                breakTimeDetail.customDraw();

                #endregion
            }
            else // If In Attack Mode, Draw Directly To BloomBlurTexture
            {
                game.GraphicsDevice.SetRenderTarget(0, bloomBlurRenderTarget);
            }

            // From here both branches draw into the bloom target: arena pieces, in-game players,
            // entities and effects, then each player's extra sprite drawing.
            foreach (Detail d in currentLevel)
                d.customDraw();

            if (Game1.Player1.InGame) Game1.Player1.customDraw();
            if (Game1.Player2.InGame) Game1.Player2.customDraw();
            if (Game1.Player3.InGame) Game1.Player3.customDraw();
            if (Game1.Player4.InGame) Game1.Player4.customDraw();

            foreach (Entity3D e in EntityFactory.GetActiveEntities())
                e.customDraw();
            foreach (fxObject fx in EntityFactory.GetActiveFXObjects())
                fx.customDraw();

            if (Game1.Player1.InGame) Game1.Player1.DrawOtherStuff(spriteBatch);
            if (Game1.Player2.InGame) Game1.Player2.DrawOtherStuff(spriteBatch);
            if (Game1.Player3.InGame) Game1.Player3.DrawOtherStuff(spriteBatch);
            if (Game1.Player4.InGame) Game1.Player4.DrawOtherStuff(spriteBatch);

            spriteBatch.End();


            game.GraphicsDevice.SetRenderTarget(0, null);
            // The finished scene is copied to the back buffer before game.bloom.Draw is called.
            bloomBlurTexture = bloomBlurRenderTarget.GetTexture();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            spriteBatch.Draw(bloomBlurTexture, Vector2.Zero, Color.White);
            
            spriteBatch.End();
            
            game.bloom.Draw(gameTime);

            // Draw Loading Screen

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            if (GameMode == GameMode.Load)
            {
                // The text is drawn twice, 2 pixels apart, first a translucent dark pass and then
                // a lighter one.
                game.DrawStringCentered(breakTimeFont, "WAVE " + Game1.Wave.ToString(), new Vector2(640, 360), new Color(Color.Black, (byte)160));
                game.DrawStringCentered(breakTimeFont, "WAVE " + Game1.Wave.ToString(), new Vector2(642, 362), new Color(Color.White, (byte)192));
            }
            
            // Fades to black over the countdown with alpha (1530 - DeathTimer) / 6, so DeathTimer
            // 1000 gives 88 and 0 gives 255, the byte maximum. The -20 margin keeps the overlay
            // off briefly at the start, and the idle value -100 fails the first test.
            if (DeathTimer >= 0 && DeathTimer < DEATH_FADEOUT_TIME - 20)
            {
                spriteBatch.Draw(game.Empty, new Rectangle(0, 0, Game1.GAME_WIDTH, 720), new Color(Color.Black, (byte)((DEATH_FADEOUT_TIME - DeathTimer) / 6)));
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Revives dead players as the break begins and arms the 6000 ms countdown. loadedNewLevel
        /// is cleared so the BreakTime branch can remove the faded arena.
        /// </summary>
        private void enterBreakTime()
        {
            game.setMusic("m_break");
			game.playSound("beginBreak");
            ressurectDeadPlayers();

            loadedNewLevel = false;
            GameTimer = BREAK_TIME;
            GameMode = GameMode.BreakTime;
        }

        /// <summary>
        /// loadNewLevel runs before Game1.Wave is incremented, so the arena is chosen from the
        /// index of the wave just finished. The wave then enters Load for 800 ms with players
        /// revived and active enemies cleared.
        /// </summary>
        public void LoadNextWave()
        {
            if (!loadedNewLevel)
                loadNewLevel();

            Game1.Wave++;  
            GameTimer = LOAD_TIME;
            GameMode = GameMode.Load;

            ressurectDeadPlayers();
            EntityFactory.clearEnemies();

            // Each column count for row Game1.Wave is queued; row 2, {30,0,0,0,3,0,0}, queues 30
            // zombies then 3 trails, 33 in all. The queue is appended to, not cleared: Reset
            // empties it first, and Attack only gets here once it is empty.
            for (int w = 0; w <= 6; w++)
            {
                for (int wc = 0; wc < waves[Game1.Wave, w]; wc++)
                {
                    switch (w)
                    {
                        case 0: currentWave.Add(EntityFactory.getInstance().makeE_Zombie()); break;
                        case 1: currentWave.Add(EntityFactory.getInstance().makeE_Bounce()); break;
                        case 2: currentWave.Add(EntityFactory.getInstance().makeE_Shield()); break;
                        case 3: currentWave.Add(EntityFactory.getInstance().makeE_Splitter()); break;
                        case 4: currentWave.Add(EntityFactory.getInstance().makeE_Trail()); break;
                        case 5: currentWave.Add(EntityFactory.getInstance().makeE_Tank()); break;
                        case 6: currentWave.Add(EntityFactory.getInstance().makeE_Wobble()); break;
                        default: break;
                    }
                }
            }
            
            game.playSound("newWave");
        }

        /// <summary>
        /// Ends the Load phase. In trial mode, wave 5 or later switches to the trial-over state and
        /// leaves GameMode at Load with its timer reset; otherwise Attack starts with its first
        /// spawn tick 1200 ms away.
        /// </summary>
        private void launchNextWave()
        {
            if (Guide.IsTrialMode == true && Game1.Wave >= 5)
            {
                game.ChangeGameState(GameState_TrialOver.GetInstance(game));
                GameTimer = LOAD_TIME;
            }
            else
            {
                GameTimer = SPAWN_TIME;
                GameMode = GameMode.Attack;
            }
        }
        
        /// <summary>
        /// Builds the arena at index Game1.Wave / 3, so wave 7 uses index 2. An index past the ten
        /// entries throws, and the catch falls back to arena 0's ground and border. Music is chosen
        /// by the same wave number, with m_action3 for any value not listed.
        /// </summary>
        private void loadNewLevel()
        {
            currentLevel.Clear();

            try
            {
                currentLevel.Add(levelGrounds[Game1.Wave / 3]);
                if (levelBorders[Game1.Wave / 3] != null) currentLevel.Add(levelBorders[Game1.Wave / 3]);
                if (levelDetails[Game1.Wave / 3] != null) currentLevel.Add(levelDetails[Game1.Wave / 3]);

            }
            catch
            {
                currentLevel.Clear();
                currentLevel.Add(levelGrounds[0]);
                currentLevel.Add(levelBorders[0]);
            }


            switch (Game1.Wave)
            {
                case 0: game.setMusic("m_action2"); break;
                case 3: game.setMusic("m_action1"); break;
                case 6: game.setMusic("m_action3"); break;
                case 9: game.setMusic("m_action4"); break;
                case 12: game.setMusic("m_action1"); break;
                case 15: game.setMusic("m_action2"); break;
                case 18: game.setMusic("m_action3"); break;
                case 21: game.setMusic("m_action4"); break;
                case 24: game.setMusic("m_action1"); break;
                case 27: game.setMusic("m_action2"); break;
                default: game.setMusic("m_action3"); break;
            }
            
            loadedNewLevel = true;
        }
        
        /// <summary>
        /// Each in-game player who is dead is made alive at their current position and loses 1000
        /// points, with no floor applied here. An impact effect scaled to 1.75 is spawned there.
        /// </summary>
        private void ressurectDeadPlayers()
        {
            fxObject fx;
            if (Game1.Player1.InGame && !Game1.Player1.Alive)
            {
                Game1.Player1.Alive = true;
                Game1.Player1.Score -= DEATH_PENALTY;
                fx = EntityFactory.getInstance().makeFX_Impact(Game1.Player1.Position, Game1.Player1.ControllingPlayer);
                fx.Scale = 1.75f;
            }
            if (Game1.Player2.InGame && !Game1.Player2.Alive)
            {
                Game1.Player2.Alive = true;
                Game1.Player2.Score -= DEATH_PENALTY;
                fx = EntityFactory.getInstance().makeFX_Impact(Game1.Player2.Position, Game1.Player2.ControllingPlayer);
                fx.Scale = 1.75f;
            }
            if (Game1.Player3.InGame && !Game1.Player3.Alive)
            {
                Game1.Player3.Alive = true;
                Game1.Player3.Score -= DEATH_PENALTY;
                fx = EntityFactory.getInstance().makeFX_Impact(Game1.Player3.Position, Game1.Player3.ControllingPlayer);
                fx.Scale = 1.75f;
            }
            if (Game1.Player4.InGame && !Game1.Player4.Alive)
            {
                Game1.Player4.Alive = true;
                Game1.Player4.Score -= DEATH_PENALTY;
                fx = EntityFactory.getInstance().makeFX_Impact(Game1.Player4.Position, Game1.Player4.ControllingPlayer);
                fx.Scale = 1.75f;
            }
        }
        
        /// <summary>
        /// Starts a run from the current Game1.Wave, which is not reset here. It restores opacity,
        /// the empty queue, the disarmed death timer and the level flag, then LoadNextWave builds
        /// the arena and the first wave. m_action2 is set afterwards, overriding the track
        /// loadNewLevel chose.
        /// </summary>
        public void Reset()
        {
            CurrentLevelOpacity = 1;
            currentWave.Clear();
            DeathTimer = -100;
            loadedNewLevel = false;

            LoadNextWave();

            foreach (Detail d in currentLevel)
            {
                d.Opacity = CurrentLevelOpacity;
            }

            foreach (Entity3D e in EntityFactory.Enemies)
            {
                e.Alive = false;
            }
            
            game.setMusic("m_action2");
        }
        #endregion
    }
}
