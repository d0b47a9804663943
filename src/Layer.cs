#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// One parallax background layer: a texture repeated across the screen that scrolls
    /// at a fraction of the camera's speed, so distant layers move less.
    /// </summary>
    class Layer
    {
        #region Fields

        Texture2D texture;
        float scrollRateX;
        float scrollRateY;
        float top;
        Color tint;

        #endregion

        #region Initialization

        /// <summary>
        /// Loads the layer's texture. top is the screen row of its upper edge before any
        /// vertical scrolling.
        /// </summary>
        public Layer(ContentManager content, string assetName, float scrollRateX, float scrollRateY, float top, Color tint)
        {
            texture = content.Load<Texture2D>(assetName);
            this.scrollRateX = scrollRateX;
            this.scrollRateY = scrollRateY;
            this.top = top;
            this.tint = tint;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the layer in screen space, shifted by the camera position times the
        /// scroll rates and tiled horizontally to fill the view.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, float cameraX, float cameraY)
        {
            int screenWidth = spriteBatch.GraphicsDevice.Viewport.Width;

            // The remainder keeps the first copy within one texture width left of the screen.
            float x = -((cameraX * scrollRateX) % texture.Width);
            float y = top - cameraY * scrollRateY;

            for (; x < screenWidth; x += texture.Width)
            {
                spriteBatch.Draw(texture, new Vector2((int)x, (int)y), tint);
            }
        }

        #endregion
    }
}
