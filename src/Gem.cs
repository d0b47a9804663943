/*
 * Defines a collectible whose behavior is fixed at construction by an integer type code. The
 * constructor sets the point value, the tint and at most one kind flag, then calls LoadContent,
 * which picks a sprite from those flags. Each frame Update recomputes a vertical bob and a small
 * wobble from game time and X position, and Draw renders the sprite rotated about its center. On
 * pickup, OnCollected plays a cue and applies the effect to the collecting Player or, for
 * self-destruct, to the level.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Billy_The_Kidney_Bean
{
    class Gem
    {
        Texture2D texture;
        Texture2D powerupTexture;
        Texture2D poisonTexture;
        Vector2 origin;
        SoundEffect collectedSound;
        SoundEffect powerupSound;

        public bool IsPowerUp { get; private set; }
        /// <summary>
        /// IsPoison and IsSelfDestruct have public setters, so other code can change them after
        /// construction; LoadContent reads the flags only when it runs.
        /// </summary>
        public bool IsPoison { get; set; }

        public bool IsBullets { get; private set; }

        public bool IsTimeExtend { get; private set; }

        public bool IsFuelRod { get; private set; }
        public bool IsKey { get; private set; }

        public bool IsSelfDestruct { get; set; }
        public bool IsSelfDestroyed { get; set; }

        /// <summary>
        /// The score given on collection can be negative, as with -300 for poison, and is 0 for
        /// bullets, keys, time extend and self-destruct.
        /// </summary>
        public readonly int PointValue;

        /// <summary>
        /// Only type 13 sets this, to 20; every other type leaves the default 0.
        /// </summary>
        public readonly int TimeExtendValue;

        /// <summary>
        /// Serves both as the draw tint and, for key types 7 to 12, as the value passed to GotKey,
        /// so the six key types differ only by this color.
        /// </summary>
        public readonly Color Color;
        public Level Level
        {
            get { return level; }
        }
        Level level;

        private Vector2 basePosition;

        private float bounce;

        private float rotate;

        /// <summary>
        /// Gets the current position of this gem in world space.
        /// </summary>
        public Vector2 Position
        {
            // Only Y is offset, so Position.X always equals basePosition.X, which keeps the phase
            // used in Update steady.
            get { return basePosition + new Vector2(0.0f, bounce); }
        }

        /// <summary>
        /// Gets a circle which bounds this gem in world space.
        /// </summary>
        public Circle BoundingCircle
        {
            // With Tile.Width of 32 the radius is about 10.67, a third of a tile, whatever the
            // texture size.
            get { return new Circle(Position, Tile.Width / 3.0f); }
        }

        public Gem(Level level, Vector2 position, int type)
        {
            this.level = level;

            this.basePosition = position;

            IsPowerUp = false;
            IsPoison = false;
            IsBullets = false;
            IsFuelRod = false;


            // Codes 0 to 14 are handled explicitly; any other value, negatives included, becomes a
            // 120-point gold gem.
            switch (type)
            {
                case 0:
                    PointValue = 50;
                    Color = Color.Gold;
                    break;

                case 1:
                    PointValue = 300;
                    Color = Color.White;
                    IsPowerUp = true;
                    break;

                case 2:
                    PointValue = -300;
                    Color = Color.White;
                    IsPoison = true;
                    break;

                case 3:
                    PointValue = 0;
                    Color = Color.White;
                    IsBullets = true;
                    break;

                case 4:
                    PointValue = 500;
                    Color = Color.Red;
                    break;

                case 5:
                    PointValue = 1000;
                    Color = Color.Purple;
                    break;

                case 6:
                    PointValue = 700;
                    Color = Color.White;
                    IsFuelRod = true;
                    break;

                case 7:
                    PointValue = 0;
                    Color = Color.Silver;
                    IsKey = true;
                    break;

                case 8:
                    PointValue = 0;
                    Color = Color.Gold;
                    IsKey = true;

                    break;

                case 9:
                    PointValue = 0;
                    Color = Color.Blue;
                    IsKey = true;

                    break;

                case 10:
                    PointValue = 0;
                    Color = Color.Red;
                    IsKey = true;

                    break;

                case 11:
                    PointValue = 0;
                    Color = Color.Green;
                    IsKey = true;

                    break;

                case 12:
                    PointValue = 0;
                    Color = Color.Purple;
                    IsKey = true;

                    break;

                case 13:
                    PointValue = 0;
                    TimeExtendValue = 20;
                    Color = Color.White;
                    IsTimeExtend = true;
                    break;

                case 14:
                    PointValue = 0;
                    Color = Color.White;
                    IsSelfDestruct = true;
                    break;

                default:
                    PointValue = 120;
                    Color = Color.Gold;
                    break;

            }

            LoadContent();

        }

        /// <summary>
        /// Loads the gem texture.
        /// </summary>
        public void LoadContent()
        {
            // Starts from the plain gem sprite and overwrites it for whichever flag is set; if
            // several flags were set, the last matching check would win.
            texture = Level.Content.Load<Texture2D>("Sprites/Gem");

            if (IsKey)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/GUIKey");
            }
            if (IsPowerUp)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/Powerup");

            }
            if (IsPoison)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/Poison");

            }
            if (IsBullets)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/BulletClip");

            }
            if (IsFuelRod)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/FuelRod");

            }

            if (IsTimeExtend)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/TimeExtend");

            }

            if (IsSelfDestruct)
            {
                texture = Level.Content.Load<Texture2D>("Sprites/WarpCore");

            }

            // Centering the origin makes Draw rotate the sprite about its middle and puts Position
            // at the sprite's center rather than its top-left corner.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

        }

        /// <summary>
        /// Bounces up and down in the air to entice players to collect them.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Bounce along a sine curve over time.
            // Include the X coordinate so that neighboring gems bounce in a nice wave pattern.            
            double t = gameTime.TotalGameTime.TotalSeconds * 3.0 + Position.X * -0.75f;

            // Amplitude is 18% of texture height: for a 32-pixel texture at X = 0 and 0.5 s, t =
            // 1.5, sin(1.5) ≈ 0.997, so bounce ≈ 5.74 pixels.
            bounce = (float)Math.Sin(t) * 0.18f * texture.Height;
            // Using 4t makes the wobble four times faster than the bob, peaking at 0.2 radians,
            // about 11.5 degrees.
            rotate = (float)Math.Sin(4.0 * t) * 0.2f;
        }

        /// <summary>
        /// Called when this gem has been collected by a player and removed from the level.
        /// </summary>
        /// <param name="collectedBy">
        /// The player who collected this gem.
        /// </param>
        public void OnCollected(Player collectedBy)
        {
            // The jingle plays for plain gems, keys and fuel rods; the excluded kinds play their
            // own cue below, except poison, which plays none here.
            if (!IsPowerUp && !IsPoison && !IsBullets && !IsTimeExtend && !IsSelfDestruct) { AudioManager.PlayCue("Ring_Jingle");
            }

            if (IsPowerUp)
            {
                AudioManager.PlayCue("powerup_touch");
                collectedBy.PowerUp();
            }
            if (IsPoison)
            {
                collectedBy.Poisoned();
            }
            if (IsBullets)
            {
                // Grants a fixed 6 bullets, independent of PointValue.
                collectedBy.GotBullets(6);
                AudioManager.PlayCue("menuSelect");

            }
            if (IsKey)
            {
                collectedBy.GotKey(Color);
            }
            if (IsTimeExtend)
            {
                AudioManager.PlayCue("powerup_touch");
                collectedBy.TimeExtend(TimeExtendValue);
            }
            if (IsSelfDestruct)
            {

                // A powered-up player only sets the level's self-destruct flag; otherwise
                // collecting this kills the player, with null passed to OnKilled.
                if(!collectedBy.IsPoweredUp) 
                {
                    AudioManager.PlayCue("LaserHarp");
                    collectedBy.OnKilled(null);

                }
                else
                {
                    AudioManager.PlayCue("SelfDestructAnnouncement");
                    level.SelfDestructSet = true;
                }
            }

        }

        /// <summary>
        /// Draws a gem in the appropriate color.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, null, Color, rotate, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
