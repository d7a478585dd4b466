// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics. Nothing is drawn in 3D: effects, vertex
// and index data and render states are plain holders. The device keeps a back buffer bitmap:
// Clear paints the back colour and SpriteBatch paints textures and sprite-font text onto it, so
// screens can be read; the game window shows it after each Draw.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using Drawing = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// GraphicsDeviceManager.ApplyChanges creates the GraphicsDevice on its first call and
    /// afterwards resizes its bitmap. SpriteBatch holds a GDI+ surface on that bitmap between Begin
    /// and End and paints through it. Texture2D turns the content builder's pixels into a cached
    /// bitmap, with one tinted copy per colour. SpriteFont.Layout gives each glyph's pen position,
    /// which DrawString and MeasureString use with the glyph rectangles cut from the font's
    /// texture.
    /// </summary>
    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }
    public enum FillMode { Point = 1, WireFrame = 2, Solid = 3 }
    public enum CullMode { None = 1, CullClockwiseFace = 2, CullCounterClockwiseFace = 3 }
    public enum BufferUsage { None = 0, WriteOnly = 8 }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }

    public interface IGraphicsDeviceService { GraphicsDevice GraphicsDevice { get; } }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter { get { return new GraphicsAdapter(); } }
        /// <summary>The desktop's size, read from Windows Forms' primary screen.</summary>
        public DisplayMode CurrentDisplayMode
        {
            get
            {
                Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return new DisplayMode { Width = bounds.Width, Height = bounds.Height };
            }
        }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }
        public float AspectRatio { get { return Height == 0 ? 0 : (float)Width / Height; } }

        /// <summary>Maps a screen point (x, y in pixels, z in depth 0..1) back into world space.</summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            float x = (source.X - X) / Width * 2f - 1f, y = -((source.Y - Y) / Height * 2f - 1f);
            float z = (source.Z - MinDepth) / (MaxDepth - MinDepth);
            Vector3 result = Vector3.Transform(new Vector3(x, y, z), inverse);
            float w = x * inverse.M14 + y * inverse.M24 + z * inverse.M34 + inverse.M44;
            return result / w;
        }
    }

    public class RenderState
    {
        public FillMode FillMode { get; set; }
        public CullMode CullMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        private readonly Game mGame;
        public GraphicsDeviceManager(Game game)
        {
            mGame = game;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }
        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public event EventHandler DeviceReset;

        /// <summary>Creates the device on the first call; later calls resize the back buffer and the window, then raise DeviceReset.</summary>
        public void ApplyChanges()
        {
            mGame.Window.BackBufferWidth = PreferredBackBufferWidth;
            mGame.Window.BackBufferHeight = PreferredBackBufferHeight;
            if (mGame.Window.Form != null)
            {
                mGame.Window.Form.FormBorderStyle = IsFullScreen ? System.Windows.Forms.FormBorderStyle.None : System.Windows.Forms.FormBorderStyle.Sizable;
                mGame.Window.Form.ClientSize = new Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
            if (GraphicsDevice == null)
            {
                GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
                GraphicsDevice.DeviceReset += (s, e) => { if (DeviceReset != null) DeviceReset(this, e); };
                return;
            }
            GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
            GraphicsDevice.Reset();
        }

        public void ToggleFullScreen()
        {
            IsFullScreen = !IsFullScreen;
            ApplyChanges();
        }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class GraphicsDevice
    {
        private Drawing.Bitmap mBackBuffer;
        internal GraphicsDevice(int width, int height)
        {
            RenderState = new RenderState();
            Vertices = new[] { new VertexStream() };
            Resize(width, height);
        }
        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStream[] Vertices { get; private set; }
        public event EventHandler DeviceReset;

        internal Drawing.Graphics BackBuffer { get { return Drawing.Graphics.FromImage(mBackBuffer); } }

        internal void Resize(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height, MaxDepth = 1 };
            if (mBackBuffer != null)
                mBackBuffer.Dispose();
            mBackBuffer = new Drawing.Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// In XNA, Reset rebuilds the device and raises DeviceResetting before DeviceReset; this
        /// stub rebuilds nothing, has no DeviceResetting event and only raises DeviceReset.
        /// </summary>
        public void Reset()
        {
            if (DeviceReset != null)
                DeviceReset(this, EventArgs.Empty);
        }

        public void Clear(Color color)
        {
            using (Drawing.Graphics g = BackBuffer)
                g.Clear(Drawing.Color.FromArgb(255, color.R, color.G, color.B));
        }

        internal void Present(Drawing.Graphics target) { target.DrawImageUnscaled(mBackBuffer, 0, 0); }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) { }
        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
                                                 int[] indexData, int indexOffset, int primitiveCount) { }
    }

    public struct VertexElement { }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) { }
        public void SetData<T>(T[] data) { }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }
        public const int SizeInBytes = 16;
        public static readonly VertexElement[] VertexElements = new VertexElement[2];
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public EffectTechnique() { Passes = new ReadOnlyCollection<EffectPass>(new[] { new EffectPass() }); }
        public ReadOnlyCollection<EffectPass> Passes { get; private set; }
    }

    public class EffectPool { }

    public class Effect
    {
        public Effect() { CurrentTechnique = new EffectTechnique(); }
        public EffectTechnique CurrentTechnique { get; private set; }
        public void Begin() { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) { }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool LightingEnabled { get; set; }
        public bool TextureEnabled { get; set; }
        public Texture2D Texture { get; set; }
        /// <summary>
        /// XNA's EnableDefaultLighting also sets up its three directional lights and an ambient
        /// colour; this stub only turns LightingEnabled on.
        /// </summary>
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }

    public abstract class Texture { }

    /// <summary>A texture read from the content builder's output: its size and RGBA pixels.</summary>
    public class Texture2D : Texture
    {
        private readonly byte[] mPixels;
        private Drawing.Bitmap mBitmap;
        private readonly Dictionary<Color, Drawing.Bitmap> mTinted = new Dictionary<Color, Drawing.Bitmap>();
        internal Texture2D(int width, int height, byte[] rgba) { Width = width; Height = height; mPixels = rgba; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        internal Drawing.Bitmap Bitmap
        {
            get
            {
                if (mBitmap != null)
                    return mBitmap;
                // The content builder stores RGBA with premultiplied alpha; GDI+ wants BGRA with straight alpha.
                byte[] bgra = new byte[mPixels.Length];
                for (int i = 0; i < mPixels.Length; i += 4)
                {
                    int a = mPixels[i + 3];
                    for (int c = 0; c < 3; c++)
                        bgra[i + 2 - c] = (byte)(a == 0 ? 0 : Math.Min(255, mPixels[i + c] * 255 / a));
                    bgra[i + 3] = (byte)a;
                }
                mBitmap = new Drawing.Bitmap(Width, Height, PixelFormat.Format32bppArgb);
                BitmapData data = mBitmap.LockBits(new Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(bgra, y * Width * 4, data.Scan0 + y * data.Stride, Width * 4);
                mBitmap.UnlockBits(data);
                return mBitmap;
            }
        }

        /// <summary>
        /// The bitmap with each channel multiplied by the colour's, made once per colour: a plain draw of
        /// it costs a fraction of a draw through a colour matrix. Fades ask for many colours, so the
        /// copies are dropped when too many pile up.
        /// </summary>
        internal Drawing.Bitmap Tinted(Color color)
        {
            Drawing.Bitmap tinted;
            if (mTinted.TryGetValue(color, out tinted))
                return tinted;
            if (mTinted.Count >= 32)
            {
                foreach (Drawing.Bitmap old in mTinted.Values)
                    old.Dispose();
                mTinted.Clear();
            }
            tinted = new Drawing.Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            ColorMatrix tint = new ColorMatrix { Matrix00 = color.R / 255f, Matrix11 = color.G / 255f, Matrix22 = color.B / 255f, Matrix33 = color.A / 255f };
            using (ImageAttributes attributes = new ImageAttributes())
            using (Drawing.Graphics g = Drawing.Graphics.FromImage(tinted))
            {
                attributes.SetColorMatrix(tint);
                g.DrawImage(Bitmap, new Drawing.Rectangle(0, 0, Width, Height), 0, 0, Width, Height, Drawing.GraphicsUnit.Pixel, attributes);
            }
            mTinted[color] = tinted;
            return tinted;
        }
    }

    public class Texture3D : Texture { }

    public struct Glyph
    {
        public Rectangle Bounds, Cropping;
        public Vector3 Kerning;
    }

    /// <summary>A sprite font read from the content builder's output, with its real glyph metrics.</summary>
    public class SpriteFont
    {
        internal readonly Dictionary<char, Glyph> Glyphs = new Dictionary<char, Glyph>();
        internal Texture2D Texture;
        internal char? DefaultCharacter;
        public int LineSpacing { get; set; }
        public float Spacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            float width = 0;
            int lines = 1;
            Layout(text, (glyph, x, line) => { width = Math.Max(width, x + glyph.Kerning.Y + Math.Max(glyph.Kerning.Z, 0)); lines = line + 1; });
            return new Vector2(width, lines * LineSpacing);
        }

        /// <summary>Walks the text, giving each glyph with the pen position of its ink and its line number.</summary>
        internal void Layout(string text, Action<Glyph, float, int> place)
        {
            float x = 0;
            int line = 0;
            bool first = true;
            foreach (char c in text)
            {
                if (c == '\r')
                    continue;
                if (c == '\n') { x = 0; line++; first = true; continue; }
                Glyph glyph;
                if (!Glyphs.TryGetValue(c, out glyph))
                {
                    if (DefaultCharacter == null)
                        throw new ArgumentException("Text contains characters that cannot be resolved by this SpriteFont.", "text");
                    glyph = Glyphs[DefaultCharacter.Value];
                }
                x += first ? Math.Max(glyph.Kerning.X, 0) : Spacing + glyph.Kerning.X;
                first = false;
                place(glyph, x, line);
                x += glyph.Kerning.Y + glyph.Kerning.Z;
            }
        }
    }

    /// <summary>Paints textures and text straight onto the device's back buffer, in call order.</summary>
    public class SpriteBatch
    {
        private readonly GraphicsDevice mDevice;
        private Drawing.Graphics mTarget;
        public SpriteBatch(GraphicsDevice graphicsDevice) { mDevice = graphicsDevice; }

        public void Begin()
        {
            mTarget = mDevice.BackBuffer;
            mTarget.InterpolationMode = Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            mTarget.PixelOffsetMode = Drawing.Drawing2D.PixelOffsetMode.Half;
        }
        public void Begin(SpriteBlendMode blendMode) { Begin(); }
        /// <summary>
        /// The blend, sort and state modes are ignored: unlike XNA, sprites are always painted at
        /// once in call order with ordinary alpha blending, so BackToFront or FrontToBack sorting,
        /// Additive or None blending and SaveState change nothing here.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { Begin(); }
        public void End() { mTarget.Dispose(); mTarget = null; }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            Paint(texture, new Drawing.RectangleF(destination.X, destination.Y, destination.Width, destination.Height),
                  new Drawing.Rectangle(0, 0, texture.Width, texture.Height), color);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            DrawString(font, text, position, color, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Origin and scale are applied, but rotation, effects and layerDepth are ignored, so text
        /// is never rotated or flipped here, unlike XNA.
        /// </summary>
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin,
                               float scale, SpriteEffects effects, float layerDepth)
        {
            font.Layout(text, (glyph, x, line) =>
            {
                float left = position.X + (x + glyph.Cropping.X - origin.X) * scale;
                float top = position.Y + (line * font.LineSpacing + glyph.Cropping.Y - origin.Y) * scale;
                Paint(font.Texture, new Drawing.RectangleF(left, top, glyph.Bounds.Width * scale, glyph.Bounds.Height * scale),
                      new Drawing.Rectangle(glyph.Bounds.X, glyph.Bounds.Y, glyph.Bounds.Width, glyph.Bounds.Height), color);
            });
        }

        private void Paint(Texture2D texture, Drawing.RectangleF destination, Drawing.Rectangle source, Color color)
        {
            if (source.Width == 0 || source.Height == 0 || color.A == 0)
                return;
            mTarget.DrawImage(texture.Tinted(color), destination, source, Drawing.GraphicsUnit.Pixel);
        }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
        public Matrix Transform { get; set; }
        public ModelBone Parent { get; internal set; }
    }

    public class ModelMesh
    {
        internal ModelMesh() { Effects = new List<Effect>(); }
        public ModelBone ParentBone { get; internal set; }
        public BoundingSphere BoundingSphere { get; internal set; }
        public List<Effect> Effects { get; private set; }
        public void Draw() { }
    }

    /// <summary>A model read from the content builder's output: bones, meshes with their effects, and the Tag.</summary>
    public class Model
    {
        internal Model(List<ModelBone> bones, List<ModelMesh> meshes) { Bones = bones.AsReadOnly(); Meshes = meshes.AsReadOnly(); }
        public ReadOnlyCollection<ModelBone> Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }
        public object Tag { get; set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destination)
        {
            // Bones are stored parents first, so each parent's absolute transform is ready before its children's.
            for (int i = 0; i < Bones.Count; i++)
                destination[i] = Bones[i].Parent == null ? Bones[i].Transform : Bones[i].Transform * destination[Bones[i].Parent.Index];
        }
    }
}
