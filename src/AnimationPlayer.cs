using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Controls playback of an Animation.
    /// </summary>
    struct AnimationPlayer
    {
        #region Fields


        // The animation being played.
        Animation animation;

        // The current frame of the animation.
        int frameIndex;

        // The amount of time in seconds that the current frame has been shown for.
        float time;


        #endregion


        #region Properties


        /// <summary>
        /// Gets the animation which is currently playing.
        /// </summary>
        public Animation Animation
        {
            get { return animation; }
        }


        /// <summary>
        /// Gets the index of the current frame in the animation.
        /// </summary>
        public int FrameIndex
        {
            get { return frameIndex; }
            set { frameIndex = value; }
        }


        /// <summary>
        /// Gets the origin at the bottom center of each frame.
        /// </summary>
        public Vector2 Origin
        {
            // Reading this before any animation is set dereferences a null animation.
            get { return new Vector2(Animation.FrameWidth / 2.0f, Animation.FrameHeight); }
        }


        #endregion


        #region Methods


        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        /// <summary>
        /// Like PlayAnimation, but starts at the given frame. The caller keeps frame below
        /// FrameCount.
        /// </summary>
        public void PlayRandomAnimation(Animation animation, int frame)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.animation = animation;
            this.frameIndex = frame;
            this.time = 0.0f;
        }


        /// <summary>
        /// Advances the time position and draws the current frame of the animation.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color, float angle)
        {
            if (animation == null)
                throw new NotSupportedException("No animation is currently playing.");


            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Catches up on long frames: with FrameTime 0.05 and 0.12 s elapsed, it advances two
            // frames and keeps 0.02 s.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // Non-looping animations stop on their last frame.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Height, 0, Animation.Texture.Height, Animation.Texture.Height);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, color,
                angle, Origin, 1.0f, spriteEffects, 0.0f);
        }


        /// <summary>
        /// Draws the current frame of the animation at the provided location.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color)
        {
            if (animation == null)
                throw new NotSupportedException("No animation is currently playing.");


            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Height, 0, Animation.Texture.Height, Animation.Texture.Height);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, color,
                0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }

            /// <summary>
            /// Draws the current frame of the animation at the provided location.
            /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            // White draws the frame untinted.
            Draw(gameTime, spriteBatch, position, spriteEffects, Color.White);
        }


        #endregion
    }
}
