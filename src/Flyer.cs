/*
 * Runs an enemy that walks horizontally at a fixed speed, pauses when the tile ahead is
 * impassable, and then turns around. Bullet hits are reported by setting HitByBullet, which Update
 * turns into one point of damage; enough damage calls OnKilled, which hides the sprite, stops
 * movement and fires a particle effect. ContentManager returns the same object for the same asset
 * name, so all flyers share that effect, and a flag on the level limits its Update step. Draw
 * renders the effect on every call with a camera translation, even after death.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace Billy_The_Kidney_Bean
{
    class Flyer
    {

        /// <summary>
        /// Seconds the flyer stands still before reversing; MoveSpeed is in units per second, about
        /// 2.1 per frame at 60 fps.
        /// </summary>
        private const float MaxWaitTime = 0.42f;
        private const float MoveSpeed = 128.0f;
        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The sprite origin turns Position into the frame's top-left corner, and localBounds then
        /// offsets it to the smaller hit box; the result is rounded to whole pixels.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        private FaceDirection direction = FaceDirection.Left;
      
        private Rectangle localBounds;

        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation dieAnimation;
        private AnimationPlayer sprite;

        public bool IsAlive
        {
            get;
            set;
        }

        ParticleEffect flyerKilledEffect;
        public ParticleEffect flyerKilledEffectImport { get { return flyerKilledEffect; } }

        ProjectMercury.Renderers.Renderer sparkleRenderer = new SpriteBatchRenderer
        {
            GraphicsDeviceService = PlatformerGame.graphics,
        };


        private Texture2D boundsTexture;

        private SoundEffect killedSound;

        private float waitTime;

       
        public bool HitByBullet
        {
            get;
            set;
        }

        public int BulletDamage
        {
            get;
            set;
        }

        public int MaxBulletDamage
        {
            get;
            set;
        }

        public Flyer(Level level, Vector2 position, string spriteSet)
        {
            this.level = level;
            this.position = position;

            IsAlive = true;
            HitByBullet = false;
            BulletDamage = 0;
            // Each Update that finds HitByBullet set adds one damage, so the seventh hit kills.
            MaxBulletDamage = 7;

            LoadContent(spriteSet);
        }

        

        public void LoadContent(string spriteSet)
        {
            
            // The path becomes "Sprites/<set>/", and the Run, Idle and Die textures must sit under
            // it.
            spriteSet = "Sprites/" + spriteSet + "/";
            // Load animations.
            runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.07f, true);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.05f, true);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Die"), 0.07f, false);
            sprite.PlayAnimation(idleAnimation);
            
            boundsTexture = Level.Content.Load<Texture2D>("bounds");

            // The hit box is 70% of the frame width and 35% of its height, centred in the frame.
            // For a 64×64 frame that gives width 44, left 10, height 22 and top 21.
            int width = (int)(idleAnimation.FrameWidth * 0.70);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameHeight * 0.35);
            int top = (idleAnimation.FrameHeight - height) / 2;
            localBounds = new Rectangle(left, top, width, height);

            flyerKilledEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\BasicFireball");
            flyerKilledEffect.LoadContent(Level.Content);
            flyerKilledEffect.Initialise();
            sparkleRenderer.LoadContent(Level.Content);
        }


        public void Update(GameTime gameTime)
        {
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The first flyer updated while the level flag is false advances the shared effect
            // once and sets the flag, so other flyers in the same pass skip it.
            if (!level.UpdatedFlyerEffects)
            {
                flyerKilledEffect.Update(deltaTime);
                level.UpdatedFlyerEffects = true;
            }


            // The flag is cleared as it is read, so each hit counts once. This runs before the
            // IsAlive check.
            if (HitByBullet)
            {
                HitByBullet = false;
                BulletDamage += 1;
                AudioManager.PlayCue("explosionMedium");
                if (BulletDamage >= MaxBulletDamage)
                {
                    OnKilled(null);
                }
            }

            // Dead flyers do not move
            if (!IsAlive)
            {
                return;
            }

            //Updating the Flyer with direction
            float posX = Position.X + localBounds.Width / 2 * (int)direction;
            int tileX = (int)Math.Floor(posX / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            if (waitTime > 0)
            {
                // Wait for some amount of time.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    // Then turn around.
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            else
            {                
                    // If we are about to run into a wall
                if (Level.GetCollision(tileX + (int)direction, tileY - 1) == TileCollision.Impassable)
                {
                    // Starting the wait blocks movement until the timer runs out; the turn happens
                    // in the branch above.
                    waitTime = MaxWaitTime;
                }
                else
                {
                    // Move in the current direction.
                    Vector2 velocity = new Vector2((int)direction * MoveSpeed * deltaTime, 0.0f);
                    // Only X changes: no gravity is applied, so the flyer keeps its height.
                    position += velocity;
                }       
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Pick the animation for the current state
            if (!IsAlive)
            {
                sprite.PlayAnimation(dieAnimation);
            }
            else if (!Level.Player.IsAlive ||
                               Level.ReachedExit ||
                               Level.TimeRemaining == TimeSpan.Zero ||
                               waitTime > 0)
            {
                sprite.PlayAnimation(idleAnimation);
            }
            else
            {
                sprite.PlayAnimation(runAnimation);
            }


            //when visible bounds is true
            bool VisibleBoundingRectangle = false;
            Color tint = Color.White;
            tint.A = (byte)(tint.A * 0.7f);
            if (IsAlive)
            {
                if (VisibleBoundingRectangle)
                {
                    spriteBatch.Draw(boundsTexture,
                                     new Vector2(Position.X - sprite.Origin.X + localBounds.X, Position.Y - sprite.Origin.Y + localBounds.Y),
                                     new Rectangle(localBounds.X, localBounds.Y, localBounds.Width, localBounds.Height),
                                     tint);
                }
            }

            // The art is flipped when direction is positive, so the unflipped frames face the
            // starting Left direction.
            SpriteEffects effects = ((int)direction) > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            if (IsAlive)
            {
                sprite.Draw(gameTime, spriteBatch, Position, effects);
            }

            //flyerKilled
            Matrix cameraTransform = Matrix.CreateTranslation(-(level.cameraPosition), -(level.cameraPositionYAxis), 0);
            sparkleRenderer.RenderEffect(flyerKilledEffect, ref cameraTransform);

        }

        public void OnKilled(Player killedBy)
        {
            
            IsAlive = false;
            // Each Trigger fires the effect again at the hit-box centre, so one kill fires it five
            // times in the same frame.
            flyerKilledEffect.Trigger(new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y));
            flyerKilledEffect.Trigger(new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y));
            flyerKilledEffect.Trigger(new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y));
            flyerKilledEffect.Trigger(new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y));
            flyerKilledEffect.Trigger(new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y));
            AudioManager.PlayCue("explosionLarge");
        }



    }
}
