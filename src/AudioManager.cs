#region Using Statements
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Plays the game's XACT cues. The engine, wave bank and sound bank are read from
    /// Content/Audio when the game starts; the volumes chosen in the options are applied
    /// to the Music and Default categories every frame.
    /// </summary>
    static class AudioManager
    {
        #region Fields

        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;
        static AudioCategory musicCategory;
        static AudioCategory defaultCategory;

        #endregion

        #region Initialization

        /// <summary>
        /// Loads the sound banks, before the first screen asks for a cue.
        /// </summary>
        public static void Initialize()
        {
            audioEngine = new AudioEngine("Content/Audio/BTKBAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/BTKBWaves.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/BTKBSounds.xsb");

            musicCategory = audioEngine.GetCategory("Music");
            defaultCategory = audioEngine.GetCategory("Default");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the music and sound effect volumes, then lets the engine do its
        /// per-frame work.
        /// </summary>
        public static void Update()
        {
            musicCategory.SetVolume(WorldRules.musicVolume);
            defaultCategory.SetVolume(WorldRules.sfxVolume);

            audioEngine.Update();
        }

        /// <summary>
        /// Gets a new cue by name, ready to play. Each cue plays once.
        /// </summary>
        public static Cue GetCue(string cueName)
        {
            return soundBank.GetCue(cueName);
        }

        /// <summary>
        /// Plays a cue by name, fire and forget.
        /// </summary>
        public static void PlayCue(string cueName)
        {
            soundBank.PlayCue(cueName);
        }

        #endregion
    }
}
