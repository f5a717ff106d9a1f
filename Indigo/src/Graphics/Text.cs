/*
 * Wraps an SFML text object as a graphic drawn through Job, and defines Lines, a vertex array of
 * line-segment primitives.
 */
using Indigo.Content;
using Indigo.Core;

namespace Indigo.Graphics
{
    /// <summary>
    /// A string drawn in a font, white by default.
    /// </summary>
    public class Text : Graphic
    {
        /// <summary>
        /// Assigned from Library.DefaultFont when the type initialises; it can be reassigned, and
        /// texts created afterwards without a font then use the new one.
        /// </summary>
        public static Font DefaultFont = Library.DefaultFont;

        private SFML.Graphics.Text text;

        public Text(string str, int size = 16)
            : this(str, DefaultFont, size)
        {
        }

        public Text(string str, Font font, int size = 16)
        {
            text = new SFML.Graphics.Text(str, font.Handle, (uint)size);
            Job.Drawable = text;
        }

        public string String
        {
            get { return text.DisplayedString; }
            set { text.DisplayedString = value; }
        }

        public override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            SubmitJob(x, y, camera);
        }
    }

    /// <summary>
    /// Line segments, two points each.
    /// </summary>
    public class Lines : VertexArray
    {
        public Lines()
            : base(Primitives.Lines)
        {
        }
    }
}
