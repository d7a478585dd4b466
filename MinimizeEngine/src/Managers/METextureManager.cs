using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// Textures are cached in static dictionaries keyed by name and shared by all instances. The
    /// component itself holds no state.
    /// </summary>
    public sealed class METextureManager : GameComponent 
    {
        // Static dictionary of textures loaded
        private static Dictionary<String, Texture2D> mLoadedTexture2D = new Dictionary<string, Texture2D>();
        private static Dictionary<String, Texture3D> mLoadedTexture3D = new Dictionary<string, Texture3D>();

        /// <summary>
        /// A null or empty name or path does nothing. If the name already exists, the first texture
        /// is kept and the new path is never loaded.
        /// </summary>
        public static void AddTexture2D(String name, String pathName)
        {
            // Check if the argument isn't null or empty and is not already existing
            if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(pathName)
                && !mLoadedTexture2D.ContainsKey(name))
            {
                // If Load throws, for example on a missing asset, no entry is added.
                mLoadedTexture2D.Add(name, MinimizeEngine.ContentManager.Load<Texture2D>(pathName)); // automatically adds entry into the Dictionary
            }
        }

        public static void AddTexture3D(String name, String pathName)
        {
            // Check if the argument isn't null or empty and is not already existing
            if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(pathName)
                && !mLoadedTexture3D.ContainsKey(name))
            {
                mLoadedTexture3D.Add(name, MinimizeEngine.ContentManager.Load<Texture3D>(pathName)); // automatically adds entry into the Dictionary
            }
        }

        /// <summary>
        /// This returns null for an empty or unknown name, so callers must handle a missing
        /// texture.
        /// </summary>
        public static Texture2D GetTexture2D(String textureName)
        {
            // if string is not null and if texture can be found, output that texture
            if (!String.IsNullOrEmpty(textureName) &&
                mLoadedTexture2D.ContainsKey(textureName))
                return mLoadedTexture2D[textureName];
            else
                return null;
        }

        public static Texture3D GetTexture3D(String textureName)
        {
            // if string is not null and if texture can be found, output that texture
            if (!String.IsNullOrEmpty(textureName) &&
                mLoadedTexture3D.ContainsKey(textureName))
                return mLoadedTexture3D[textureName];
            else
                return null;
        }

        public METextureManager(Game game) : base(game)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
