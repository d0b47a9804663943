using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A decorative animated sprite. Update does no work and the sprite never moves, but
    /// BoundingRectangle is still available for collision checks.
    /// </summary>
    class PassiveSprite
    {
        private const float MoveSpeed = 128.0f;

        // State

        Level level;
        Vector2 position;
        Rectangle localBounds;
        Animation normalAnimation;
        AnimationPlayer sprite;
        private SpriteEffects flip;
        /// <summary>
        /// The number of frames that the enemy's sprite blinks when it is killed.
        /// </summary>
        private int closingFrameCounter;

        private int frameOffset;
        private FaceDirection direction = FaceDirection.Left;

        private float frameTime;
        

        #region Sound effects
        private SoundEffect killedSound;
        #endregion Sound effects

        #region Properties
        /// <summary>
        /// Gets the level that the sprite belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the position of the sprite.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the bounding rectangle of the sprite.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is where the animation's origin sits. Subtracting the origin and adding
                // localBounds places the box, and rounding keeps it on whole pixels.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Gets whether or not the sprite is alive.
        /// </summary>
        public bool IsAlive
        {
            get;
            set;
        }

        public Color spriteColor { get; set; }

        public string SpriteSet { get; set; }

        #endregion Properties



        #region Initialization

        /// <summary>
        /// Constructer. Initalizes a new sprite.
        /// </summary>
        public PassiveSprite(Level level, Vector2 position, string spriteSet, FaceDirection direction, Color color, float frameTime)
        {
            System.Random rand = new System.Random((int)position.X);
            this.frameOffset = rand.Next(9);

            this.frameTime = frameTime;

            this.direction = direction;

            this.level = level;
            this.position = position;
            this.spriteColor = color;
            IsAlive = true;

            //state
            this.SpriteSet = spriteSet;
            // The starting frame is taken from position, so sprites in different places animate
            // out of step. For (100, 40), 4000 % 9 = 4. A negative product gives a value from -8
            // to 0.
            this.frameOffset = (int)(position.X * position.Y) % 9;

            this.closingFrameCounter = 0;

            //load content
            this.LoadContent(spriteSet, frameTime);
        }


        /// <summary>
        /// Loads a particular sprite sheet.
        /// </summary>
        public void LoadContent(string spriteSet, float frameTime)
        {
            spriteSet = "Sprites/PassiveSprites/" + spriteSet;

            // Sprite sheets are loaded through the level's ContentManager from
            // "Sprites/PassiveSprites/" plus the set name.
            normalAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet), frameTime, true);

            sprite.PlayRandomAnimation(normalAnimation, frameOffset);

            // Calculate bounds within texture size.            
            int width = (int)(normalAnimation.FrameWidth * 0.45);
            int left = (normalAnimation.FrameWidth - width) / 2;
            int height = normalAnimation.FrameHeight;
            
            int top = normalAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }


        #endregion Initialization



        #region Update & Draw

        /// <summary>
        /// Updates the sprite.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!IsAlive)
            {
                return;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Draws the sprite.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(normalAnimation);

            SpriteEffects flip = direction < 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            sprite.Draw(gameTime, spriteBatch, Position, flip, spriteColor);
        }

        #endregion Update & Draw




        #region Collision Abilities

        /// <summary>
        /// Killing the sprite only clears IsAlive; Draw does not read IsAlive.
        /// </summary>
        public void OnKilled(Player killedBy)
        {
            IsAlive = false;
        }
        #endregion
    }
}
