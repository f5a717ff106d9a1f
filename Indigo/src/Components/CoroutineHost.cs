using System.Collections;
using System.Collections.Generic;
using Indigo.Core;

namespace Indigo.Components
{
    /// <summary>
    /// Steps each started routine once per Update, from the Update after Start; a routine's
    /// yield waits for the next.
    /// </summary>
    public class CoroutineHost : Component
    {
        private List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>
        /// The routine being stepped, null between steps.
        /// </summary>
        public IEnumerator Current { get; private set; }

        public IEnumerator Start(IEnumerator routine)
        {
            routines.Add(routine);
            return routine;
        }

        /// <summary>
        /// Safe from inside a running routine; null does nothing.
        /// </summary>
        public void Stop(IEnumerator routine)
        {
            if (routine != null) routines.Remove(routine);
        }

        public override void Update()
        {
            base.Update();
            foreach (var routine in routines.ToArray())
            {
                if (!routines.Contains(routine)) continue;
                Current = routine;
                if (!routine.MoveNext()) routines.Remove(routine);
                Current = null;
            }
        }
    }

    /// <summary>
    /// Value swings between min and max, frequency times a second, starting at phase (a fraction
    /// of a cycle).
    /// </summary>
    public class Wave : Component
    {
        private float frequency, min, max, phase, time;

        public Wave(float frequency, float min, float max, float phase = 0)
        {
            this.frequency = frequency;
            this.min = min;
            this.max = max;
            this.phase = phase;
        }

        public float Value
        {
            get
            {
                double sine = System.Math.Sin(2 * System.Math.PI * (time * frequency + phase));
                return min + (max - min) * (float)(sine + 1) / 2;
            }
        }

        public override void Update()
        {
            base.Update();
            time += FP.Elapsed;
        }
    }
}
