using System.Collections.Generic;
using System.IO;

namespace Indigo.Content.Data
{
    /// <summary>
    /// One config per file: read from the file where it exists, then written back to it, so the
    /// file always holds every setting.
    /// </summary>
    public class ConfigCache : ContentCache
    {
        public TConfig Get<TConfig>(string filename) where TConfig : Config, new()
        {
            Library.GetQualifiedFilename(ref filename);
            object item;
            if (!Items.TryGetValue(filename, out item))
            {
                var config = new TConfig();
                Read(config, filename);
                Items[filename] = item = config;
            }
            return (TConfig)item;
        }

        private static void Read(Config config, string filename)
        {
            if (File.Exists(filename)) config.Read(filename);
            config.Write(filename);
        }

        protected override object Load(string filename)
        {
            throw new System.InvalidOperationException("A config is loaded through Get<TConfig>.");
        }

        /// <summary>
        /// Reads the file again into the same config.
        /// </summary>
        protected override object Reload(string filename, object item)
        {
            Read((Config)item, filename);
            return item;
        }
    }
}
