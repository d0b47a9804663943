using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Billy_The_Kidney_Bean
{
    class GameObject
    {
        public Texture2D sprite;         // Sprite for this object
        public Vector2 position;         // Position of the object in game world
        public float rotation;           // Direction of the object in game world
        public Vector2 center;           // Center of the sprite in the object based on position
        public Vector2 velocity;         // Speed and direction of the object
        public bool alive;               // Is the object alive or destroyed
        public bool deadly;              // Can the object kill the player

        public Rectangle rectangle
        {
            // Uses position as the top-left corner and the unscaled, unrotated sprite size.
            // Position is truncated to int.
            get { return new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height); }
        }

        public GameObject(Texture2D loadedTexture)
        {
            rotation = 0.0f;
            position = Vector2.Zero;
            sprite = loadedTexture;
            // Integer division, so a 33x17 sprite gives a centre of (16,8). A null texture throws
            // here.
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            velocity = Vector2.Zero;
            // Objects start dead and not deadly, so callers must set alive before use.
            alive = false;
        }
    }
}
