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
            return (TConfig)Get(filename, qualified =>
            {
                var config = new TConfig();
                Read(config, qualified);
                return config;
            });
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
