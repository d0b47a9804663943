// Stand-in for the bloom post-process component. Its shaders can't be compiled here, so it
// renders nothing: it only holds the preset the screens choose.
using Microsoft.Xna.Framework;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// A bloom look.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// The presets the screens pick from, by index 0 to 7.
        /// </summary>
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
            new BloomSettings(),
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
