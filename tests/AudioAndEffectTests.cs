/*
 * Runs against the shared game fixture. Every cue name that the src code passes as a literal to
 * AudioManager.PlayCue or GetCue must come back from GetCue and report playing once started. Two
 * ParticleFX made from one effect file must also keep their particles apart. The regex is the same
 * one the sound-bank generator uses to pick the cues it writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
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
            // More than 40 names guards against a wrong path or pattern finding nothing and
            // letting the loop pass with no cues.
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
        public void TwoParticleEffectsFromOneFileRunApart()
        {
            Level level = game.NewLevel(0);
            ParticleFX running = new ParticleFX(level, "MagicTrail", new Vector2(100, 100), true, true);
            ParticleFX idle = new ParticleFX(level, "MagicTrail", new Vector2(300, 100), false, false);
            running.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0)));
            Assert.True(GameFixture.Field<ParticleEffect>(running, "sparkleEffect")[0].ActiveParticlesCount > 0);
            // The idle effect stays at zero after the other one's frame, which shows the two don't
            // share one ParticleEffect.
            Assert.Equal(0, GameFixture.Field<ParticleEffect>(idle, "sparkleEffect")[0].ActiveParticlesCount);
            level.Dispose();
        }
    }
}
