/*
 * Keeps the last ten logged lines in a queue. Render draws them as one text, building that text on
 * the first draw that has lines.
 */
using System.Collections.Generic;
using Indigo.Graphics;

namespace Indigo
{
    /// <summary>
    /// FP.Log's lines: the latest shown over the game once enabled, mirrored to standard output
    /// when asked.
    /// </summary>
    public class DebugConsole
    {
        public bool MirrorToSystemOut;

        private const int MaxLines = 10;
        private bool enabled;
        private Queue<string> lines = new Queue<string>();
        private Text text;

        public void Enable()
        {
            enabled = true;
        }

        public void Log(string line)
        {
            lines.Enqueue(line);
            // Dropping the oldest keeps at most MaxLines, so an eleventh line pushes out the
            // first.
            if (lines.Count > MaxLines) lines.Dequeue();
            if (MirrorToSystemOut) System.Console.WriteLine(line);
        }

        internal void Render()
        {
            if (!enabled || lines.Count == 0) return;
            // Made once and reused after; only its string changes between draws.
            text = text ?? new Text("") { Relative = false, X = 4, Y = 4 };
            text.String = string.Join("\n", lines);
            text.Render(0, 0, null);
        }
    }
}
