// Stand-in for video playback. MonoGame's DesktopGL Video and VideoPlayer throw
// NotImplementedException, so these take their place in the game's namespace. A Video is a
// small XML asset giving the clip's length; there is no decoder, so the player keeps
// time with the clip but has no frame to hand out.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A video clip's description.
    /// </summary>
    public class Video
    {
        public TimeSpan Duration { get; set; }
    }

    /// <summary>
    /// Plays a clip against the clock: Playing until its duration has passed, unless looped.
    /// </summary>
    public class VideoPlayer : IDisposable
    {
        Video video;
        readonly Stopwatch clock = new Stopwatch();

        public bool IsLooped { get; set; }

        public MediaState State
        {
            get
            {
                if (video == null || !clock.IsRunning)
                    return MediaState.Stopped;
                if (!IsLooped && clock.Elapsed >= video.Duration)
                    return MediaState.Stopped;
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public void Stop()
        {
            clock.Reset();
        }

        /// <summary>
        /// There is no decoder to release; the clip stops.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// No decoder is available, so there is never a frame.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }
    }
}
