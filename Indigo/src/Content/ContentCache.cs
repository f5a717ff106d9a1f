using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Indigo.Audio;

namespace Indigo.Content
{
    /// <summary>
    /// Loaded content by the filename that Library resolves, loaded on first Get.
    /// </summary>
    public abstract class ContentCache : IDisposable
    {
        protected Dictionary<string, object> Items = new Dictionary<string, object>();

        public object Get(string filename)
        {
            return Get(filename, Load);
        }

        /// <summary>
        /// The cached item for the file, made by load on first Get.
        /// </summary>
        protected object Get(string filename, Func<string, object> load)
        {
            Library.GetQualifiedFilename(ref filename);
            object item;
            if (!Items.TryGetValue(filename, out item))
                Items[filename] = item = load(filename);
            return item;
        }

        protected abstract object Load(string filename);

        /// <summary>
        /// Loads the file again for an item; by default a new one replaces it in the cache.
        /// </summary>
        protected virtual object Reload(string filename, object item)
        {
            Dispose(item);
            return Load(filename);
        }

        public void Reload()
        {
            foreach (var filename in new List<string>(Items.Keys))
                Items[filename] = Reload(filename, Items[filename]);
        }

        public void Dispose()
        {
            foreach (var item in Items.Values)
                Dispose(item);
            Items.Clear();
        }

        private static void Dispose(object item)
        {
            var disposable = item as IDisposable;
            if (disposable != null) disposable.Dispose();
        }
    }

    public class FontCache : ContentCache
    {
        protected override object Load(string filename) { return new Font(filename); }
    }

    /// <summary>
    /// Reloads each texture in place, so what holds it shows the edited file.
    /// </summary>
    public class TextureCache : ContentCache
    {
        protected override object Load(string filename) { return new Texture(filename); }

        protected override object Reload(string filename, object item)
        {
            ((Texture)item).Load(filename);
            return item;
        }
    }

    /// <summary>
    /// Textures from the Indigo assembly's embedded resources, by resource name.
    /// </summary>
    public class EmbeddedTextureCache : ContentCache
    {
        protected override object Load(string filename)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filename))
                return new Texture(ReadAll(stream));
        }

        internal static byte[] ReadAll(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    public class SoundBufferCache : ContentCache
    {
        protected override object Load(string filename) { return new SoundBuffer(filename); }
    }

    public class SoundStreamCache : ContentCache
    {
        protected override object Load(string filename) { return new SoundStream(filename); }
    }

    public class XmlCache : ContentCache
    {
        protected override object Load(string filename)
        {
            var document = new XmlDocument();
            document.Load(filename);
            return document;
        }
    }

    public class TextCache : ContentCache
    {
        protected override object Load(string filename) { return File.ReadAllText(filename); }
    }
}
