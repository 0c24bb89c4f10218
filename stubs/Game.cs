// Stand-in for XNA 3.1's game loop (Game, GameTime, GraphicsDeviceManager, GameComponent,
// DrawableGameComponent, GameComponentCollection). Run makes the graphics device, initializes
// and steps at a fixed 1/60 s in real time until Exit; each step is Tick: Update, then Draw.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        /// <summary>
        /// Only the elapsed time is kept: the total passed in is dropped, so this GameTime has no
        /// TotalGameTime, unlike XNA's.
        /// </summary>
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime) { ElapsedGameTime = elapsedGameTime; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }
        public Game Game { get; private set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GameComponentCollection : Collection<GameComponent> { }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game) { game.graphics = this; }
        /// <summary>
        /// The preferred sizes and shader profiles are stored and never read; in XNA they set up
        /// the back buffer and the device.
        /// </summary>
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        internal GraphicsDevice GraphicsDevice { get; set; }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphics;
        bool initialized;
        bool exiting;
        TimeSpan total = TimeSpan.Zero;

        public Game()
        {
            Components = new GameComponentCollection();
            Content = new ContentManager();
        }

        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphics.GraphicsDevice; } }

        /// <summary>Raised when Exit is called.</summary>
        public event EventHandler Exiting;

        public void Run()
        {
            StandIn.Terminal.StartReading();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan next = TimeSpan.Zero;
            while (!exiting)
            {
                Tick();
                next += Step;
                TimeSpan wait = next - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
                else if (wait < -Step)
                    next = clock.Elapsed;
            }
        }

        /// <summary>
        /// One fixed step: pending typed commands, Update, Draw, then the frame's screen line. The
        /// first call makes the graphics device and initializes, as Run does.
        /// </summary>
        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                graphics.GraphicsDevice = new GraphicsDevice();
                Initialize();
            }
            StandIn.Terminal.ApplyCommands();
            GameTime gameTime = new GameTime(total, Step);
            Update(gameTime);
            Input.GamePad.EndStep();
            StandIn.Terminal.BeginFrame();
            Draw(gameTime);
            StandIn.Terminal.EndFrame(GraphicsDevice);
            total += Step;
        }

        public void Exit()
        {
            exiting = true;
            if (Exiting != null) Exiting(this, EventArgs.Empty);
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        /// <summary>
        /// This stub never calls UnloadContent. XNA calls it when the game shuts down.
        /// </summary>
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every component updates in the order it was added. There is no Enabled flag and no
            // UpdateOrder as in XNA.
            foreach (GameComponent component in Components)
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Drawable components draw in the order they were added, with no Visible flag or
            // DrawOrder as in XNA.
            foreach (GameComponent component in Components)
                if (component is DrawableGameComponent)
                    ((DrawableGameComponent)component).Draw(gameTime);
        }

        /// <summary>
        /// Disposing releases nothing here, whereas XNA's Game disposes its graphics and
        /// components.
        /// </summary>
        public void Dispose() { }
    }
}
