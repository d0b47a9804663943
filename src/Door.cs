// simple door class that opens and closes and blocks
// enemies and bullets while it is closed.

using System;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Billy_The_Kidney_Bean
{
    class Door
    {
        // Constants for controlling horizontal movement
        private const float MoveSpeed = 128.0f;

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Position is the bottom centre of the door, because the sprite's Origin sits at the
        /// bottom centre of each frame; BoundingRectangle and Draw both depend on that.
        /// </summary>
        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }
     
        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // Subtracting the origin turns the bottom-centre position into the frame's
                // top-left corner, and localBounds then offsets to the collidable strip inside it;
                // a 100x200 frame at (500, 400) starts at (450, 200), giving the box (477, 200,
                // 45, 200).
                int left = (int)Math.Round(Position.X - sprite.Origin.X) +
                    localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) +
                    localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public bool IsAlive { get; set; }
        /// <summary>
        /// IsClosed is the flag Enemy tests for blocking: enemies stop at a door and bullets die on
        /// it only while it is closed, and the bullet check also requires IsAlive.
        /// </summary>
        public bool IsClosed { get; set; }
        public bool IsClosing { get; set; }
        public bool IsOpen { get; set; }
        public bool IsOpening { get; set; }
        public Color doorColor { get; set; }

        public string SpriteSet { get; set; }

        FaceDirection direction = FaceDirection.Left;
        /// <summary>
        /// Counts Update calls for both the opening and the closing transition, and goes back to 0
        /// whenever one finishes.
        /// </summary>
        int closingFrameCounter;

        // Animations
        private Animation openAnimation;
        private Animation closedAnimation;
        private Animation openingAnimation;
        private Animation closingAnimation;
        private Animation dieAnimation;
        /// <summary>
        /// AnimationPlayer is a struct, so it is kept in this field and its methods change the
        /// stored value in place; copying it into a local would lose the frame index and elapsed
        /// time.
        /// </summary>
        private AnimationPlayer sprite;
        private SpriteEffects flip;

        private SoundEffect killedSound;

        // Constructs a new door.

        public Door(Level level, Vector2 position, string spriteSet, FaceDirection direction, Color color)
        {
            this.direction = direction;
            this.level = level;
            this.position = position;
            this.doorColor = color;

            // A new door starts closed with no transition running, and stays closed until
            // IsOpening is set.
            IsAlive = true;
            IsClosed = true;
            IsClosing = false;
            IsOpen = false;
            IsOpening = false;
            SpriteSet = spriteSet;
            closingFrameCounter = 0;

            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Asset names take the form Sprites/<set>/<name>, so each sprite set folder needs
            // Open2, Closed2, Opening2, Closing2 and Die textures.
            spriteSet = "Sprites/" + spriteSet + "/";

            // Load animations
            openAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Open2"), 0.05f, false);
            closedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Closed2"), 0.05f, false);
            openingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Opening2"), 0.1f, false);
            // None of the door animations loop, so AnimationPlayer holds each one on its last
            // frame after it plays; closing advances a frame every 0.25 s and opening every 0.1 s.
            closingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Closing2"), 0.25f, false);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Die"), 0.05f, false);

            // Draw chooses the animation for the current state on every call, so this only gives
            // the player a non-null animation before the first Draw.
            sprite.PlayAnimation(openingAnimation);

            // Calculate bounds within texture size.
            int width = (int)(closedAnimation.FrameWidth * 0.45);
            // The box is 45% of the closed frame's width, centred, and the frame's full height; a
            // 100x200 frame gives left 27, width 45, top 0 and height 200.
            int left = (closedAnimation.FrameWidth - width) / 2;
            int height = (int)(closedAnimation.FrameHeight * 1.0);
            int top = closedAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        /// Counts down the opening or closing of the door.
        public void Update(GameTime gameTime)
        {
            // A destroyed door runs no transitions, and OnKilled has already cleared IsClosed.
            if (!IsAlive)
            {
                return;
            }
            
            if (IsClosing)
            {
                // The counter counts Update calls, not seconds, so a transition finishes on the
                // 61st call after it begins, about one second at 60 updates per second.
                closingFrameCounter = closingFrameCounter + 1;
                if (closingFrameCounter > 60)
                {
                    // Finishing a close leaves IsClosed true and clears both transition flags, so
                    // the door is idle again.
                    IsClosed = true;
                    IsClosing = false;
                    IsOpening = false;
                    closingFrameCounter = 0;
                }
            }

            if (IsOpening)
            {
                closingFrameCounter = closingFrameCounter + 1;
                if (closingFrameCounter > 60)
                {
                    // Finishing an opening clears IsClosed, which is what lets enemies and bullets
                    // pass through.
                    IsClosed = false;
                    IsClosing = false;
                    IsOpening = false;
                    closingFrameCounter = 0;
                }
            }
        }

        // Draw the door using the animation appropriate for its
        // current state.
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Process is dying
            if (!IsAlive)
            {
                sprite.PlayAnimation(dieAnimation);
            }
            else
            {
                // While IsClosed and IsOpening are both true the opening animation plays, and
                // while the door is open with IsClosing set the closing one plays; PlayAnimation
                // ignores a request for the animation already playing, so calling it every frame
                // does not restart playback.
                if (IsClosed)
                {
                    if (IsOpening)
                    {
                        sprite.PlayAnimation(openingAnimation);
                    }
                    else
                    {
                        sprite.PlayAnimation(closedAnimation);
                    }
                }
                else
                {
                    if (IsClosing)
                    {
                        sprite.PlayAnimation(closingAnimation);
                    }
                    else
                    {
                        sprite.PlayAnimation(openAnimation);
                    }
                }
            }

            // Flip the sprite to face its direction.
            SpriteEffects flip = (direction > 0) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            // A positive direction draws the texture unflipped and any other value mirrors it;
            // doorColor tints the frame.
            sprite.Draw(gameTime, spriteBatch, Position, flip, doorColor);
        }

        /// Called when this door is destroyed.
        public void OnKilled(Player killedBy)
        {
            // Clearing IsClosed as well as IsAlive means the dead door no longer stops enemies or
            // their bullets, and Draw switches to the die animation.
            IsAlive = false;
            IsClosed = false;
        }
    }
}
