namespace Indigo.Rendering
{
    /// <summary>
    /// A GLSL fragment shader from a file; graphics that carry it draw through it, their texture
    /// bound to its "texture" uniform.
    /// </summary>
    public class Shader
    {
        internal SFML.Graphics.Shader Handle;

        public Shader(string filename)
        {
            Library.GetQualifiedFilename(ref filename);
            Handle = new SFML.Graphics.Shader(null, filename);
            Handle.SetCurrentTextureParameter("texture");
        }
    }
}
