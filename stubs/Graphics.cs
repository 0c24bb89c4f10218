// Stand-in for XNA 3.1's graphics (GraphicsDevice, SpriteBatch, SpriteFont, textures, render
// targets, models, effects, render state). Nothing is rasterised: what SpriteBatch puts on the
// back buffer or a render target is kept as items of the text screen (see StandIn.Terminal), and
// mesh draws are counted.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum SurfaceFormat { Color }
    public enum ShaderProfile { PS_2_0, VS_2_0 }

    public class RenderState { public bool DepthBufferEnable { get; set; } }
    public class PresentationParameters { public bool EnableAutoDepthStencil { get; set; } }
    public class DisplayMode { public SurfaceFormat Format { get { return SurfaceFormat.Color; } } }

    /// <summary>One thing on the text screen: a texture's token, or a string in quotes.</summary>
    internal struct ScreenItem
    {
        public string Text;
        public bool IsString;
    }

    public class GraphicsDevice
    {
        internal readonly List<ScreenItem> BackBuffer = new List<ScreenItem>();
        RenderTarget2D target;

        public RenderState RenderState { get; } = new RenderState();
        public PresentationParameters PresentationParameters { get; } = new PresentationParameters();
        public DisplayMode DisplayMode { get; } = new DisplayMode();

        internal List<ScreenItem> Current { get { return target == null ? BackBuffer : target.Items; } }

        /// <summary>
        /// Both overloads only empty the current item list. The color, depth and stencil values are
        /// ignored.
        /// </summary>
        public void Clear(Color color) { Current.Clear(); }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { Current.Clear(); }

        /// <summary>A render target starts empty each time it is set.</summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            target = renderTarget;
            if (target != null) target.Items.Clear();
        }

        /// <summary>Nothing is rasterised, so there are no pixels to copy.</summary>
        public void ResolveBackBuffer(ResolveTexture2D destinationTexture) { }
    }

    public class Texture2D
    {
        internal Texture2D(string name) { Name = name; }
        internal string Name { get; private set; }
        /// <summary>For a render target's texture: what was drawn into the target.</summary>
        internal List<ScreenItem> Drawn;
    }

    public class RenderTarget2D
    {
        internal readonly List<ScreenItem> Items = new List<ScreenItem>();
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format) { }
        public Texture2D GetTexture() { return new Texture2D("target") { Drawn = Items.ToList() }; }
    }

    /// <summary>The back buffer resolved to a texture; it shows on the text screen by its name.</summary>
    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base("backbuffer") { }
    }

    /// <summary>A fixed width per character and a fixed line height.</summary>
    public class SpriteFont
    {
        internal const float CharWidth = 10, LineHeight = 20;
        internal SpriteFont() { }
        public Vector2 MeasureString(string text) { return new Vector2(text.Length * CharWidth, LineHeight); }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;
        bool begun;

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        /// <summary>
        /// The blend, sort and state modes are ignored. Additive and alpha drawing both just append
        /// items, so nothing is blended.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (begun) throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            begun = true;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            add(texture, color, position.X == 0 && position.Y == 0 ? "" : "@" + number(position.X) + "," + number(position.Y));
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Rectangle r = destinationRectangle;
            add(texture, color, "@" + r.X + "," + r.Y + "," + r.Width + "x" + r.Height);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            checkBegun();
            // Only the quoted text is kept. The position and color are dropped, and the color
            // matters only in that zero alpha adds nothing.
            if (color.A != 0) device.Current.Add(new ScreenItem { Text = "\"" + text + "\"", IsString = true });
        }

        public void End()
        {
            checkBegun();
            begun = false;
        }

        void add(Texture2D texture, Color color, string where)
        {
            checkBegun();
            if (color.A == 0) return;
            // A render target's texture drawn onto the back buffer puts back the items that were
            // drawn into the target, not one token. Drawn into another target, it shows as the
            // token "target".
            if (texture.Drawn != null && device.Current == device.BackBuffer)
                device.Current.AddRange(texture.Drawn);
            else
                device.Current.Add(new ScreenItem { Text = texture.Name + where });
        }

        void checkBegun()
        {
            if (!begun) throw new InvalidOperationException("Begin must be called before Draw or End.");
        }

        static string number(float value) { return value.ToString(CultureInfo.InvariantCulture); }
    }

    public class EffectParameter
    {
        /// <summary>
        /// Every SetValue overload discards its value, so shader parameters have no effect.
        /// </summary>
        public void SetValue(Matrix value) { }
        public void SetValue(Texture2D value) { }
        public void SetValue(float value) { }
        public void SetValue(Vector4 value) { }
    }

    /// <summary>Takes any parameter name.</summary>
    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();
        public EffectParameter this[string name]
        {
            get
            {
                if (!parameters.ContainsKey(name)) parameters[name] = new EffectParameter();
                return parameters[name];
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        /// <summary>
        /// Every effect has exactly one pass, whatever its shader would define.
        /// </summary>
        public IList<EffectPass> Passes { get; } = new List<EffectPass> { new EffectPass() };
    }

    public class Effect
    {
        internal Effect() { }
        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();
        public EffectTechnique CurrentTechnique { get; } = new EffectTechnique();
        public void Begin() { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect() { }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public void EnableDefaultLighting() { }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMeshPart
    {
        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        public ModelBone ParentBone { get; internal set; }
        public ReadOnlyCollection<ModelMeshPart> MeshParts { get; internal set; }
        /// <summary>The effects of the mesh's parts, so assigning a part's Effect changes them.</summary>
        public ReadOnlyCollection<Effect> Effects { get { return MeshParts.Select(part => part.Effect).ToList().AsReadOnly(); } }
        /// <summary>
        /// Counts a draw call for the text screen. No geometry is drawn.
        /// </summary>
        public void Draw() { StandIn.Terminal.Meshes++; }
    }

    /// <summary>One bone, one mesh and one part holding a BasicEffect with a blank texture.</summary>
    public class Model
    {
        internal Model(string name)
        {
            ModelBone bone = new ModelBone();
            ModelMeshPart part = new ModelMeshPart { Effect = new BasicEffect { Texture = new Texture2D(name) } };
            Bones = new List<ModelBone> { bone }.AsReadOnly();
            Meshes = new List<ModelMesh> { new ModelMesh { ParentBone = bone, MeshParts = new List<ModelMeshPart> { part }.AsReadOnly() } }.AsReadOnly();
        }
        public ReadOnlyCollection<ModelBone> Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Only the model's single bone is written, as identity. XNA combines each bone's
            // transform with its parents' transforms.
            for (int i = 0; i < Bones.Count; i++) destinationBoneTransforms[i] = Matrix.Identity;
        }
    }
}
