// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Content: ContentManager and
// ResourceContentManager read the .xnb files that the MonoGame content builder writes
// (uncompressed): textures, sprite fonts, models with their Tag, and songs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    /// <summary>Loads assets by name from .xnb files below the program's folder.</summary>
    public class ContentManager
    {
        private readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();
        /// <summary>
        /// The service provider is ignored and there is no RootDirectory, so assets are found
        /// relative to the program's folder, unlike XNA, which keeps the provider and looks under
        /// RootDirectory.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider) { }

        /// <summary>Loads an asset once; later loads of the same name give the same object.</summary>
        public virtual T Load<T>(string assetName)
        {
            object asset;
            if (!mLoaded.TryGetValue(assetName, out asset))
            {
                using (Stream stream = OpenStream(assetName))
                    asset = new XnbReader(stream, assetName).ReadAsset();
                mLoaded[assetName] = asset;
            }
            if (!(asset is T))
                throw new ContentLoadException("Asset " + assetName + " is a " + asset.GetType().Name + ", not a " + typeof(T).Name + ".");
            return (T)asset;
        }

        protected virtual Stream OpenStream(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assetName.Replace('\\', '/') + ".xnb");
            if (!File.Exists(path))
                throw new ContentLoadException("File not found: " + path);
            return File.OpenRead(path);
        }
    }

    public class ResourceContentManager : ContentManager
    {
        private readonly ResourceManager mResources;
        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resourceManager) : base(serviceProvider) { mResources = resourceManager; }

        protected override Stream OpenStream(string assetName)
        {
            byte[] bytes = mResources.GetObject(assetName) as byte[];
            if (bytes == null)
                throw new ContentLoadException("Resource not found: " + assetName);
            return new MemoryStream(bytes);
        }
    }

    /// <summary>Reads one .xnb file: its list of type readers, then the asset, by reader name.</summary>
    internal class XnbReader : BinaryReader
    {
        private readonly string mAssetName;
        private string[] mReaders;

        public XnbReader(Stream stream, string assetName) : base(stream, Encoding.UTF8) { mAssetName = assetName; }

        public object ReadAsset()
        {
            if (new string(ReadChars(3)) != "XNB")
                throw new ContentLoadException(mAssetName + " is not an .xnb file.");
            // The platform and version bytes are skipped unchecked, whereas XNA refuses files made
            // for another platform or version.
            ReadByte();
            ReadByte();
            // Compressed files are refused here, while XNA decompresses them.
            if ((ReadByte() & 0xC0) != 0)
                throw new ContentLoadException(mAssetName + " is compressed; build content with /compress:False.");
            ReadUInt32();
            mReaders = new string[Read7BitEncodedInt()];
            for (int i = 0; i < mReaders.Length; i++)
            {
                mReaders[i] = ReadString();
                ReadInt32();
            }
            Read7BitEncodedInt();
            return ReadObject();
        }

        /// <summary>An object preceded by its 1-based type reader index (0 is null).</summary>
        private object ReadObject()
        {
            int index = Read7BitEncodedInt();
            return index == 0 ? null : ReadWith(mReaders[index - 1]);
        }

        private object ReadWith(string reader)
        {
            string name = reader.Split(new[] { '`', ',', '[' }, 2)[0].Replace("Microsoft.Xna.Framework.Content.", "");
            List<Type> arguments = GenericArguments(reader);
            switch (name)
            {
                case "StringReader": return ReadString();
                case "CharReader": return ReadChar();
                case "Int32Reader": return ReadInt32();
                case "Vector3Reader": return ReadVector3();
                case "RectangleReader": return new Rectangle(ReadInt32(), ReadInt32(), ReadInt32(), ReadInt32());
                case "BoundingSphereReader": return new BoundingSphere(ReadVector3(), ReadSingle());
                case "BoundingBoxReader": return new BoundingBox(ReadVector3(), ReadVector3());
                case "ArrayReader":
                    {
                        Array array = Array.CreateInstance(arguments[0], ReadInt32());
                        for (int i = 0; i < array.Length; i++)
                            array.SetValue(ReadElement(arguments[0]), i);
                        return array;
                    }
                case "ListReader":
                    {
                        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(arguments[0]));
                        for (int count = ReadInt32(); count > 0; count--)
                            list.Add(ReadElement(arguments[0]));
                        return list;
                    }
                case "DictionaryReader":
                    {
                        IDictionary dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments[0], arguments[1]));
                        for (int count = ReadInt32(); count > 0; count--)
                        {
                            object key = ReadElement(arguments[0]);
                            dictionary.Add(key, ReadElement(arguments[1]));
                        }
                        return dictionary;
                    }
                case "Texture2DReader": return ReadTexture();
                case "SpriteFontReader": return ReadSpriteFont();
                case "ModelReader": return ReadModel();
                case "SongReader":
                    {
                        ReadString();
                        ReadObject();
                        // The file name and duration are read and dropped, so the Song carries
                        // neither, unlike XNA's.
                        return new Song();
                    }
                // Only the readers listed above are known, and any other throws, unlike XNA, which
                // finds a reader type for any asset.
                default: throw new ContentLoadException(mAssetName + ": no reader for " + reader);
            }
        }

        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>
        {
            { "System.String", typeof(string) }, { "System.Object", typeof(object) }, { "System.Char", typeof(char) },
            { "System.Int32", typeof(int) }, { "Microsoft.Xna.Framework.Vector3", typeof(Vector3) },
            { "Microsoft.Xna.Framework.Rectangle", typeof(Rectangle) }
        };

        private static readonly Dictionary<Type, string> sValueReaders = new Dictionary<Type, string>
        {
            { typeof(char), "CharReader" }, { typeof(int), "Int32Reader" }, { typeof(Vector3), "Vector3Reader" }, { typeof(Rectangle), "RectangleReader" }
        };

        /// <summary>Value types are stored bare; anything else carries its own type reader index.</summary>
        private object ReadElement(Type type)
        {
            return type.IsValueType ? ReadWith(sValueReaders[type]) : ReadObject();
        }

        /// <summary>The type arguments of a generic reader name, e.g. ArrayReader`1[[Microsoft.Xna.Framework.Vector3, ...]].</summary>
        private List<Type> GenericArguments(string reader)
        {
            List<Type> types = new List<Type>();
            int depth = 0;
            for (int i = 0; i < reader.Length; i++)
            {
                if (reader[i] == '[' && ++depth == 2)
                {
                    string typeName = reader.Substring(i + 1).Split(',', ']')[0];
                    Type type;
                    if (!sTypes.TryGetValue(typeName, out type))
                        throw new ContentLoadException(mAssetName + ": unsupported type " + typeName);
                    types.Add(type);
                }
                else if (reader[i] == ']')
                    depth--;
            }
            return types;
        }

        private Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }

        private Matrix ReadMatrix()
        {
            float[] m = new float[16];
            for (int i = 0; i < 16; i++)
                m[i] = ReadSingle();
            return new Matrix(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8], m[9], m[10], m[11], m[12], m[13], m[14], m[15]);
        }

        private Texture2D ReadTexture()
        {
            int format = ReadInt32(), width = ReadInt32(), height = ReadInt32(), levels = ReadInt32();
            // Only the Color format is read, and mip levels after the first are dropped, whereas
            // XNA loads other formats and keeps every level.
            if (format != 0)
                throw new ContentLoadException(mAssetName + ": only Color textures are read (TextureFormat=Color).");
            byte[] pixels = ReadBytes(ReadInt32());
            for (int level = 1; level < levels; level++)
                ReadBytes(ReadInt32());
            return new Texture2D(width, height, pixels);
        }

        private SpriteFont ReadSpriteFont()
        {
            SpriteFont font = new SpriteFont { Texture = (Texture2D)ReadObject() };
            List<Rectangle> bounds = (List<Rectangle>)ReadObject(), cropping = (List<Rectangle>)ReadObject();
            List<char> characters = (List<char>)ReadObject();
            font.LineSpacing = ReadInt32();
            font.Spacing = ReadSingle();
            List<Vector3> kerning = (List<Vector3>)ReadObject();
            if (ReadBoolean())
                font.DefaultCharacter = ReadChar();
            for (int i = 0; i < characters.Count; i++)
                font.Glyphs[characters[i]] = new Glyph { Bounds = bounds[i], Cropping = cropping[i], Kerning = kerning[i] };
            return font;
        }

        private ModelBone ReadBone(List<ModelBone> bones)
        {
            int index = bones.Count < 255 ? ReadByte() : (int)ReadUInt32();
            return index == 0 ? null : bones[index - 1];
        }

        /// <summary>Bones, meshes and the Tag; the vertex, index and effect data after it are not read (nothing is drawn in 3D).</summary>
        private Model ReadModel()
        {
            List<ModelBone> bones = new List<ModelBone>();
            for (int i = (int)ReadUInt32(); i > 0; i--)
            {
                // The bone name is read and dropped, unlike XNA, which keeps it in ModelBone.Name.
                ReadObject();
                bones.Add(new ModelBone { Index = bones.Count, Transform = ReadMatrix() });
            }
            foreach (ModelBone bone in bones)
            {
                bone.Parent = ReadBone(bones);
                for (uint children = ReadUInt32(); children > 0; children--)
                    ReadBone(bones);
            }
            List<ModelMesh> meshes = new List<ModelMesh>();
            Dictionary<int, Effect> effects = new Dictionary<int, Effect>();
            for (int i = (int)ReadUInt32(); i > 0; i--)
            {
                ReadObject();
                ModelMesh mesh = new ModelMesh { ParentBone = ReadBone(bones), BoundingSphere = new BoundingSphere(ReadVector3(), ReadSingle()) };
                ReadObject();
                for (int parts = (int)ReadUInt32(); parts > 0; parts--)
                {
                    ReadBytes(16);
                    ReadObject();
                    Read7BitEncodedInt();
                    Read7BitEncodedInt();
                    int effect = Read7BitEncodedInt();
                    if (!effects.ContainsKey(effect))
                        effects[effect] = new BasicEffect(null, null);
                    if (!mesh.Effects.Contains(effects[effect]))
                        mesh.Effects.Add(effects[effect]);
                }
                meshes.Add(mesh);
            }
            ReadBone(bones);
            return new Model(bones, meshes) { Tag = ReadObject() };
        }
    }
}
