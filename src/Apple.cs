/*
 * Defines a pickup that sits at a base position and bobs, rocks and pulses in place on each
 * Update, then drops under clamped gravity once OnAppleFalling has been called. The constructor
 * loads the texture before Update or Draw can run, because both use it: Update sizes the bob from
 * the texture height, and Draw centres on it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input; 
using Microsoft.Xna.Framework.Audio;

namespace Billy_The_Kidney_Bean
{
    class Apple
    {

        /// <summary>
        /// Both values are fixed by the constructor: -20 points and orange.
        /// </summary>
        public readonly int PointValue;
        public readonly Color Color;

        /// <summary>
        /// At about 1/60 s per frame, gravity adds roughly 108 units/s each frame, so a falling
        /// apple reaches the 600 cap after about six frames.
        /// </summary>
        const float GravityAcceleration = 6500.0f;
        const float MaxFallSpeed = 600.0f;

        private Texture2D texture, powerupTexture, poisonTexture;
        private Vector2 origin;

        private SoundEffect collectedSound;
        private SoundEffect powerupSound;

        


        private bool isFalling;
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        private Vector2 velocity;

        /// <summary>
        /// basePosition is where physics moves the apple, and bounce is only added on read through
        /// Position, so the bob never builds up in the stored position.
        /// </summary>
        private Vector2 basePosition;
        private float bounce;

        public bool IsPowerUp { get; private set; }



        Level level;
        public Level Level
        {
            get { return level; }
        }

        private float rotate, pulsing;

        //power ups
        public bool IsPoison { get; private set; }


        private Vector2 position;

        /// <summary>
        /// Built from basePosition rather than Position, so the bob does not move it. It is a strip
        /// 32 wide and 200 tall whose top-left corner is the base point, reaching down in +Y, the
        /// direction gravity moves the apple.
        /// </summary>
        public Rectangle TriggerRectangle
        {
            get
            {
                int left = (int)basePosition.X;
                int width = 32;
                int top = (int)basePosition.Y;
                int height = 200;
                return new Rectangle(left, top, width, height);
            }
        }

        public Vector2 Position
        {
            get
            {
                return basePosition + new Vector2(0.0f, bounce);
            }
        }

        /// <summary>
        /// Centred on Position, so it follows the bob; the radius is a third of a tile width.
        /// </summary>
        public Circle BoundingCircle
        {
            get
            {
                //nb: the radius of the apples
                    return new Circle(Position, Tile.Width / 3.0f);
            }
        }

        public Apple(Level level, Vector2 position)
        {
            this.level = level;
            this.basePosition = position;
            PointValue = -20;
            Color = Color.Orange;

            LoadContent();
        }

        //Updating logic to ApplyPhysics - to handle Apples falling
        private void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (isFalling)
            {

                velocity.Y = MathHelper.Clamp(
                    velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

                basePosition += velocity * elapsed;

            }

        }

        public void LoadContent()
        {
            
            texture = Level.Content.Load<Texture2D>("Sprites/Mine");
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f); 
            
        }

        public void Update(GameTime gameTime)
        {
            // Adding X to the phase makes apples at different columns bob out of step. Position
            // here still carries the previous frame's bounce.
            double time = gameTime.TotalGameTime.TotalSeconds * 3.0d + Position.X * -0.75f;

            // The bob amplitude is 18% of the texture height. rotate swings ±0.4 radians and
            // pulsing ±0.1 of scale, at twice and six times the bob rate.
            bounce = (float)Math.Sin(time) * 0.18f * texture.Height;
            rotate = ((float)Math.Sin(time * 2d) * 0.4f);
            pulsing = ((float)Math.Sin(time * 6d) * 0.1f);

            ApplyPhysics(gameTime);

        }

        public void OnAppleFalling()
        {
            // The sound plays only on the first call, and nothing here clears the flag, so later
            // calls change nothing.
            if (!isFalling)
                AudioManager.PlayCue("fire_rocket1");
            isFalling = true;

        }

        public void OnCollected(Player collectedBy)
        {
            AudioManager.PlayCue("Ring_Jingle");

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A full-size red copy is drawn first, then a copy tinted with Color and turned the
            // opposite way at scale 0.5 to 0.7. Both pivot on the texture centre.
            spriteBatch.Draw(texture, Position, null, Color.Red, rotate, origin, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(texture, Position, null, Color, -rotate, origin, 0.6f + pulsing, SpriteEffects.None, 0.0f);

        }


    }
}
