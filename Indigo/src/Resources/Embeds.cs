using System.Reflection;
using Indigo.Content;

namespace Indigo.Resources
{
    /// <summary>
    /// Resources built into the Indigo assembly.
    /// </summary>
    internal static class Embeds
    {
        /// <summary>
        /// DejaVu Sans Mono (fonts-dejavu-core).
        /// </summary>
        public static byte[] DefaultFont
        {
            get
            {
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Indigo.Resources.DefaultFont.ttf"))
                    return EmbeddedTextureCache.ReadAll(stream);
            }
        }
    }
}
