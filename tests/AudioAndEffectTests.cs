using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using ProjectMercury;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    [Collection("Game")]
    public class AudioAndEffectTests
    {
        readonly GameFixture game;

        public AudioAndEffectTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void EveryCueTheCodeNamesResolvesAndPlays()
        {
            string source = Path.Combine(System.AppContext.BaseDirectory, "../../../../src");
            string[] names = Directory.GetFiles(source, "*.cs")
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "AudioManager\\.(?:PlayCue|GetCue)\\(\"([^\"]+)\"\\)"))
                .Select(match => match.Groups[1].Value).Distinct().ToArray();
            Assert.True(names.Length > 40);

            foreach (string name in names)
            {
                Cue cue = AudioManager.GetCue(name);
                cue.Play();
                Assert.True(cue.IsPlaying, name);
                cue.Stop(AudioStopOptions.Immediate);
            }
        }

        [Fact]
        public void ATriggeredLibraryEffectReleasesParticlesThatExpireAfterItsTerm()
        {
            ContentManager content = new ContentManager(game.Game.Services, "Content");
            ParticleEffect effect = content.Load<ParticleEffect>("EffectLibrary\\BasicExplosion");
            effect.LoadContent(content);
            effect.Initialise();
            Assert.NotNull(effect[0].ParticleTexture);

            effect.Trigger(new Vector2(100, 100));
            Assert.Equal(effect[0].ReleaseQuantity, effect[0].ActiveParticlesCount);
            effect.Update(effect[0].Term / 2);
            Assert.Equal(effect[0].ReleaseQuantity, effect[0].ActiveParticlesCount);
            effect.Update(effect[0].Term / 2 + 0.01f);
            Assert.Equal(0, effect[0].ActiveParticlesCount);

            for (int i = 0; i < 100; i++)
                effect.Trigger(Vector2.Zero);
            Assert.Equal(effect[0].Budget, effect[0].ActiveParticlesCount);
            content.Unload();
        }
    }
}
