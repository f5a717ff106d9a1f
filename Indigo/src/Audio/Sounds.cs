using System;

namespace Indigo.Audio
{
    /// <summary>
    /// A whole sound file in memory.
    /// </summary>
    public class SoundBuffer : IDisposable
    {
        internal SFML.Audio.SoundBuffer Handle;

        public SoundBuffer(string filename)
        {
            Handle = new SFML.Audio.SoundBuffer(filename);
        }

        public void Dispose()
        {
            Handle.Dispose();
        }
    }

    /// <summary>
    /// A sound file streamed while it plays, for music.
    /// </summary>
    public class SoundStream : IDisposable
    {
        internal SFML.Audio.Music Handle;

        public SoundStream(string filename)
        {
            Handle = new SFML.Audio.Music(filename);
        }

        public void Dispose()
        {
            Handle.Dispose();
        }
    }
}
