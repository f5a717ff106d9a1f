/*
 * An Image that shows one equal-sized cell of a sheet, numbered left to right and then top to
 * bottom. Play selects an animation and resets its clock. Each Update advances that clock by the
 * frame time, picks the matching frame with looping, and moves the clip rectangle to it.
 */
using System.Collections.Generic;
using Indigo.Content;

namespace Indigo.Graphics
{
    /// <summary>
    /// An image showing one frame of a sheet at a time, playing named animations.
    /// </summary>
    public class Spritemap : Image
    {
        private Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        private Animation playing;
        private float time;
        private int columns;

        public Spritemap(Texture texture, int frameWidth, int frameHeight)
            : base(texture)
        {
            Width = frameWidth;
            Height = frameHeight;
            // Integer division drops any partial column at the sheet's right edge.
            columns = texture.Width / frameWidth;
        }

        public Animation Add(string name, int[] frames, float framesPerSecond)
        {
            // Adding under a name already in use replaces the earlier animation.
            return animations[name] = new Animation { Name = name, Frames = frames, FrameRate = framesPerSecond };
        }

        /// <summary>
        /// Starts the animation from its first frame; null for a null or unknown name.
        /// </summary>
        public Animation Play(string name)
        {
            Animation animation;
            if (name == null || !animations.TryGetValue(name, out animation)) return null;
            playing = animation;
            time = 0;
            ShowFrame(animation.Frames[0]);
            return animation;
        }

        public void CenterOrigin()
        {
            OriginX = Width / 2f;
            OriginY = Height / 2f;
        }

        public override void Update()
        {
            base.Update();
            if (playing == null) return;
            time += FP.Elapsed;
            // At 10 frames per second and 0.35 s elapsed this picks entry 3; the modulo wraps back
            // to the first entry.
            ShowFrame(playing.Frames[(int)(time * playing.FrameRate) % playing.Frames.Length]);
        }

        private void ShowFrame(int frame)
        {
            // With 4 columns and 16x16 frames, frame 6 is column 2, row 1, so the clip starts at
            // (32, 16).
            ClipX = frame % columns * Width;
            ClipY = frame / columns * Height;
        }

        public class Animation
        {
            public string Name;
            public int[] Frames;
            public float FrameRate;
        }
    }
}
