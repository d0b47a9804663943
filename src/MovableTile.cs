#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A tile-sized block or platform that slides along a fixed direction: sideways for
    /// moving tiles, up and down for lifts, diagonally for the sloped lifts. It turns back
    /// when its leading edge meets an Impassable or TileStopper cell. Level moves the
    /// player along with it while PlayerIsOn is set.
    /// </summary>
    class MovableTile
    {
        #region Fields

        /// <summary>
        /// Pixels per second along each axis of the direction.
        /// </summary>
        const float MoveSpeed = 96.0f;

        Level level;
        Texture2D texture;
        Vector2 position;
        Vector2 velocity;
        TileCollision collision;

        /// <summary>
        /// The seconds the last Update covered; the tile moved Velocity * moveFactor.
        /// </summary>
        public float moveFactor;

        #endregion

        #region Properties

        /// <summary>
        /// Set by the player's collision pass while he stands on this tile.
        /// </summary>
        public bool PlayerIsOn { get; set; }

        /// <summary>
        /// Current velocity in pixels per second.
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        /// <summary>
        /// How the player collides with the tile: Impassable or Platform.
        /// </summary>
        public TileCollision Collision
        {
            get { return collision; }
        }

        /// <summary>
        /// The tile's bounds in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                return new Rectangle((int)Math.Round(position.X) - Tile.Width / 2,
                                     (int)Math.Round(position.Y) - Tile.Height / 2,
                                     Tile.Width, Tile.Height);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a moving tile centred at the given world position.
        /// </summary>
        public MovableTile(Level level, int levelIndex, Vector2 position, Vector2 direction, TileCollision collision)
        {
            this.level = level;
            this.position = position;
            this.velocity = direction * MoveSpeed;
            this.collision = collision;

            if (collision == TileCollision.Platform)
                texture = level.Content.Load<Texture2D>("Tiles/Platform");
            else
                texture = level.Content.Load<Texture2D>("Tiles/BlockA0");
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Turns back if the cell ahead stops the tile, then moves it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            moveFactor = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (IsBlocked(velocity * moveFactor))
                velocity = -velocity;

            position += velocity * moveFactor;
        }

        /// <summary>
        /// True when the tile, moved by step, would overlap a cell that stops it.
        /// </summary>
        bool IsBlocked(Vector2 step)
        {
            Rectangle bounds = BoundingRectangle;
            bounds.Offset((int)Math.Ceiling(Math.Abs(step.X)) * Math.Sign(step.X),
                          (int)Math.Ceiling(Math.Abs(step.Y)) * Math.Sign(step.Y));

            int left = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int right = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int top = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottom = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            for (int y = top; y <= bottom; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    TileCollision cell = level.GetCollision(x, y);
                    if (cell == TileCollision.Impassable || cell == TileCollision.TileStopper)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the tile in world space; the caller's batch carries the camera.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle bounds = BoundingRectangle;
            spriteBatch.Draw(texture, new Vector2(bounds.X, bounds.Y), Color.White);
        }

        #endregion
    }
}
