using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Audio;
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
    }
}
