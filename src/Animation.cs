#region Using Statements
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Represents an animated texture.
    /// </summary>
    /// <remarks>
    /// Currently, this class assumes that each frame of animation is
    /// as wide as each animation is tall, the number of frames in
    /// the animation are based on this assumption. For example, a
    /// animation with a height of 32 pixels will have frames that are
    /// 32x32 pixels and there will be width/32 frames in the animation.
    /// </remarks>
    class Animation
    {
        /// <summary>
        /// Gets the texture containing all the frames of the animation. This
        /// is a side-by-side strip of all frames.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }
        private Texture2D texture;

        /// <summary>
        /// Duration of time to show each frame
        /// </summary>
        public float FrameTime
        {
            get { return frameTime; }
        }
        private float frameTime;

        /// <summary>
        /// When the end of the animation is reached, should it
        /// continue playing from the beginning?
        /// </summary>
        public bool IsLooping
        {
            get { return isLooping; }
        }
        private bool isLooping; 

        /// <summary>
        /// The number of frames in the animation
        /// </summary>
        public int FrameCount
        {
            // Integer division of the texture width by its height. A 256x32 strip gives 8 frames.
            // A 250x32 strip gives 7, leaving the last 26 columns unused. A texture of height zero
            // throws.
            get { return Texture.Width / FrameWidth; }
        }

        /// <summary>
        /// The width of a single frame in the animation. Currently this is
        /// equal to the height of the animation texture.
        /// </summary>
        public int FrameWidth
        {
            // Assume square frames for now!
            get { return Texture.Height; }
        }

        /// <summary>
        /// The height of a single frame in the animation. Currently this is
        /// equal to the height of the animation texture.
        /// </summary>
        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        /// <summary>
        /// Constructors a new animation.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            // A null texture makes every size property throw when read.
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
