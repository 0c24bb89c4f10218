// Stand-in for XNA 3.1's ContentManager. The game's art is missing, so Load returns a blank
// placeholder of the asked type named after the asset; the same name gives the same object.
using System;
using System.Collections.Generic;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string key = typeof(T).Name + ":" + assetName;
            if (!loaded.ContainsKey(key))
                loaded[key] = make(typeof(T), assetName);
            return (T)loaded[key];
        }

        static object make(Type type, string assetName)
        {
            if (type == typeof(Texture2D)) return new Texture2D(assetName);
            if (type == typeof(SpriteFont)) return new SpriteFont();
            if (type == typeof(Model)) return new Model(assetName);
            if (type == typeof(Effect)) return new Effect();
            if (type == typeof(CustomAvatarAnimationData))
                return new CustomAvatarAnimationData(assetName, TimeSpan.Zero, new List<Keyframe>());
            throw new NotSupportedException("No placeholder for " + type.Name + " " + assetName);
        }
    }
}
