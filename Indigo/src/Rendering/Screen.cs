using System.Collections.Generic;
using SFML.Graphics;

namespace Indigo.Rendering
{
    /// <summary>
    /// Collects the frame's render jobs and draws them in the order submitted.
    /// </summary>
    public class Screen
    {
        private List<KeyValuePair<Drawable, RenderStates>> jobs = new List<KeyValuePair<Drawable, RenderStates>>();

        /// <summary>
        /// The job's placement is taken now, so a job submitted again draws twice.
        /// </summary>
        public void SubmitRenderJob(RenderJob job)
        {
            if (job.Drawable != null)
                jobs.Add(new KeyValuePair<Drawable, RenderStates>(job.Drawable, job.GetStates()));
        }

        internal void Draw(RenderWindow target)
        {
            foreach (var job in jobs)
                target.Draw(job.Key, job.Value);
            jobs.Clear();
        }
    }
}
