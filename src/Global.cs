using System;
using Microsoft.Xna.Framework;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// This is a global class, so I can switch profiles.
    /// </summary>
    public class Global
    {
         public Global()
        {           
        }
        /// <summary>
        /// Save file and container names, plus the pad whose profile is used.
        /// </summary>
        public static String fileName_options = "BTKB_Options";
        public static String containerName = "BTKB_Save";
        public static PlayerIndex controllingPlayer = PlayerIndex.One;
    }
}
