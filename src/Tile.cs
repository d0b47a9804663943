using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Stores the appearance and collision behavior of a tile.
    /// </summary>
    struct Tile
    {
        public Texture2D Texture;
        public TileCollision Collision;

        /// <summary>
        /// Tiles are 32×32 pixels.
        /// </summary>
        public const int Width = 32;
        public const int Height = 32;

        /// <summary>
        /// Center is 16. It is derived from Width alone, so it assumes square tiles.
        /// </summary>
        public const int Center = Width / 2;

        public static readonly Vector2 Size = new Vector2(Width, Height);


        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision)
        {
            Texture = texture;
            Collision = collision;
        }
    }
}
