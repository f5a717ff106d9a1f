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
		public bool Visible = true;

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
        /// Draws at the owner's position; a graphic with nothing to draw does nothing.
        /// </summary>
        public virtual void Render(float x, float y, Camera camera)
        {
        }

        /// <summary>
        /// Hands the job to the screen, placed at the owner's position plus this graphic's.
        /// </summary>
        protected void SubmitJob(float x, float y, Camera camera)
        {
            Job.DelegateRender(x, y, camera);
            Job.Relative = Relative;
            Job.SetCommonModifiers(this);
            FP.Screen.SubmitRenderJob(Job);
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
