// Stand-in for the bloom post-process component. Its shaders can't be compiled here, so it
// renders nothing: it only holds the preset the screens choose.
using Microsoft.Xna.Framework;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A named bloom look.
    /// </summary>
    public class BloomSettings
    {
        public readonly string Name;

        public BloomSettings(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The presets the screens pick from, by index 0 to 7.
        /// </summary>
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings("Preset 0"),
            new BloomSettings("Preset 1"),
            new BloomSettings("Preset 2"),
            new BloomSettings("Preset 3"),
            new BloomSettings("Preset 4"),
            new BloomSettings("Preset 5"),
            new BloomSettings("Preset 6"),
            new BloomSettings("Preset 7"),
        };
    }

    /// <summary>
    /// Holds the current bloom settings.
    /// </summary>
    public class BloomComponent : GameComponent
    {
        public BloomSettings Settings { get; set; } = BloomSettings.PresetSettings[0];

        public BloomComponent(Game game)
            : base(game)
        {
        }
    }
}
