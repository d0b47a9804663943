using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace Billy_The_Kidney_Bean
{
    class ParticleFX
    {
        private string fileName;

        private Texture2D powerupTexture;
        private Texture2D poisonTexture;
        private Vector2 origin;
        private SoundEffect collectedSound;
        private SoundEffect powerupSound;
        public readonly Color Color;

        private Vector2 basePosition;

        private float bounce;
        private float rotate;

        public bool IsAlive
        {
            get;
            private set;
        }

        #region Repeat Yes or No
        public bool IsRepeating
        {
            get;
            private set;
        }
        #endregion

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private ParticleEffect sparkleEffect;
        private Renderer sparkleRenderer = new SpriteBatchRenderer { GraphicsDeviceService = PlatformerGame.graphics };
        
        public Vector2 Position
        {
            get { return basePosition + new Vector2(0.0f, bounce); }
        }

        public Circle BoundingCircle
        {
            // Radius is 32/3, about 10.67 pixels, centred on the bounced position.
            get { return new Circle(Position, Tile.Width / 3.0f); }
        }
        #region Repeat Yes|No
        public ParticleFX(Level level, string fileName, Vector2 position, bool isAlive, bool isRepeating)
        {
            this.level = level;
            this.fileName = fileName;
            this.basePosition = position;
            this.IsAlive = isAlive;
            this.IsRepeating = isRepeating;
            sparkleEffect = new ParticleEffect();

            LoadContent();
        }
        #endregion

        /// <summary>
        /// Loads the particle effect and prepares its renderer.
        /// </summary>
        public void LoadContent()
        {

            // Asset name is relative to the content root, so fileName is given without extension
            // and loads from the EffectLibrary folder. The content manager hands every caller the
            // same cached effect, so each instance takes its own copy.
            sparkleEffect = Level.Content.Load<ParticleEffect>(@"EffectLibrary\" + fileName).DeepCopy();


            // Order matters: the effect's emitters load their textures first, Initialise then
            // prepares them, and the renderer loads from the same ContentManager.
            sparkleEffect.LoadContent(Level.Content);
            sparkleEffect.Initialise();
            sparkleRenderer.LoadContent(Level.Content);
        }

        /// <summary>
        /// Triggers the effect while it is alive and repeating, then advances it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // New particles are emitted only while both flags hold; particles already emitted keep
            // moving and expiring because the Update call below always runs.
            if (IsAlive&&IsRepeating)
            {
                sparkleEffect.Trigger(Position);
            }

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            sparkleEffect.Update(elapsed);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {


            // relative to the camera
            Matrix cameraTransform = Matrix.CreateTranslation(-level.cameraPosition, -level.cameraPositionYAxis, 0.0f);
            
            // With cameraPosition 400, a particle at world x 500 is drawn at screen x 100.
            sparkleRenderer.RenderEffect(sparkleEffect, ref cameraTransform);
        }
    }
}
