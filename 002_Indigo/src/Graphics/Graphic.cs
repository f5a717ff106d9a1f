using Indigo.Components;
using Indigo.Core;
using Indigo.Rendering;

#pragma warning disable 109

namespace Indigo.Graphics
{
	/// <summary>
	/// Drawable component that carries a render job used for its shader.
	/// </summary>
	public class Graphic : Component
	{
		public bool Relative;
		public float X = 0;
		public float Y = 0;
		public float ScrollX = 1;
		public float ScrollY = 1;

        protected RenderJob Job;

		public Graphic()
		{
			Job = new RenderJob();
			Relative = true;
		}

        public Shader Shader
        {
            get { return Job.Shader; }
            set { Job.Shader = value; }
        }

        /// <summary>
        /// Both graphics share one job afterwards, so a shader set on either applies to both.
        /// </summary>
        protected void LinkRenderJob(Graphic other)
        {
            Job = other.Job;
        }
	}
}
