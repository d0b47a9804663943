/*
 * Drives the player character of a platformer level. Each frame the caller runs Update, and
 * UpdateBullets, UpdateEffects and Draw are called separately. Update reads gamepad and keyboard
 * input into the shared movement, isJumping and isClimbing fields, then applies physics, which
 * runs the jump curve and then collision against doors, movable tiles and level tiles, including
 * ramps and ladders. It then counts down the power-up, poison and stun timers, picks an animation
 * and clears those input fields. The same object also keeps a fixed pool of bullets fired from an
 * aimable arm, looping status cues, particle effects, and the tint and bloom preset used in Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectMercury;
using ProjectMercury.Renderers;
using Microsoft.Xna.Framework.GamerServices;
using ProjectMercury.Emitters;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Several methods read the player's position through level.Player instead of this instance's
    /// own field. The two agree only when the level's Player is this object.
    /// </summary>
    class Player
    {
        /// <summary>
        /// The largest horizontal distance from the ladder column's center at which
        /// IsAlignedToLadder snaps the player onto a ladder found one pixel below the feet. Its
        /// second test, one pixel above, snaps at any distance.
        /// </summary>
        const int LadderAlignment = 18;


        // Animations
        Animation idleAnimation;
        Animation runAnimation;
        Animation jumpAnimation;
        Animation celebrateAnimation;
        Animation dieAnimation;
        Animation ladderUpAnimation;
        Animation ladderDownAnimation;
        /// <summary>
        /// This is the facing direction. GetInput sets it from the aim stick, and Draw overrides it
        /// from horizontal velocity whenever the player is moving. It chooses the arm's side offset
        /// and which trigonometry branch FireBullet and Draw use.
        /// </summary>
        SpriteEffects flip = SpriteEffects.None;
        AnimationPlayer sprite;
        /// <summary>
        /// While true, Draw skips both the body and the arm, but it still draws particles, the
        /// laser line and bullets.
        /// </summary>
        public bool FlashBilly { get; set; }

        /// <summary>
        /// Starts false in the constructor. While it is false, Update skips GetInput, so gravity
        /// and collisions still run, but movement stays zero and nothing can be fired.
        /// </summary>
        public bool MovementEnabled { get; set; }

        // Sounds
        SoundEffect killedSound;
        SoundEffect jumpSound;
        SoundEffect megaJumpSound;
        SoundEffect fallSound;
        SoundEffectInstance currentEffect;
        SoundEffect powerUpSound;
        SoundEffect poisonedSound;

        // Effects
        ParticleEffect sparkleEffect;
        ParticleEffect gunEffect;
        ParticleEffect poisonedEffect;
        ParticleEffect poweredEffect;
        ParticleEffect enemyHitEffect;
        ParticleEffect flyerHitEffect;
        Renderer sparkleRenderer;
        Texture2D boundsTexture;
        Texture2D AimingTexture;

        /// <summary>
        /// These four tints are cycled in Draw while powered up. The index comes from game time, so
        /// the order repeats every four twentieths of a second.
        /// </summary>
        readonly Color[] poweredUpColors = new Color[] { Color.Red, Color.Blue, Color.Orange, Color.Yellow };
        /// <summary>
        /// PowerUp and Poisoned replace these with fresh cues from AudioManager when they restart a
        /// sound. Every Stop call elsewhere acts on whichever instance is current at that moment.
        /// </summary>
        Cue poweredUpCue, poisonedCue;

        /// <summary>
        /// Other objects set this flag, and Update consumes it once per frame. Several hits in the
        /// same frame therefore add only one point of BulletDamage.
        /// </summary>
        public bool HitByBullet { get; set; }
        /// <summary>
        /// Accumulated damage from bullet hits and Stunned. When it reaches MaxBulletDamage, Update
        /// calls OnKilled. OnKilled resets it, and so does starting a fresh power-up.
        /// </summary>
        public int BulletDamage { get; set; }
        public int MaxBulletDamage { get; set; }

        public Level Level
        {
            get { return level; }
        }

        bool showGun;
        public bool ShowGun
        {
            get { return showGun; }
            set { showGun = value; }
        }

        /// <summary>
        /// Toggled by the X button in GetInput. Draw shows the laser aiming line only while this is
        /// true.
        /// </summary>
        bool sightsOn = false;
        GameObject arm;
        /// <summary>
        /// A fixed pool of 12 bullets, filled in LoadContent, in which the alive flag marks a
        /// bullet in flight. FireBullet reuses the first slot that isn't alive. When all 12 are
        /// alive, it finds no slot and launches nothing.
        /// </summary>
        GameObject[] bullets;

        // Input
        GamePadState previousGamePadState;
        KeyboardState previousKeyboardState;

        // State
        Level level;
        bool isAlive;
        public bool IsAlive { get { return isAlive; } set { isAlive = value; } }
        
        bool laserSightON;
        public bool LaserSightON
        {
            get { return laserSightON; }
        }
        /// <summary>
        /// HandleCollisions clears this each pass and sets it when the bounds overlap a Bouncy
        /// tile. DoJump reads it on the first frame of a jump, so the value it sees is whether the
        /// previous frame ended on a Bouncy tile.
        /// </summary>
        bool autoJump;
        public bool AutoJump
        {
            get { return autoJump; }
        }
        /// <summary>
        /// Divides the growth of jumpTime, so the ascent lasts MaxJumpTime times this factor. That
        /// is 0.35 s for a normal jump (factor 1) and 1.75 s when started from a Bouncy tile
        /// (factor 5).
        /// </summary>
        float jumpFactor;
        public float JumpFactor
        {
            get { return jumpFactor; }
        }

        /// <summary>
        /// GetInput sets this when up or down is held over a ladder. Update clears it at the end of
        /// the frame after copying it into wasClimbing. ApplyPhysics uses the copy to zero vertical
        /// speed on the first frame after a climb, instead of adding gravity.
        /// </summary>
        bool isClimbing;
        bool wasClimbing;
        public bool IsClimbing
        {
            get { return isClimbing; }
        }

        /// <summary>
        /// This frame's requested direction, in the range -1 to 1 on X. While climbing, Y is forced
        /// to ±1.5. Outside a climb, ApplyPhysics never reads movement.Y. Update zeroes the whole
        /// vector at the end of each frame.
        /// </summary>
        Vector2 movement;

        /// <summary>
        /// Nothing in this class lowers it. Update marks the player dead once it is below 1, and
        /// Draw stops drawing the body when it is 0 or less.
        /// </summary>
        int lives;
        public int Lives { get { return lives; } set { lives = value; } }

        int shotsLeft;
        public int ShotsLeft { get { return shotsLeft; } set { shotsLeft = value; } }

        /// <summary>
        /// Seconds of power-up remaining. Update counts it down to a floor of zero, and each
        /// PowerUp call adds MaxPowerUpTime, so pickups stack.
        /// </summary>
        float powerUpTime;
        /// <summary>
        /// This duration is also what each Poisoned call adds to poisonedTime.
        /// </summary>
        const float MaxPowerUpTime = 6.0f;

        /// <summary>
        /// Seconds of poison remaining, counted down in Update. While it is above zero,
        /// ApplyPhysics caps horizontal speed at MaxSickSpeed and reverses horizontal displacement.
        /// </summary>
        float poisonedTime;

        /// <summary>
        /// Each Stunned call adds 1.5 s here. IsStunned reports on this timer, and Draw uses it to
        /// pick the red flicker.
        /// </summary>
        float stunnedTime;

        public bool IsPoisoned { get { return poisonedTime > 0; } }
        public bool IsPoweredUp { get { return powerUpTime > 0; } }

        // Physics state
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// IsAlignedToLadder and the ramp code in HandleCollisions write this field directly, while
        /// other code goes through the Position property. Both reach the same storage.
        /// </summary>
        Vector2 position;

        bool isOnGround;
        public bool IsOnGround
        {
            get { return isOnGround; }
            set { isOnGround = value; }
        }

        bool isStunned;
        public bool IsStunned
        {
            get { return stunnedTime > 0; }
            set { isStunned = value; }
        }

        /// <summary>
        /// The bottom of the player's bounds at the end of the last collision pass. A tile counts
        /// as landed on only when this was at or above the tile's top, so hitting a tile from below
        /// does not ground the player.
        /// </summary>
        float previousBottom;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        Vector2 velocity;

        public Color KeyColor
        {
            get { return keyColor; }
        }
        /// <summary>
        /// Starts as Black, and GotKey replaces it, so only one key color is held at a time. A
        /// closed door opens only when its doorColor equals this value.
        /// </summary>
        Color keyColor;

        bool isJumping;
        public bool IsJumping
        {
            get { return isJumping; }
        }
        bool wasJumping;
        /// <summary>
        /// Scaled seconds spent in the current jump's ascent. A value of zero means no ascent is in
        /// progress, and that is also the test DoJump uses to play the jump cue once.
        /// </summary>
        float jumpTime;
        /// <summary>
        /// HandleCollisions sets this when the player lands on a slope tile. It lets DoJump start a
        /// jump from a ramp, and on the next pass it lets a landing count even when previousBottom
        /// was below the tile's top.
        /// </summary>
        bool isOnRamp;
        public bool IsOnRamp
        {
            get { return isOnRamp; }
        }

        Rectangle localBounds;
        /// <summary>
        /// Converts the texture-relative localBounds into world space by taking the rounded
        /// top-left corner of the sprite (Position minus the animation origin) and adding the local
        /// offset. The size always comes from localBounds.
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

        // Constants for controling horizontal movement
        const float MoveAcceleration = 14000.0f;
        const float MaxMoveSpeed = 2000.0f;
        /// <summary>
        /// The horizontal speed cap applied while poisoned, in place of MaxMoveSpeed.
        /// </summary>
        const float MaxSickSpeed = 150.0f;

        const float GroundDragFactor = 0.58f;
        const float AirDragFactor = 0.65f;

        // Constants for controlling vertical movement
        const float MaxJumpTime = 0.35f;
        const float JumpLaunchVelocity = -4000.0f;
        const float GravityAcceleration = 3500.0f;
        const float MaxFallSpeed = 600.0f;
        const float JumpControlPower = 0.14f;

        // Input configuration
        const float MoveStickScale = 1.0f;
        const Buttons JumpButton = Buttons.A;
        const Buttons TauntButton = Buttons.Y;

        /// <summary>
        /// The order matters here. level is stored first because LoadContent loads through
        /// Level.Content. The renderer exists before LoadContent, which calls its LoadContent.
        /// Reset comes last because it plays idleAnimation, which LoadContent creates. LoadContent
        /// then replaces the empty sparkleEffect created here.
        /// </summary>
        public Player(Level level, Vector2 position)
        {
            this.level = level;


            MovementEnabled = false;
            HitByBullet = false;
            laserSightON = false;
            BulletDamage = 0;
            MaxBulletDamage = 9;
            keyColor = Color.Black;

            // This one renderer draws all six particle effects in Draw.
            sparkleRenderer = new SpriteBatchRenderer { GraphicsDeviceService = PlatformerGame.graphics };
            sparkleEffect = new ParticleEffect();
            LoadContent();

            Reset(position);
        }

        /// <summary>
        /// Loads textures, the arm and the bullet pool, six particle effects and two cues. Each
        /// effect must be loaded, have its own content loaded, and then be initialised before it
        /// can be triggered. Calling this again replaces every object, including the bullet pool,
        /// so bullets in flight are dropped.
        /// </summary>
        public void LoadContent()
        {
            idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/IdleSide"), 0.1f, true);
            runAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/BillyWalkOneArmAndGunSheet"), 0.02f, true);
            jumpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Jump"), 0.1f, false);
            celebrateAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/BillyCelebrate"), 0.02f, true);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Die"), 0.1f, false);
            ladderUpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/BillyClimbAnim"), 0.02f, true);
            // The same sheet as the climb-up animation. Only the chosen animation object differs
            // when moving down.
            ladderDownAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/BillyClimbAnim"), 0.02f, true);
            arm = new GameObject(Level.Content.Load<Texture2D>("Sprites/Player/Arm_Gun"));
            bullets = new GameObject[12];
            for (int i = 0; i < 12; i++)
            {
                bullets[i] = new GameObject(Level.Content.Load<Texture2D>("Sprites/Player/Bullet"));
            }

            // Calculate bounds within texture size.            
            int width = (int)(idleAnimation.FrameWidth * 0.3);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.8);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            sparkleEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\MagicTrail");
            sparkleEffect.LoadContent(Level.Content);
            sparkleEffect.Initialise();

            gunEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\BulletTrail");
            gunEffect.LoadContent(Level.Content);
            gunEffect.Initialise();

            poisonedEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\ForceField");
            poisonedEffect.LoadContent(Level.Content);
            poisonedEffect.Initialise();

            poweredEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\ChilliPower");
            poweredEffect.LoadContent(Level.Content);
            poweredEffect.Initialise();

            enemyHitEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\LittleBloodExplosion");
            enemyHitEffect.LoadContent(Level.Content);
            enemyHitEffect.Initialise();

            flyerHitEffect = Level.Content.Load<ParticleEffect>("EffectLibrary\\BasicExplosion");
            flyerHitEffect.LoadContent(Level.Content);
            flyerHitEffect.Initialise();

            sparkleRenderer.LoadContent(Level.Content);

            boundsTexture = Level.Content.Load<Texture2D>("bounds");
            AimingTexture = Level.Content.Load<Texture2D>("GradientTexture");
            poweredUpCue = AudioManager.GetCue("PoweredUpSound");
            poisonedCue = AudioManager.GetCue("PoisonedSound");
        }

        /// <summary>
        /// Restores position, motion, life and the power-up timer. Poison and stun timers,
        /// BulletDamage, ammunition and the key color are left as they are; ResetTimers clears the
        /// three timers.
        /// </summary>
        public void Reset(Vector2 position)
        {
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
            powerUpTime = 0.0f;
            sprite.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// GetInput must run before ApplyPhysics, because physics consumes this frame's movement
        /// and jump and climb flags, which are cleared at the end. The status timers, animation and
        /// arm position are then updated from the state that physics left behind.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (MovementEnabled)
            {
                GetInput();
            }
            ApplyPhysics(gameTime);

            // This consumes the hit flag, so one hit adds exactly one damage point even though the
            // flag is set by another object.
            if (HitByBullet)
            {
                HitByBullet = false;
                BulletDamage += 1;
                AudioManager.PlayCue("BillyHitSounds");
            }
            // OnKilled resets BulletDamage to zero, so this check fires once each time the limit
            // is reached. It does not fire again on every later frame.
            if (BulletDamage >= MaxBulletDamage)
                OnKilled(null);

            if (lives < 1)
                isAlive = false;

            // Counts the power-up down with a floor of zero and emits its particles 30 px above
            // the player. Below 0.7 s remaining, the Error01 cue is played on every frame. Below
            // 0.1 s, the looping cue is stopped.
            if (IsPoweredUp)
            {
                powerUpTime = Math.Max(0.0f, powerUpTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                poweredEffect.Trigger(new Vector2(level.Player.Position.X, level.Player.Position.Y - 30));

                if (powerUpTime < 0.1f)
                    poweredUpCue.Stop(AudioStopOptions.Immediate);
                if (powerUpTime < 0.7)
                    AudioManager.PlayCue("Error01");

            }

            // Poison counts down the same way, with its particles 10 px above the player, and its
            // loop is stopped in the last 0.1 s.
            if (IsPoisoned)
            {
                poisonedTime = Math.Max(0.0f, poisonedTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                poisonedEffect.Trigger(new Vector2(level.Player.Position.X, level.Player.Position.Y - 10));

                if (poisonedTime < 0.1f)
                    poisonedCue.Stop(AudioStopOptions.Immediate);
            }

            if (IsStunned)
            {
                stunnedTime = Math.Max(0.0f, stunnedTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            // Whenever neither state is active, both looping cues are stopped on every frame. This
            // also catches timers that reached zero between the thresholds above.
            if (!IsPoweredUp && !IsPoisoned)
            {
                poweredUpCue.Stop(AudioStopOptions.Immediate);
                poisonedCue.Stop(AudioStopOptions.Immediate);
            }

            // isJumping is still set from input at this point, unless a landing in
            // HandleCollisions cleared it. So sparkles trail the player while the jump button is
            // held in the air.
            if (isJumping)
            {
                sparkleEffect.Trigger(new Vector2(level.Player.Position.X, level.Player.Position.Y));
            }

            // Animations are chosen only on the ground or on a ladder. In the air, whatever DoJump
            // or an earlier frame selected keeps playing. The 0.02 threshold stops tiny leftover
            // speeds from switching to the run or climb animations.
            if (IsAlive)
            {
                if (isOnGround)
                {
                    if (Math.Abs(Velocity.X) - 0.02f > 0)
                    {
                        sprite.PlayAnimation(runAnimation);
                        showGun = true;
                    }
                    else
                    {
                        sprite.PlayAnimation(idleAnimation);
                        showGun = true;
                    }
                }
                else if(isClimbing)
                {
                    if (Velocity.Y - 0.02f > 0)
                    {
                        sprite.PlayAnimation(ladderDownAnimation);
                        showGun = false;
                    }
                    else if (Velocity.Y + 0.02f < 0)
                    {
                        sprite.PlayAnimation(ladderUpAnimation);
                        showGun = false;
                    }
                    else
                    {
                        sprite.PlayAnimation(idleAnimation);
                        showGun = true;
                    }
                }
            }

            // Clear input.
            movement = Vector2.Zero;
            wasClimbing = isClimbing;
            isClimbing = false;
            isJumping = false;

            // The arm is placed 40 px above the player's position and 5 px to one side, depending
            // on facing. Draw may change flip after this point, and that change moves the arm only
            // on the next Update.
            if (flip == SpriteEffects.FlipHorizontally)
            {
                arm.position = new Vector2(position.X + 5, position.Y - 40);
            }
            else
            {
                arm.position = new Vector2(position.X - 5, position.Y - 40);
            }
        }
        /// <summary>
        /// Ends power-up, poison and stun at once. The looping cues stop on the next Update,
        /// because neither state is active any more.
        /// </summary>
        public void ResetTimers()
        {
            stunnedTime = 0f;
            poisonedTime = 0f;
            powerUpTime = 0f;
        }

        /// <summary>
        /// Launches from the first dead slot. With r as arm.rotation, both branches reduce to the
        /// same direction (sin r, −cos r): the muzzle sits 40 px along it from the arm, and the
        /// speed is 15 px per UpdateBullets call. For example, aiming right (r = π/2) puts the
        /// muzzle 40 px to the right with velocity (15, 0).
        /// </summary>
        private void FireBullet()
        {
            foreach (GameObject bullet in bullets)
            {
                if (!bullet.alive)
                {
                    bullet.alive = true;
                    if (flip == SpriteEffects.FlipHorizontally)
                    {
                        float x = (float)Math.Cos(arm.rotation - MathHelper.PiOver2);
                        float y = (float)Math.Sin(arm.rotation - MathHelper.PiOver2);
                        bullet.position = new Vector2(arm.position.X + 40 * x, arm.position.Y + 40 * y);
                        bullet.velocity = new Vector2((float)Math.Cos(arm.rotation - MathHelper.PiOver2), (float)Math.Sin(arm.rotation - MathHelper.PiOver2)) * 15;
                    }
                    else
                    {
                        float x = (float)Math.Cos(arm.rotation + MathHelper.PiOver2);
                        float y = (float)Math.Sin(arm.rotation + MathHelper.PiOver2);
                        bullet.position = new Vector2(arm.position.X - 40 * x, arm.position.Y - 40 * y);
                        bullet.velocity = new Vector2(-x,-y) * 15;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Particles age only here. Update and Draw only trigger emissions, so effects freeze if
        /// this isn't called.
        /// </summary>
        public void UpdateEffects(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            sparkleEffect.Update(timeDelta);
            gunEffect.Update(timeDelta);
            poisonedEffect.Update(timeDelta);
            poweredEffect.Update(timeDelta);
            enemyHitEffect.Update(timeDelta);
            flyerHitEffect.Update(timeDelta);
        }

        /// <summary>
        /// Bullets move by their raw velocity on each call, with no time scaling. A bullet dies
        /// when its center leaves the 1280 × 720 area starting at the camera position. Otherwise,
        /// it is tested against doors, enemies and flyers using a rectangle four times the sprite
        /// size. Walls are tested over the tiles covered by a sprite-sized tBounds, so actors are
        /// hit from farther away than walls.
        /// </summary>
        public void UpdateBullets()
        {
            foreach (GameObject bullet in bullets)
            {
                if (bullet.alive)
                {
                    bullet.position += bullet.velocity;
                    Rectangle area = new Rectangle((int)level.cameraPosition, (int)level.cameraPositionYAxis, 1280, 720);
                    if (!area.Contains(new Point((int)bullet.position.X, (int)bullet.position.Y)))
                        bullet.alive = false;
                    else
                    {
                        // collisionRect is centered on the bullet and spans twice the sprite size
                        // on each side. tBounds is sprite-sized and starts 6 px up and to the left
                        // of that center. Its edges are converted to tile indices with the same
                        // floor, ceiling minus one rule as HandleCollisions.
                        Rectangle collisionRect = new Rectangle((int)bullet.position.X - ( bullet.sprite.Width * 2 ), (int)bullet.position.Y - (bullet.sprite.Height * 2 ), bullet.sprite.Width * 4, bullet.sprite.Height * 4);
                        Rectangle tBounds = new Rectangle(collisionRect.Center.X - 6, collisionRect.Center.Y - 6, collisionRect.Width / 4, collisionRect.Height / 4);
                        int left = (int)Math.Floor(tBounds.Left / (float)Tile.Width);
                        int right = (int)Math.Ceiling((tBounds.Right / (float)Tile.Width)) - 1;
                        int top = (int)Math.Floor(tBounds.Top / (float)Tile.Height);
                        int bottom = (int)Math.Ceiling((tBounds.Bottom / (float)Tile.Height)) - 1;

                        #region Bullets Colliding with Enemies
                        // Only doors that are alive and closed absorb bullets. No effect or damage
                        // flag is set on them.
                        foreach (Door door in level.doors)
                        {
                            if (collisionRect.Intersects(door.BoundingRectangle) && door.IsAlive && door.IsClosed)
                                bullet.alive = false;
                        }
                        
                        // The loop doesn't stop after a hit, so one bullet can flag every enemy it
                        // overlaps in the same call. Damage itself is applied when each enemy
                        // processes its own HitByBullet flag.
                        foreach (Enemy enemy in level.enemies)
                        {
                            if (collisionRect.Intersects(enemy.BoundingRectangle) && enemy.IsAlive)
                            {
                                enemyHitEffect.Trigger(new Vector2(bullet.position.X, bullet.position.Y));
                                enemy.HitByBullet = true;  // the enemy will hit itself
                                bullet.alive = false;
                            }
                        }

                        foreach (Flyer flyer in level.flyers)
                        {
                            if (collisionRect.Intersects(flyer.BoundingRectangle) && flyer.IsAlive)
                            {
                                flyerHitEffect.Trigger(new Vector2(bullet.position.X, bullet.position.Y));
                                flyer.HitByBullet = true; // the flier will hit itself
                                bullet.alive = false;
                            }
                        }


                        #endregion

                        #region Bullets Colliding with Environment
                        // Any Impassable or Platform tile in the tBounds range stops the bullet.
                        // Ladders, passable tiles and the other tile kinds let it through.
                        for (int y = top; y <= bottom; ++y)
                        {
                            for (int x = left; x <= right; ++x)
                            {
                                TileCollision collision = this.Level.GetCollision(x, y);
                                if (collision == TileCollision.Impassable ||  collision == TileCollision.Platform)
                                {
                                    if (collisionRect.Intersects(tBounds))
                                        bullet.alive = false;
                                }
                            }
                        }
                        #endregion
                    }
                }

            }
        }

        /// <summary>
        /// Builds this frame's intent from the active controller and the keyboard. It sets
        /// movement, aim and facing, handles firing, the taunt and the sight toggle, then sets the
        /// climb and jump flags. Keyboard input covers movement, climbing, jumping and firing, but
        /// aiming, taunting and the sight toggle are pad-only.
        /// </summary>
        private void GetInput()
        {
            GamePadState gamePadState = GamePad.GetState(GameplayScreen.activeController);
            KeyboardState keyboardState = Keyboard.GetState();

            movement.X = gamePadState.ThumbSticks.Left.X * MoveStickScale;
            movement.Y = gamePadState.ThumbSticks.Left.Y * MoveStickScale;

            // Atan2 is given (x, y), so 0 means the right stick points up and positive angles lean
            // right. A centered stick also yields 0, which the branches below turn into a
            // horizontal aim.
            arm.rotation = (float)Math.Atan2(gamePadState.ThumbSticks.Right.X, gamePadState.ThumbSticks.Right.Y);
            // While facing left, aiming right (a positive angle) turns the player to face right. A
            // centered stick (angle 0 and length under 0.5) points the arm straight left (−π/2).
            // The else branch mirrors this, pointing the arm right at π/2.
            if (flip == SpriteEffects.FlipHorizontally)
            {
                if (arm.rotation > 0)
                {
                    flip = SpriteEffects.None;
                }
                if (arm.rotation == 0 && Math.Abs(gamePadState.ThumbSticks.Right.Length()) < 0.5f)
                {
                    arm.rotation = -MathHelper.PiOver2;
                }
            }
            else
            {
                if (arm.rotation < 0)
                {
                    flip = SpriteEffects.FlipHorizontally;
                }
                if (arm.rotation == 0 && Math.Abs(gamePadState.ThumbSticks.Right.Length()) < 0.5f)
                {
                    arm.rotation = MathHelper.PiOver2;
                }
            }

            #region Gun Firing
            //Controller
            if ((previousGamePadState.Triggers.Right < 0.5f && gamePadState.Triggers.Right > 0.5f) ||
                (previousGamePadState.Triggers.Left < 0.5f && gamePadState.Triggers.Left > 0.5f) ||
                (!previousKeyboardState.IsKeyDown(Keys.F) && keyboardState.IsKeyDown(Keys.F)))
            {
                // A shot consumes ammunition before FireBullet looks for a free slot. With no
                // ammunition left, only a click cue plays.
                if (ShotsLeft > 0)
                {
                    shotsLeft--;
                    FireBullet();
                    AudioManager.PlayCue("Shoot02");
                }
                else
                {
                    AudioManager.PlayCue("menuMove");
                }
            }
            #endregion

            if (!previousGamePadState.IsButtonDown(TauntButton) && gamePadState.IsButtonDown(TauntButton))
            {
                // Trial mode on the platform's GamerServices guide selects a different taunt cue.
                if (Guide.IsTrialMode)
                    AudioManager.PlayCue("BillyTauntsTrial");
                else
                    AudioManager.PlayCue("BillyTauntsFull");
            }

            if (!previousGamePadState.IsButtonDown(Buttons.X) && gamePadState.IsButtonDown(Buttons.X))
            {
                sightsOn = !sightsOn;
                if (sightsOn)
                {
                    AudioManager.PlayCue("drop1");
                }
                else
                {
                    AudioManager.PlayCue("drop2");
                }
            }

            // We treat minor movements of the stick as no movement.
            if (Math.Abs(movement.X) < 0.5f)
                movement.X = 0.0f;
            if (Math.Abs(movement.Y) < 0.5f)
                movement.Y = 0.0f;

            // The D-pad and arrow or WASD keys override the analog X value with a full ±1, and
            // left wins when both directions are held.
            if (gamePadState.IsButtonDown(Buttons.DPadLeft) || keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
            {
                movement.X = -1.0f;
            }
            else if (gamePadState.IsButtonDown(Buttons.DPadRight) || keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
            {
                movement.X = 1.0f;
            }
            // The stick's Y needs more than 0.75 here, stricter than the 0.5 dead zone.
            // IsAlignedToLadder runs first in the condition, so it can snap position.X even when
            // the tile check that follows fails.
            if (gamePadState.IsButtonDown(Buttons.DPadUp) || gamePadState.ThumbSticks.Left.Y > 0.75 || keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W))
            {
                isClimbing = false;

                if (IsAlignedToLadder() && (Level.GetTileCollisionBehindPlayer(position) == TileCollision.Ladder))
                {
                    isClimbing = true;
                    isJumping = false;
                    isOnGround = false;
                    // While climbing, ApplyPhysics replaces vertical velocity rather than adding to
                    // it. At a 1/60 s step, 1.5 × 14000 / 60 = 350 px/s.
                    movement.Y = -1.5f;
                }
            }
            else if (gamePadState.IsButtonDown(Buttons.DPadDown) || gamePadState.ThumbSticks.Left.Y < -0.75 || keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.S))
            {
                isClimbing = false;

                // Climbing down checks the tile below the player. The same 1.5 factor gives 350
                // px/s downward at 60 fps.
                if (IsAlignedToLadder() && (Level.GetTileCollisionBelowPlayer(level.Player.Position) == TileCollision.Ladder))
                {
                    isClimbing = true;
                    isJumping = false;
                    isOnGround = false;
                    movement.Y = 1.5f;
                }
            
            }

            // This replaces whatever the ladder branches set. Because W is both an up key and a
            // jump key, holding W on a ladder also counts as holding jump.
            isJumping = gamePadState.IsButtonDown(JumpButton) || keyboardState.IsKeyDown(Keys.Space) || keyboardState.IsKeyDown(Keys.W);

            previousGamePadState = gamePadState;
            previousKeyboardState = keyboardState;
        }

        /// <summary>
        /// alignment is the signed offset of X within its tile column from Tile.Center. For
        /// example, 3 px right of center gives 3, and X moves left by 3. For negative X, the %
        /// operator returns a negative remainder.
        /// </summary>
        private bool IsAlignedToLadder()
        {
            // How far off is player from the center of the ladder?
            int alignment = (int)position.X % Tile.Width - Tile.Center;

            // Close enough to the ladder to snap into place?
            if ((Math.Abs(alignment) <= LadderAlignment
                && level.GetTileCollisionBelowPlayer(new Vector2(level.Player.position.X, level.Player.position.Y + 1)) == TileCollision.Ladder)
                || level.GetTileCollisionBelowPlayer(new Vector2(level.Player.position.X, level.Player.position.Y - 1)) == TileCollision.Ladder)
            {
                position.X -= alignment;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Vertical speed gets gravity, or is zeroed on the frame after a climb, or is replaced
        /// outright while climbing. Horizontal speed gets acceleration, drag and a cap. The move is
        /// then rounded to whole pixels before collisions. Any axis left unmoved after collisions
        /// has its speed zeroed. For example, 20 px/s at 1/60 s is a 0.33 px step, which rounds to
        /// no movement, so the speed is dropped to zero.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            if (!isClimbing)
            {
                if (wasClimbing)
                    velocity.Y = 0;
                else
                    velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);
            }
            else
            {
                // The climb speed is set, not accumulated, so releasing the ladder keys stops
                // vertical motion at once.
                velocity.Y = movement.Y * MoveAcceleration * elapsed;
            }

            velocity.X += movement.X * MoveAcceleration * elapsed;
            velocity.Y = DoJump(velocity.Y, gameTime);

            if (isOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            if (IsPoisoned)
                velocity.X = MathHelper.Clamp(velocity.X, -MaxSickSpeed, MaxSickSpeed);
            else
                velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Poison mirrors horizontal displacement but leaves velocity.X unchanged. Draw still
            // faces the player along the unmirrored velocity.
            if (IsPoisoned)
                Position += (new Vector2(velocity.X * -1, velocity.Y) * elapsed);
            else
                Position += velocity * elapsed;
            // Rounding here keeps the bounds on whole pixels. The unmoved-axis checks below
            // compare against this rounded value.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.X == previousPosition.X)
            {

                velocity.X = 0;

            }
            if (Position.Y == previousPosition.Y)
            {
                velocity.Y = 0;
            }
        }

        /// <summary>
        /// A jump starts only on a fresh press while on the ground or a ramp, and it continues
        /// while jumpTime is above zero. During the ascent, the velocity is replaced by the power
        /// curve. At 1/60 s in, that is about −1387 px/s; halfway through, about −370 px/s; at
        /// MaxJumpTime, zero. Past the apex, or on release, jumpTime returns to zero and
        /// ApplyPhysics's gravity value passes through. Holding the button after the apex does not
        /// restart the jump, because wasJumping stays true.
        /// </summary>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && (isOnGround || isOnRamp)) || jumpTime > 0.0f)
                {
                    if (jumpTime == 0.0f)
                    {
                        if (autoJump)
                        {
                            AudioManager.PlayCue("HitBass01");
                            jumpFactor = 5.0f;
                        }
                        else
                        {
                            AudioManager.PlayCue("JumpSound");
                            jumpFactor = 1.0f;
                        }
                    }
                    
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds / jumpFactor;

                    sprite.PlayAnimation(jumpAnimation);
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            wasJumping = isJumping;

            // HandleCollisions clears this right after ApplyPhysics calls DoJump, so this value is
            // replaced within the same frame.
            autoJump = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Names the four sides of a tile that GetCollidableEdges reports as exposed.
        /// </summary>
        private enum TileEdge
        {
            Top,
            Bottom,
            Left,
            Right
        }

        /// <summary>
        ///     lets see exaclty which tiles are unchecked on each direction
        /// </summary>
        private List<TileEdge> GetCollidableEdges(int x, int y)
        {
            // A side is reported when the neighbor on that side doesn't cover it. Impassable
            // covers any side. SlopedBLTR also covers the left and top sides, and SlopedTLBR the
            // right and top sides. Only Impassable covers the bottom side. HandleCollisions pushes
            // the player out only toward reported sides, so a tile buried between solid neighbors
            // does not push sideways into them.
            List<TileEdge> list = new List<TileEdge>();

            //left
            if (Level.GetCollision(x - 1, y) != TileCollision.Impassable
                && Level.GetCollision(x - 1, y) != TileCollision.SlopedBLTR)
            {
                list.Add(TileEdge.Left);
            }
            //right
            if (Level.GetCollision(x + 1, y) != TileCollision.Impassable
                && Level.GetCollision(x + 1, y) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Right);
            }
            //top
            if (Level.GetCollision(x, y - 1) != TileCollision.Impassable
                && Level.GetCollision(x, y - 1) != TileCollision.SlopedBLTR
                && Level.GetCollision(x, y - 1) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Top);
            }
            //bottom
            if (Level.GetCollision(x, y + 1) != TileCollision.Impassable)
            {
                list.Add(TileEdge.Bottom);
            }
            return list;
        }

        private List<TileEdge> GetCollidableEdgesOld(int x, int y)
        {
            List<TileEdge> list = new List<TileEdge>();

            //left
            if (Level.GetCollision(x - 1, y) != TileCollision.Impassable
                || Level.GetCollision(x - 1, y) != TileCollision.SlopedBLTR
                || Level.GetCollision(x - 1, y) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Left);
            }
            //right
            if (Level.GetCollision(x + 1, y) != TileCollision.Impassable
                || Level.GetCollision(x + 1, y) != TileCollision.SlopedBLTR
                || Level.GetCollision(x + 1, y) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Right);
            }
            //bottom
            if (Level.GetCollision(x, y + 1) != TileCollision.Impassable
                || Level.GetCollision(x, y + 1) != TileCollision.SlopedBLTR
                || Level.GetCollision(x, y + 1) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Top);
            }
            //top
            if (Level.GetCollision(x, y - 1) != TileCollision.Impassable
                || Level.GetCollision(x, y - 1) != TileCollision.SlopedBLTR
                || Level.GetCollision(x, y - 1) != TileCollision.SlopedTLBR)
            {
                list.Add(TileEdge.Bottom);
            }
            return list;
        }

        /// <summary>
        /// First computes the range of tile indices under the bounds. For example, with a tile
        /// width of 32, a left edge of 35 and a right edge of 64 give column 1 only (floor 35/32 =
        /// 1; ceiling 64/32 = 2, minus 1), because the right edge is exclusive. The pass then
        /// resolves doors, then movable tiles, then level tiles, refreshing bounds after every push
        /// so later tests use the new position.
        /// </summary>
        private void HandleCollisions()
        {
            Rectangle bounds = BoundingRectangle;
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

            // The ramp state of the previous pass is kept, because landing on a tile below a ramp
            // must still count this frame. Ground, ramp and bounce are then rebuilt from scratch.
            bool wasOnRamp = isOnRamp;

            isOnRamp = false;
            isOnGround = false;

            autoJump = false;

            //Check to see if I am touching the door
            foreach (Door door in level.doors)
            {

                // Touching a closed door shows a balloon message on every overlapping frame. It
                // opens the door only when the held key color matches. The door still blocks
                // through HandleCollision until it is no longer closed.
                if (door.IsClosed)
                {


                    if (touchingDoor(bounds, TileCollision.Impassable, door.BoundingRectangle))
                    {
                        if (KeyColor == door.doorColor)
                        {
                            door.IsOpening = true;
                            level.TriggerBalloonMessage((int)Level.BalloonMessage.DoorOpen);
                        }
                        else
                        {
                            level.TriggerBalloonMessage((int)Level.BalloonMessage.DoorLocked);
                        }
                    }
                    bounds = HandleCollision(bounds, TileCollision.Impassable, door.BoundingRectangle);
                }
            }


            // The player counts as standing on a movable tile when its bottom is 1 to 10 px below
            // the tile's top and its sides are within half a player width of the tile's edges. The
            // tile's own collision type then decides the push-out in HandleCollision.
            foreach (MovableTile tile in level.movableTiles)
            {
                tile.PlayerIsOn = false;
                if (BoundingRectangle.Bottom >= tile.BoundingRectangle.Top + 1 && BoundingRectangle.Bottom <= tile.BoundingRectangle.Top + 10 && BoundingRectangle.Left >= tile.BoundingRectangle.Left - BoundingRectangle.Width/2 && BoundingRectangle.Right <= tile.BoundingRectangle.Right + BoundingRectangle.Width/2)
                {
                    tile.PlayerIsOn = true;
                    IsOnGround = true;
                }
                bounds = HandleCollision(bounds, tile.Collision, tile.BoundingRectangle);
            }


            // Iterate over a rectangle to see which tiles are near
            // the player and apply collision
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    TileCollision collision = this.Level.GetCollision(x, y);
                    // Bouncy tiles only flag autoJump. They are not in the skip list below, so
                    // they are still resolved as solid contact.
                    if (collision == TileCollision.Bouncy)
                    {
                        autoJump = true;
                    }
                    //It's ok to just pass it over
                    switch (collision)
                    {
                        case TileCollision.Passable:
                        case TileCollision.TileStopper:
                            continue;
                    }

                    Rectangle tileBounds = this.Level.GetBounds(x, y);
                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                    if (depth != Vector2.Zero)
                    {
                        float absDepthX = Math.Abs(depth.X);
                        float absDepthY = Math.Abs(depth.Y);
                        List<TileEdge> list = GetCollidableEdges(x, y);
                        // Slopes get their own handling only while their top side is exposed.
                        // Otherwise they fall through to the ordinary push-out below.
                        if ((collision == TileCollision.SlopedBLTR
                            || collision == TileCollision.SlopedTLBR) && list.Contains(TileEdge.Top)
                            )
                        {
                            if (collision == TileCollision.SlopedBLTR)
                            {
                                // The probe is the right edge of the player's width, measured from
                                // position.X. percent is its fraction across the tile, and Y is
                                // placed on a line rising to the right. For example, 25% across
                                // gives the tile's top plus 75% of Tile.Height, minus 1. A falling
                                // player lands on the slope, and any other vertical speed, zero
                                // included, lifts the player 36 px.
                                if ((x * Tile.Width) < position.X + localBounds.Width / 2 - 1
                                    && position.X + localBounds.Width / 2 - 1 <= (x + 1) * Tile.Width)
                                {
                                    float percent = position.X + localBounds.Width / 2 - (x * Tile.Width);
                                    percent = percent / Tile.Width;
                                    position.Y = MathHelper.Lerp((float)y * Tile.Height
                                        , (float)(y + 1) * Tile.Height, 1 - percent) - 1;

                                    if (velocity.Y > 0)
                                    {
                                        isJumping = false;
                                        isOnGround = true;
                                        isOnRamp = true;
                                        velocity.Y = 0;
                                    }
                                    else
                                    {
                                        position.Y -= 36;
                                    }
                                }
                            }
                            if (collision == TileCollision.SlopedTLBR)
                            {
                                // The mirror of the case above for slopes falling to the right. It
                                // probes the left edge of the player's width, and Y follows
                                // percent directly, with the same landing and 36 px lift rules.
                                if ((x * Tile.Width) <= position.X - localBounds.Width / 2
                                    && position.X - localBounds.Width / 2 < (x + 1) * Tile.Width)
                                {
                                    float percent = position.X - localBounds.Width / 2 - (x * Tile.Width);
                                    percent = percent / Tile.Width;
                                    position.Y = MathHelper.Lerp((float)y * Tile.Height
                                            , (float)(y + 1) * Tile.Height, percent) - 1;

                                    if (velocity.Y > 0)
                                    {
                                        isJumping = false;
                                        isOnGround = true;
                                        isOnRamp = true;
                                        velocity.Y = 0;
                                    }
                                    else
                                    {
                                        position.Y -= 36;
                                    }
                                }
                            }
                            continue;
                        }

                        // Resolves vertically when the Y overlap is the shallower one, when the
                        // tile is a Platform, or when the X push-out would go toward a covered
                        // side while off a ramp.
                        if (absDepthY < absDepthX || collision == TileCollision.Platform
                            || (!list.Contains(TileEdge.Left) && depth.X < 0 && !isOnRamp)
                            || (!list.Contains(TileEdge.Right) && depth.X > 0 && !isOnRamp))
                        {
                            // Resolve the collision along the Y axis.                            
                            if (previousBottom <= tileBounds.Top || wasOnRamp)
                            {
                                // Landing on a solid tile ends climbing and jumping. The top of a
                                // ladder holds the player as ground only when the player is
                                // neither climbing nor jumping.
                                if (collision != TileCollision.Ladder)
                                {
                                    isOnGround = true;
                                    isClimbing = false;
                                    isJumping = false;

                                    isOnRamp = false;
                                }
                                else
                                {
                                    //This is like a super friction - it allowed me to stick
                                    if (!isClimbing && !isJumping)
                                    {
                                        isOnGround = true;
                                    }
                                }
                            }
                            
                            //Resolves background collision issues
                            if (collision == TileCollision.Impassable && list.Contains(TileEdge.Bottom) // resolves background clip so we doona get stuck
                                || (isOnGround && list.Contains(TileEdge.Top)
                                || collision == TileCollision.Impassable && list.Contains(TileEdge.Top)))
                            {
                                //We're in deep, we must come out.
                                position = new Vector2(position.X, position.Y + depth.Y);
                                bounds = BoundingRectangle;
                            }
                        }
                        else if (collision == TileCollision.Impassable)
                        {
                            // Resolve the collision along the X axis.
                            if (depth.X < 0 && list.Contains(TileEdge.Left)
                                || depth.X > 0 && list.Contains(TileEdge.Right))
                            {
                                position = new Vector2(position.X + depth.X, position.Y);
                                bounds = BoundingRectangle;
                            }
                        }
                        else if (collision == TileCollision.Ladder && !isClimbing)
                        {
                            position = new Vector2(position.X, position.Y);
                            bounds = BoundingRectangle;
                        }
                    }
                }
            }
            // This is stored for the next frame's landing test, and it is taken after every
            // push-out in this pass.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Returns true when GetIntersectionDepth reports a non-zero overlap between the two
        /// rectangles.
        /// </summary>
        private bool touchingDoor(Rectangle bounds, TileCollision collision,
                                            Rectangle tileBounds)
        {
            bool isTouching = false;
            Vector2 depth =
                RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

            if (depth != Vector2.Zero)
            {
                isTouching = true;

            }
            return isTouching;
        }

        /// <summary>
        /// This simpler push-out is used for doors and movable tiles. A Y resolution moves the
        /// player only for Impassable rectangles, or once ground has been set, which can come from
        /// the movable-tile check just before the call. It returns refreshed bounds, so the
        /// caller's next test uses the moved position.
        /// </summary>
        private Rectangle HandleCollision(Rectangle bounds, TileCollision collision,
                                            Rectangle tileBounds)
        {
            Vector2 depth =
                RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

            if (depth != Vector2.Zero)
            {
                float absDepthX = Math.Abs(depth.X);
                float absDepthY = Math.Abs(depth.Y);

                if (absDepthY < absDepthX || collision == TileCollision.Platform)
                {
                    if (previousBottom <= tileBounds.Top)
                    {
                        isOnGround = true;
                    }

                    // Ignore platforms, unless we are on the ground.
                    if (collision == TileCollision.Impassable || IsOnGround)
                    {
                        // Resolve the collision along the Y axis.
                        Position = new Vector2(Position.X, Position.Y + depth.Y);

                        // Perform further collisions with the new bounds.
                        bounds = BoundingRectangle;
                    }
                }
                else if (collision == TileCollision.Impassable) 
                {
                    // Resolve the collision along the X axis.
                    Position = new Vector2(Position.X + depth.X, Position.Y);

                    // Perform further collisions with the new bounds.
                    bounds = BoundingRectangle;
                }
            }
            return bounds;
        }

        /// <summary>
        /// Clearing BulletDamage keeps Update from calling this again on the next frame. A null
        /// killer, which is the damage path from Update, adds a second cue. Lives are not changed
        /// here.
        /// </summary>
        public void OnKilled(Enemy killedBy)
        {
            isAlive = false;
            BulletDamage = 0;

            if (killedBy != null)
                AudioManager.PlayCue("NoMexicanSounding");
            else
            {
                AudioManager.PlayCue("NoMexicanSounding");
                AudioManager.PlayCue("groupFailSounds");
            }

            sprite.PlayAnimation(dieAnimation);
        }

        /// <summary>
        /// Stops both looping status cues, then switches to the celebration animation and hides the
        /// arm. The status timers are left running.
        /// </summary>
        public void OnReachedExit()
        {
            poisonedCue.Stop(AudioStopOptions.Immediate);
            poweredUpCue.Stop(AudioStopOptions.Immediate);
            sprite.PlayAnimation(celebrateAnimation);
            AudioManager.PlayCue("groupSuccessSounds");
            showGun = false;
            
        }
        
        /// <summary>
        /// Ends the round the same way as OnReachedExit, but with the idle animation and the fail
        /// cue.
        /// </summary>
        public void TimeEnded()
        {
            poisonedCue.Stop(AudioStopOptions.Immediate);
            poweredUpCue.Stop(AudioStopOptions.Immediate);
            sprite.PlayAnimation(idleAnimation);
            AudioManager.PlayCue("groupFailSounds");
            showGun = false;
        }

        /// <summary>
        /// Draws the body with a status tint and sets the global bloom preset each frame. The
        /// priority is power-up, then poison, then stun, then normal. It then renders the particle
        /// effects with the camera translation, and draws the arm, the optional laser line and live
        /// bullets. Live bullets also emit their trail here.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Flip the sprite to face the way we are m oving.
            if (Velocity.X < 0)
                flip = SpriteEffects.FlipHorizontally;
            else if (Velocity.X > 0)
                flip = SpriteEffects.None;

            Color color;
            if (IsPoweredUp)
            {
                // The tint changes every 1/20 s. For example, at 10 s of game time with 3 s of
                // power-up left, age is (10 + 0.5) × 20 = 210, and 210 % 4 = 2 selects Orange.
                float age = ((float)gameTime.TotalGameTime.TotalSeconds + (powerUpTime / MaxPowerUpTime)) * 20f;

                int colorIndex = ((int)age) % poweredUpColors.Length;

                color = poweredUpColors[colorIndex];
                PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[7];
            }
            else if (IsPoisoned)
            {
                // powerUpTime is zero in this branch, so age depends only on game time. Purple
                // shows on one step in four.
                float age = ((float)gameTime.TotalGameTime.TotalSeconds + (powerUpTime / MaxPowerUpTime)) * 20f;

                if ((int)age % 4 > 2)
                    color = Color.Purple;
                else
                    color = Color.White;
                PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[4];
            }
            else if (IsStunned)
            {
                // The stun flicker runs twice as fast and shows red on one step in three.
                float age = ((float)gameTime.TotalGameTime.TotalSeconds + (powerUpTime / MaxPowerUpTime)) * 40f;

                if ((int)age % 3 > 1)
                    color = Color.Red;
                else
                    color = Color.White;
                PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[6];
            }
            else
            {
                PlatformerGame.bloom.Settings = BloomSettings.PresetSettings[5];
                color = Color.White;
            }
            bool drawBounds = false;

            Color c = Color.White;
            // This gives the bounds overlay alpha 204 (255 × 0.8), used only when the local
            // drawBounds switch is on.
            c.A = (byte)(c.A * 0.8f);
            if (IsAlive)
            {
                if (drawBounds)
                {
                    spriteBatch.Draw(boundsTexture, new Vector2(
                    Position.X - sprite.Origin.X + localBounds.X,
                    Position.Y - sprite.Origin.Y + localBounds.Y), localBounds, c);
                }
            }

            if (!FlashBilly && lives > 0)
            {
                sprite.Draw(gameTime, spriteBatch, Position, flip, color);
            }

            // The particle effects are triggered at world positions. Translating by the negative
            // camera offset places them on screen.
            Matrix camMatrix = Matrix.CreateTranslation(-level.cameraPosition, -level.cameraPositionYAxis, 0.0f);

            sparkleRenderer.RenderEffect(sparkleEffect, ref camMatrix);
            sparkleRenderer.RenderEffect(gunEffect, ref camMatrix);
            sparkleRenderer.RenderEffect(poisonedEffect, ref camMatrix);
            sparkleRenderer.RenderEffect(poweredEffect, ref camMatrix);
            sparkleRenderer.RenderEffect(enemyHitEffect, ref camMatrix);
            sparkleRenderer.RenderEffect(flyerHitEffect, ref camMatrix);
            if (showGun && isAlive && !FlashBilly)
            {
                spriteBatch.Draw(arm.sprite, arm.position, null, color, arm.rotation, arm.center, 1.0f, flip, 0f);
            }
                

            Vector2 LaserOriginOffset;
            float rotationOffsetValue;
            // Both branches give the same muzzle point as FireBullet and the same angle, r − π/2.
            // The line texture's x-axis then points along the firing direction (sin r, −cos r).
            if (flip == SpriteEffects.FlipHorizontally)
            {
                float x = (float)Math.Cos(arm.rotation - MathHelper.PiOver2);
                float y = (float)Math.Sin(arm.rotation - MathHelper.PiOver2);
                rotationOffsetValue = arm.rotation - MathHelper.PiOver2;
                LaserOriginOffset = new Vector2(arm.position.X + 40 * x, arm.position.Y + 40 * y);
            }
            else
            {
                float x = (float)Math.Cos(arm.rotation + MathHelper.PiOver2);
                float y = (float)Math.Sin(arm.rotation + MathHelper.PiOver2);
                rotationOffsetValue = arm.rotation - MathHelper.PiOver2;
                LaserOriginOffset = new Vector2(arm.position.X - 40 * x, arm.position.Y - 40 * y);
            }

            // The line is 1 px high and shortens with difficulty: 160 px at 0, 110 px at 1.
            if (showGun && isAlive && sightsOn)
                spriteBatch.Draw(AimingTexture, new Rectangle((int)LaserOriginOffset.X, (int)LaserOriginOffset.Y, 160 - (50 * WorldRules.difficulty), 1), null, Color.White, rotationOffsetValue, new Vector2(0, 0), SpriteEffects.None, 1);

            // Bullets are drawn centered on their positions. Their trail particles are emitted
            // here, once per Draw call.
            foreach (GameObject bullet in bullets)
            {
                if (bullet.alive)
                {
                    spriteBatch.Draw(bullet.sprite, new Vector2(bullet.position.X - (bullet.sprite.Width / 2), bullet.position.Y - (bullet.sprite.Height / 2)), Color.White);
                    gunEffect.Trigger(new Vector2(bullet.position.X, bullet.position.Y));
                }
            }
        }

        /// <summary>
        /// Power-up and poison cancel each other out. When poisoned, a pickup only cures the
        /// poison. Otherwise it adds 6 s, so picking another up with 5 s left gives 11 s.
        /// BulletDamage is reset and a fresh cue is started only when the loop isn't already
        /// playing.
        /// </summary>
        public void PowerUp()
        {
            if (IsPoisoned)
            {
                poisonedCue.Stop(AudioStopOptions.Immediate);
                poisonedTime = 0f;
            }
            else
            {
                powerUpTime += MaxPowerUpTime;

                if (!poweredUpCue.IsPlaying)
                {
                    BulletDamage = 0;
                    poweredUpCue = AudioManager.GetCue("PoweredUpSound");
                    poweredUpCue.Play();
                }
            }
        }

        /// <summary>
        /// A poison pickup while powered up only ends the power-up. Otherwise it starts the loop if
        /// it is silent and adds 6 s of poison, stacking like PowerUp.
        /// </summary>
        public void Poisoned()
        {
            if (IsPoweredUp)
            {
                powerUpTime = 0f;
                poweredUpCue.Stop(AudioStopOptions.Immediate);
            }
            else
            {
                if (!poisonedCue.IsPlaying)
                {
                    poisonedCue = AudioManager.GetCue("PoisonedSound");
                    poisonedCue.Play();
                }
                poisonedTime += MaxPowerUpTime;
            }
        }

        /// <summary>
        /// The stun adds 1.5 s only when neither status is active. The damage is added in every
        /// case, and Update calls OnKilled once the total reaches MaxBulletDamage.
        /// </summary>
        public void Stunned(int Damage)
        {
            if (!IsPoisoned && !IsPoweredUp)
                stunnedTime += 1.5f;

            BulletDamage += Damage;
        }

        /// <summary>
        /// Adds to the ammunition with no upper limit.
        /// </summary>
        public void GotBullets(int HowMany)
        {
            shotsLeft += HowMany;
        }

        /// <summary>
        /// Extends the level's timer by whole seconds and shows the time-extended balloon.
        /// </summary>
        public void TimeExtend(int HowLong)
        {
            level.TimeRemaining += TimeSpan.FromSeconds(HowLong);
            level.TriggerBalloonMessage((int)Level.BalloonMessage.TimeExtended);
        }

        /// <summary>
        /// Replaces any key already held, so doors of the previous color no longer open.
        /// </summary>
        public void GotKey(Color collectedKeyColor)
        {
            this.keyColor = collectedKeyColor;
        }
    }
}
