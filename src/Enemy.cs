// simple enemy class that walks up and down a platform
// and shoots the player when he looks at him.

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
    class Enemy
    {
        // Constants for controlling horizontal movement
        private const float MaxWaitTime = 1.5f;
        /// <summary>
        /// Pixels per second; Update scales it by elapsed seconds, so an update of 1/60 s moves the
        /// enemy about 2.13 pixels.
        /// </summary>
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
        /// Counts live rounds only; harmless shots do not spend it, and once it reaches zero the
        /// enemy keeps firing harmless bullets.
        /// </summary>
        private int shotsLeft;
        public int ShotsLeft
        {
            get { return shotsLeft; }
            set { shotsLeft = value; }
        }

        /// <summary>
        /// Measured in Update calls made while the player is in range, not in seconds.
        /// </summary>
        private int shotDelay;
        public int ShotDelay
        {
            get { return shotDelay; }
            set { shotDelay = value; }
        }

        /// <summary>
        /// UpdateBullets switches this from bullet outcomes: a bullet that reaches the player turns
        /// it on, and one stopped by a door, another enemy, a flyer or a solid tile turns it off,
        /// so the enemy fires harmless ranging shots until it has a clear line to the player.
        /// </summary>
        public bool LiveFiring { get; set; }     // enemy will fire with bullets that can kill.


        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the sprite's bottom centre; subtracting the origin gives the frame's
                // top-left corner, and localBounds then picks the collision box inside the frame.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) +
                    localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) +
                    localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public bool IsAlive { get; set; }
        /// <summary>
        /// A flag rather than a count: several hits between two Update calls add only one point of
        /// damage.
        /// </summary>
        public bool HitByBullet {get;set;}
        public int BulletDamage { get; set; }
        public int MaxBulletDamage { get; set; }
        public int TouchDanger { get; set; }

        public string SpriteSet { get; set; }

        FaceDirection direction = FaceDirection.Left;
        /// <summary>
        /// Counts down once per in-range Update; a shot is fired on the call after it drops below
        /// zero.
        /// </summary>
        int shootWaitCount;
        bool armed;
        Cue ShootCue;
        Cue NoShootCue;

        //Mercury Particle
        protected ParticleEffect alienGunEffect;
        protected Renderer alienFXRenderer;

        // Animations
        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation dieAnimation;
        private AnimationPlayer sprite;
        private SpriteEffects flip;

        private SoundEffect killedSound;
        private float waitTime;

        /// Constructs a new enemy.
        public Enemy(Level level, Vector2 position, string spriteSet, int toughness)
        {
            this.level = level;
            this.position = position;

            LiveFiring = false;
            IsAlive = true;
            HitByBullet = false;
            armed = true;
            // With toughness 2 and WorldRules.difficulty 1: TouchDanger 2, MaxBulletDamage 4,
            // shotsLeft 4 + 4 + 5 = 13, and shotDelay 92 / 3 = 30 by integer division. Toughness 0
            // gives an unarmed enemy that never fires but still needs 1 + difficulty hits.
            TouchDanger = toughness/2 + 1;

            if (toughness == 0)
            {
                armed = false;
            }

            BulletDamage = 0;
            MaxBulletDamage = 1 + toughness + WorldRules.difficulty;
            SpriteSet = spriteSet;
            shotsLeft = 4 + (2 * toughness * WorldRules.difficulty) + 5;
            shotDelay = (100-(8*WorldRules.difficulty))/(toughness + 1);
            // Starting the countdown at the full delay keeps the enemy from firing the moment the
            // player first comes into range.
            shootWaitCount = shotDelay;

            ShootCue = AudioManager.GetCue("Shoot01");
            NoShootCue = AudioManager.GetCue("FireHit01");

           
            alienFXRenderer = new SpriteBatchRenderer {GraphicsDeviceService = PlatformerGame.graphics};

            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            // Load animations
            runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"), 0.05f, true);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.05f, true);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Die"), 0.05f, false);

            sprite.PlayAnimation(idleAnimation);
            arm = new GameObject(Level.Content.Load<Texture2D>(spriteSet + "Arm_Gun"));
      
            // ContentManager returns its cached instance for an asset name it has already loaded,
            // so every enemy in the level shares this one effect; Update and Draw therefore use
            // level flags so that only one enemy advances and renders it while each flag is clear.
            alienGunEffect = Level.Content.Load<ParticleEffect>(@"EffectLibrary\AlienBulletTrail");
            alienGunEffect.LoadContent(Level.Content);
            alienGunEffect.Initialise();
            alienFXRenderer.LoadContent(Level.Content);
 

            // A fixed pool of 12 bullets is reused; FireBullet takes the first one that is not
            // alive, and if all 12 are in flight no shot is launched.
            bullets = new GameObject[12];
            for (int i = 0; i < 12; i++)
            {
                bullets[i] = new GameObject(Level.Content.Load<Texture2D>(spriteSet + "Bullet"));
            }


            // Calculate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.35);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.7);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        /// Paces back and forth along a platform, waiting at either end.   
        public void Update(GameTime gameTime)
        {
            // Bullets are moved and resolved before this enemy's own state and even when it is
            // dead, so shots already in flight keep travelling and hitting.
            UpdateBullets();
            float particleTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!level.UpdatedAlienEffects)
            {
                alienGunEffect.Update(particleTime);
                level.UpdatedAlienEffects = true;
            }

            // Damage is applied before the alive check, and reaching MaxBulletDamage calls
            // OnKilled with null; with MaxBulletDamage 4 the fourth processed hit kills.
            if (HitByBullet)
            {
                HitByBullet = false;
                BulletDamage = BulletDamage + 1;

                if (SpriteSet != "MonsterE")
                {
                    AudioManager.PlayCue("RobotHitSounds");
                }
                else
                {
                    AudioManager.PlayCue("drop2");
                }
                
                if (BulletDamage >= MaxBulletDamage)
                {
                    OnKilled(null);
                }
            }

            if (!IsAlive)
            {
                return;
            }   

            int dangerDistance = 400;

            // Danger! Danger! Shoot when the player gets in his range.
            double distanceToPlayer = Math.Sqrt(Math.Pow((level.Player.Position.X - position.X), 2) + Math.Pow((level.Player.Position.Y - position.Y), 2));
            if (distanceToPlayer < dangerDistance)
            {   
                Vector2 playerDirection = new Vector2(level.Player.Position.X - position.X, level.Player.Position.Y - position.Y);
                playerDirection.Normalize();
                // Atan2(X, -Y) gives the angle clockwise from straight up in screen coordinates,
                // where Y grows downward: a player directly above gives 0, directly to the right
                // pi/2, and directly below pi.
                arm.rotation = (float)Math.Atan2(playerDirection.X, -playerDirection.Y);

                // Live fire reloads the full delay and ranging shots only a fifth of it; with
                // shotDelay 30 the enemy probes every 8 in-range calls and then fires live every
                // 32. When unarmed the else branch still counts down, but no shot is fired.
                if ((shootWaitCount < 0)  && armed)
                {
                    if (LiveFiring)
                    {
                        shootWaitCount = shotDelay;
                    }
                    else
                    {
                        shootWaitCount = shotDelay/5;
                    }

                    // A live shot spends one round and plays the shoot cue; with no rounds left
                    // the enemy still fires, but only a harmless bullet, and plays the failed-shot
                    // cue only in live mode.
                    if (shotsLeft > 0)
                    {
                        if (LiveFiring)
                        {
                            shotsLeft = shotsLeft - 1;
                            
                        }

                        FireBullet(LiveFiring);

                        if (LiveFiring)
                        {
                            ShootCue = AudioManager.GetCue("Shoot01");
                            ShootCue.Play();
                        }
                    }
                    else 
                    {
                        if (LiveFiring)
                        {
                            NoShootCue = AudioManager.GetCue("FireHit01");
                            NoShootCue.Play();
                        }
                        FireBullet(false);
                    }
                }
                else
                {
                    shootWaitCount = shootWaitCount - 1;
                }
            }

            // Calculate tile position based on the side we are walking towards.
            float posX = Position.X + localBounds.Width / 2 * (int)direction;
            int tileX = (int)Math.Floor(posX / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);


            // While waiting the enemy stands still; when the timer reaches zero it turns by
            // negating the FaceDirection value, so the next check looks at the other side.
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
                // Footing ahead is bad when the ground tile under the leading edge is a stopper,
                // empty, or either slope, so enemies stay on flat solid ground.
                bool aheadIsGoodFooting = true;
                // If we are about to run into a wall or off a cliff, start waiting.
       

                if (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.TileStopper)
                {
                    aheadIsGoodFooting = false;
                }
                if (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Passable)
                {
                    aheadIsGoodFooting = false;
                }
                if (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.SlopedBLTR)
                {
                    aheadIsGoodFooting = false;
                }
                if (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.SlopedTLBR)
                {
                    aheadIsGoodFooting = false;
                }


                // Check doors. Enemy can't walk through closed doors.
                bool doorAhead = false;

                // Any closed door overlapping this enemy blocks it, and touchingDoor also shifts
                // the enemy horizontally by the overlap depth in the same step.
                for (int i = 0; i < level.doors.Count; i++)
                {
                    if (level.doors[i].IsClosed && touchingDoor(BoundingRectangle, TileCollision.Impassable, level.doors[i].BoundingRectangle))
                    {
                         doorAhead = true;
                    }
                }


                // A solid tile one row above the ground ahead counts as a wall; a wall, a gap, bad
                // footing or a closed door starts the wait instead of a step.
                if ((Level.GetCollision(tileX + (int)direction, tileY - 1) == TileCollision.Impassable) 
                        || (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Passable) 
                        || !aheadIsGoodFooting || doorAhead)
                {
                    waitTime = MaxWaitTime;
                }
                else
                {
                    // Move in the current direction.
                    Vector2 velocity = new Vector2((int)direction * MoveSpeed * particleTime, 0.0f);
                    position = position + velocity;
                }
            }

            if (flip == SpriteEffects.FlipHorizontally)
            {
                // The gun arm pivots 65 pixels above the enemy's feet.
                arm.position = new Vector2(position.X, position.Y - 65);
            }
            else
            {
                arm.position = new Vector2(position.X, position.Y - 65);
            }
           
        }

        // gets the door ahead of time... if it's a closed door, then stop otherwise keep going.
        private bool touchingDoor(Rectangle bounds, TileCollision collision, Rectangle tileBounds)
        {
            // Returns true for any overlap and, as it does so, moves the enemy by depth.X, so
            // callers get both a blocked result and a pushed-back position.
            bool door = false;
            Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
            if (depth != Vector2.Zero)
            {
                position = new Vector2(position.X + depth.X, position.Y);
                door = true;
            }

            return door;
        }

        private Rectangle HandleCollision(Rectangle bounds, TileCollision collision, Rectangle tileBounds)
        {
            // Push the enemy out horizontally when it hits an impassable tile.
            Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
            if (depth != Vector2.Zero)
            {
                if (collision == TileCollision.Impassable)
                {
                    position = new Vector2(position.X + depth.X, position.Y);
                    // Perform further collisions with the new bounds.
                    bounds = BoundingRectangle;
                }
            }

            return bounds;
        }
       
        GameObject arm;
       
        GameObject[] bullets;

        /// <summary>
        /// Only the first free bullet in the pool is launched, so each call fires at most one shot.
        /// </summary>
        private void FireBullet(bool liveRound)
        {
            // Shoot a bullet.
            foreach (GameObject bullet in bullets)
            {
                if (!bullet.alive)
                {
                    bullet.alive = true;
                    bullet.deadly = liveRound;

                    // Both branches give the same vector, since cos(r - pi/2) = sin r and sin(r -
                    // pi/2) = -cos r; for r = Atan2(X, -Y) that vector is the normalised player
                    // direction (X, Y), so the bullet starts 40 pixels from the arm pivot toward
                    // the player and moves 15 pixels per update along that line.
                    if (flip == SpriteEffects.FlipHorizontally)
                    {
                        float left_x = (float)Math.Cos(arm.rotation - MathHelper.PiOver2);
                        float left_y = (float)Math.Sin(arm.rotation - MathHelper.PiOver2);

                        bullet.position = new Vector2(arm.position.X + 40.0f * left_x, arm.position.Y + 40.0f * left_y);

                        bullet.velocity = new Vector2((float)Math.Cos(arm.rotation - MathHelper.PiOver2), (float)Math.Sin(arm.rotation - MathHelper.PiOver2));
                        bullet.velocity = bullet.velocity * 15.0f;                     
                    }
                    else
                    {
                        float left_x = (float)Math.Cos(arm.rotation + MathHelper.PiOver2);
                        float left_y = (float)Math.Sin(arm.rotation + MathHelper.PiOver2);

                        bullet.position = new Vector2(arm.position.X - 40.0f * left_x, arm.position.Y - 40.0f * left_y);

                        bullet.velocity = new Vector2(-left_x, -left_y);
                        bullet.velocity = bullet.velocity * 15.0f;
                    }
                    break;
                }
            }
        }

        
        private void UpdateBullets()
        {
            foreach (GameObject bullet in bullets)
            {
                if (bullet.alive)
                {
                    bullet.position = bullet.position + bullet.velocity;

                    // A 1280x720 area starting at the level's camera position; a bullet whose
                    // centre leaves it goes back to the pool without hitting anything.
                    Rectangle cameraBounds = new Rectangle((int)level.cameraPosition, (int)level.cameraPositionYAxis, 1280, 720);
                    if (!cameraBounds.Contains(new Point((int)bullet.position.X, (int)bullet.position.Y)))
                    {
                        bullet.alive = false;
                    }
                    else
                    {
                        // Centres the sprite on the bullet's position; TestingBounds rebuilds the
                        // same rectangle from that centre.
                        Rectangle bounds = new Rectangle((int)bullet.position.X - (bullet.sprite.Width / 2),
                                                (int)bullet.position.Y - (bullet.sprite.Height / 2),
                                                bullet.sprite.Width, bullet.sprite.Height);


                        Rectangle TestingBounds = new Rectangle(bounds.Center.X - (bullet.sprite.Width / 2),
                                                                    bounds.Center.Y - (bullet.sprite.Height / 2),
                                                                   bounds.Width, bounds.Height);

                        // Check for collision with player
                        if (bounds.Intersects(level.Player.BoundingRectangle) && level.Player.IsAlive)
                        {
                            // Only deadly bullets set the player's hit flag, but any bullet that
                            // arrives proves a clear shot and switches this enemy to live fire.
                            if (bullet.deadly)
                            {
                                level.Player.HitByBullet = true;
                            }

                            bullet.alive = false;
                            LiveFiring = true;

                        }

                        // The obstacle checks run after the player check and each one clears
                        // LiveFiring, so a bullet that touches the player and an obstacle in the
                        // same update leaves the enemy in ranging mode.
                        for (int j = 0; j < level.doors.Count; j++)
                        {
                                if ((bounds.Intersects(level.doors[j].BoundingRectangle)) && level.doors[j].IsAlive 
                                    && level.doors[j].IsClosed)
                                {
                                    LiveFiring = false;
                                    bullet.alive = false;
                                }
                        }

                        // Check for collision with enemy, but not the same enemy.
                        for (int j = 0; j < level.enemies.Count; j++)
                        {
                            // Other enemies and flyers are marked hit only by deadly bullets; this
                            // enemy's own box is skipped, so shots leaving the gun do not hit
                            // their shooter.
                            if ((bounds.Intersects(level.enemies[j].BoundingRectangle)) && (level.enemies[j].IsAlive)
                                && (level.enemies[j] != this))
                            {
                                LiveFiring = false;
                                if (bullet.deadly)
                                {
                                    level.enemies[j].HitByBullet = true;
                                }
                                bullet.alive = false;
                            }
                        }

                        // Check for collision with flyers.
                        for (int j = 0; j < level.flyers.Count; j++)
                        {
                            if ((bounds.Intersects(level.flyers[j].BoundingRectangle)) && (level.flyers[j].IsAlive))
                            {
                                LiveFiring = false;
                                if (bullet.deadly)
                                {
                                    level.flyers[j].HitByBullet = true;
                                }

                                bullet.alive = false;
                            }
                        }


                        // These turn the bullet's box into the range of tile columns and rows it
                        // covers; subtracting 1 after Ceiling keeps a right or bottom edge lying
                        // exactly on a tile border out of the next tile.
                        int leftTile = (int)Math.Floor((float)TestingBounds.Left / Tile.Width);
                        int rightTile = (int)Math.Ceiling(((float)TestingBounds.Right / Tile.Width)) - 1;
                        int topTile = (int)Math.Floor((float)TestingBounds.Top / Tile.Height);
                        int bottomTile = (int)Math.Ceiling(((float)TestingBounds.Bottom / Tile.Height)) - 1;

                        // Check each tile position for collision.
                        for (int y = topTile; y <= bottomTile; ++y)
                        {
                            for (int x = leftTile; x <= rightTile; ++x)
                            {
                                // If this tile is collidable,
                                TileCollision collision = Level.GetCollision(x, y);
                                // Impassable and platform tiles both stop bullets; TestingBounds
                                // equals bounds, so for any non-empty sprite the Intersects test
                                // holds and touching such a tile anywhere in the range ends the
                                // bullet.
                                if (collision == TileCollision.Impassable || collision == TileCollision.Platform)
                                {

                                    if (bounds.Intersects(TestingBounds))
                                    {
                                        bullet.alive = false;
                                        LiveFiring = false;
                                    }

                                }
                            }
                        }
                    }  // end of in active/ inactive check.
                }  // end if of alive loop
            }
        }


        // Draw the enemy using the animation appropriate for the current
        // velocity.
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // Animation order, dead first, then if player is dead OR
            // the level is finished OR game is being played OR the monster
            // is waiting, then idle..otherwise monsters will run...

            if (!IsAlive)
            {
                // The dead enemy plays its die animation; otherwise idle is shown when the player
                // is dead, the exit is reached, time is up or the enemy is waiting, and the run
                // animation in every other case.
                sprite.PlayAnimation(dieAnimation);
            }
            else if ((!Level.Player.IsAlive) || (Level.ReachedExit) || (Level.TimeRemaining == TimeSpan.Zero) || (waitTime > 0f))
            {
                sprite.PlayAnimation(idleAnimation);
            }
            else
            {
                sprite.PlayAnimation(runAnimation);
            }

            // Offsets the particle renderer by the camera, since the trail is triggered at world
            // positions.
            Matrix translation = Matrix.CreateTranslation(-level.cameraPosition, -level.cameraPositionYAxis, 0.0f);
            
            // Flip the sprite to face the way we are moving.
            SpriteEffects flip = (direction > 0) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            
            sprite.Draw(gameTime, spriteBatch, Position, flip);

            bool drawArm = true;
            Color PulseColor = Color.White;

            // The arm tints green while a live shot's cue plays and red while the out-of-rounds
            // cue plays; red wins when both are playing.
            if (ShootCue.IsPlaying)
            {
                PulseColor = Color.Green;
            }
            if (NoShootCue.IsPlaying)
            {
                PulseColor = Color.Red;
            }

            if (drawArm && (IsAlive) && armed)
            {
                spriteBatch.Draw(arm.sprite, arm.position, null, PulseColor, arm.rotation, arm.center, 1.0f, flip, 0.0f);
            }  
  
            // Only deadly bullets are drawn and trailed, so harmless ranging shots travel and
            // collide unseen; each Draw triggers the shared trail at every drawn bullet's
            // position.
            foreach (GameObject bullet in bullets)
            {
                if ((bullet.alive) && (bullet.deadly))
                {
                    alienGunEffect.Trigger(new Vector2(bullet.position.X, bullet.position.Y));

                    spriteBatch.Draw(bullet.sprite, new Vector2(bullet.position.X - (bullet.sprite.Width / 2), bullet.position.Y - (bullet.sprite.Height / 2)), Color.White);
                }
            }

            if (!level.RenderAlienEffects)
            {
                alienFXRenderer.RenderEffect(alienGunEffect, ref translation);
                level.RenderAlienEffects = true;
            }
        }

        /// Called when this enemy is killed by a player.
        public void OnKilled(Player killedBy)
        {
            // Update calls this with null when bullet damage kills; the body depends only on
            // SpriteSet. The die animation starts on the next Draw, and Update stops after bullet
            // handling.
            IsAlive = false;

            if (SpriteSet != "MonsterE")
            {
                AudioManager.PlayCue("RobotDeadSounds");
            }
            else
            {
                AudioManager.PlayCue("drop2");
            }
        }
    }
}
