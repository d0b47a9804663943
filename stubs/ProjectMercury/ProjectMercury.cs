// Replacement for the ProjectMercury particle engine, which no registry serves: the members
// the game calls, doing the work for real. A trigger releases up to ReleaseQuantity particles
// within the emitter's Budget; each moves at its release speed in a random direction plus the
// release impulse, ages over the emitter's Term, takes its modifiers' opacity and colour, and
// is drawn with the emitter's texture through a SpriteBatch. Expired particles return to the
// budget. Effects are written as XNA intermediate XML and built by MGCB's XmlImporter.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Particles;

namespace ProjectMercury
{
    /// <summary>
    /// A float with a random spread: samples fall in Value +/- Variation.
    /// </summary>
    public struct VariableFloat
    {
        public float Value;
        public float Variation;

        public static implicit operator VariableFloat(float value)
        {
            return new VariableFloat { Value = value, Variation = 0f };
        }

        internal float Sample(Random random)
        {
            return Value + Variation * (float)(random.NextDouble() * 2.0 - 1.0);
        }
    }

    /// <summary>
    /// A set of emitters triggered, updated and drawn together.
    /// </summary>
    public class ParticleEffect
    {
        public List<Emitter> Emitters { get; set; } = new List<Emitter>();

        public Emitter this[int index]
        {
            get { return Emitters[index]; }
        }

        public void Add(Emitter emitter)
        {
            Emitters.Add(emitter);
        }

        /// <summary>
        /// A copy with its own emitters and particles.
        /// </summary>
        public ParticleEffect DeepCopy()
        {
            ParticleEffect copy = new ParticleEffect();
            foreach (Emitter emitter in Emitters)
                copy.Add(emitter.DeepCopy());
            return copy;
        }

        /// <summary>
        /// Loads every emitter's particle texture.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            foreach (Emitter emitter in Emitters)
                emitter.LoadContent(content);
        }

        /// <summary>
        /// Makes every emitter ready to release particles, with none alive.
        /// </summary>
        public void Initialise()
        {
            foreach (Emitter emitter in Emitters)
                emitter.Initialise();
        }

        public void Trigger(Vector2 position)
        {
            foreach (Emitter emitter in Emitters)
                emitter.Trigger(position);
        }

        public void Update(float deltaSeconds)
        {
            foreach (Emitter emitter in Emitters)
                emitter.Update(deltaSeconds);
        }
    }
}

namespace ProjectMercury.Particles
{
    /// <summary>
    /// One live particle. Age runs from 0 when released to 1 when it expires.
    /// </summary>
    public struct Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Age;
        public float Scale;
        public float Rotation;
        public Vector3 Colour;
        public float Opacity;
    }
}

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// How an emitter's particles are blended with the scene.
    /// </summary>
    public enum EmitterBlendMode
    {
        None,
        Alpha,
        Add
    }

    /// <summary>
    /// Releases particles from a point in random directions.
    /// </summary>
    public class Emitter
    {
        static readonly Random random = new Random();

        Particle[] particles = new Particle[0];
        int activeCount;

        public string Name { get; set; }
        public int Budget { get; set; }
        public float Term { get; set; }
        public EmitterBlendMode BlendMode { get; set; }
        public int ReleaseQuantity { get; set; }
        public VariableFloat ReleaseSpeed { get; set; }
        public VariableFloat ReleaseScale { get; set; }
        public VariableFloat ReleaseRotation { get; set; }
        public Vector2 ReleaseImpulse { get; set; }
        public string ParticleTextureAssetName { get; set; }
        public List<Modifier> Modifiers { get; set; } = new ModifierCollection();

        [ContentSerializerIgnore]
        public Texture2D ParticleTexture { get; set; }

        /// <summary>
        /// How many particles are alive.
        /// </summary>
        public int ActiveParticlesCount
        {
            get { return activeCount; }
        }

        internal Particle[] Particles
        {
            get { return particles; }
        }

        /// <summary>
        /// A copy with its own particles and modifier list; the modifiers themselves hold no state.
        /// </summary>
        public Emitter DeepCopy()
        {
            Emitter copy = (Emitter)MemberwiseClone();
            copy.particles = (Particle[])particles.Clone();
            copy.Modifiers = new ModifierCollection();
            copy.Modifiers.AddRange(Modifiers);
            return copy;
        }

        public void LoadContent(ContentManager content)
        {
            if (!string.IsNullOrEmpty(ParticleTextureAssetName))
                ParticleTexture = content.Load<Texture2D>(ParticleTextureAssetName);
        }

        public void Initialise()
        {
            particles = new Particle[Budget];
            activeCount = 0;
        }

        /// <summary>
        /// Releases ReleaseQuantity particles at the position, as far as the budget allows.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ReleaseQuantity && activeCount < particles.Length; i++)
            {
                double angle = random.NextDouble() * MathHelper.TwoPi;
                Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

                Particle particle = new Particle();
                particle.Position = position;
                particle.Velocity = direction * ReleaseSpeed.Sample(random) + ReleaseImpulse;
                particle.Scale = ReleaseScale.Sample(random);
                particle.Rotation = ReleaseRotation.Sample(random);
                particle.Colour = Vector3.One;
                particle.Opacity = 1f;

                particles[activeCount++] = particle;
            }
        }

        /// <summary>
        /// Ages and moves the live particles, applies the modifiers and frees the expired.
        /// </summary>
        public void Update(float deltaSeconds)
        {
            float ageStep = Term > 0 ? deltaSeconds / Term : 1f;

            for (int i = 0; i < activeCount; )
            {
                particles[i].Age += ageStep;

                if (particles[i].Age >= 1f)
                {
                    // The last live particle takes the freed slot.
                    particles[i] = particles[--activeCount];
                    continue;
                }

                particles[i].Position += particles[i].Velocity * deltaSeconds;

                foreach (Modifier modifier in Modifiers)
                    modifier.Process(ref particles[i]);

                i++;
            }
        }
    }
}

namespace ProjectMercury.Modifiers
{
    /// <summary>
    /// Changes a particle as it ages.
    /// </summary>
    public abstract class Modifier
    {
        public abstract void Process(ref Particle particle);
    }

    /// <summary>
    /// The modifiers of an emitter.
    /// </summary>
    public class ModifierCollection : List<Modifier>
    {
    }

    /// <summary>
    /// Fades a particle from the Initial to the Ultimate opacity over its life.
    /// </summary>
    public class OpacityModifier : Modifier
    {
        public float Initial { get; set; }
        public float Ultimate { get; set; }

        public override void Process(ref Particle particle)
        {
            particle.Opacity = MathHelper.Lerp(Initial, Ultimate, particle.Age);
        }
    }

    /// <summary>
    /// Shifts a particle from the initial to the ultimate colour over its life.
    /// </summary>
    public class ColourModifier : Modifier
    {
        public Vector3 InitialColour { get; set; }
        public Vector3 UltimateColour { get; set; }

        public override void Process(ref Particle particle)
        {
            particle.Colour = Vector3.Lerp(InitialColour, UltimateColour, particle.Age);
        }
    }
}

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws particle effects.
    /// </summary>
    public abstract class Renderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        public abstract void LoadContent(ContentManager content);

        public void RenderEffect(ParticleEffect effect)
        {
            Matrix identity = Matrix.Identity;
            RenderEffect(effect, ref identity);
        }

        public abstract void RenderEffect(ParticleEffect effect, ref Matrix transform);
    }

    /// <summary>
    /// Draws each particle as its emitter's texture, centred, scaled to its size in pixels.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        SpriteBatch spriteBatch;

        public override void LoadContent(ContentManager content)
        {
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
        }

        public override void RenderEffect(ParticleEffect effect, ref Matrix transform)
        {
            foreach (Emitter emitter in effect.Emitters)
            {
                Texture2D texture = emitter.ParticleTexture;
                if (texture == null || emitter.ActiveParticlesCount == 0)
                    continue;

                BlendState blend = emitter.BlendMode == EmitterBlendMode.Add ? BlendState.Additive : BlendState.AlphaBlend;
                spriteBatch.Begin(SpriteSortMode.Deferred, blend, null, null, null, null, transform);

                Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
                Particle[] particles = emitter.Particles;
                for (int i = 0; i < emitter.ActiveParticlesCount; i++)
                {
                    Color colour = new Color(particles[i].Colour) * particles[i].Opacity;
                    spriteBatch.Draw(texture, particles[i].Position, null, colour, particles[i].Rotation,
                        origin, particles[i].Scale / texture.Width, SpriteEffects.None, 0f);
                }

                spriteBatch.End();
            }
        }
    }
}
