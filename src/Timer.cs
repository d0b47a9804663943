#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Counts elapsed game seconds up to a total.
    /// </summary>
    public class Timer
    {
        #region Fields and Properties

        public double CurrentDuration;
        public double TotalDuration;

        /// <summary>
        /// Gets whether the timer is currently running
        /// </summary>
        public bool IsActive
        {
            // Before Start both values are 0, so the timer reads as inactive.
            get { return (CurrentDuration < TotalDuration); }
        }

        /// <summary>
        /// Gets how much of the timer's total duration is complete
        /// </summary>
        public float PercentComplete
        {
            // At 1.5 of 3 seconds this gives 0.5. With TotalDuration 0 it is 0/0, which is NaN.
            get { return (float)(CurrentDuration / TotalDuration); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Starts the timer for the specified duration
        /// </summary>
        /// <param name="seconds">The duration of the timer in seconds</param>
        public void Start(double seconds)
        {
            // Restarting discards any progress made so far.
            CurrentDuration = 0.0d;
            TotalDuration = seconds;
        }

        /// <summary>
        /// Advances the timer by the elapsed game time, stopping at the
        /// total duration.
        /// </summary>
        /// <param name="gameTime">The current game time</param>
        public void Update(GameTime gameTime)
        {
            CurrentDuration += gameTime.ElapsedGameTime.TotalSeconds;

            // Clamping ends at exactly the total, so IsActive turns false and PercentComplete
            // stays at 1.
            if (CurrentDuration > TotalDuration)
                CurrentDuration = TotalDuration;
        }
        #endregion
    }
}
