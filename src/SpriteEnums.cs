/*
 * Declares a facing direction with signed values, and the kinds of tile collision as a numbered
 * enum.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Billy_The_Kidney_Bean
{
    enum FaceDirection
    {
        Left = -1,
        Right = 1
    }

    enum TileCollision
    {
        Passable = 0,
        Impassable = 1,
        Platform = 2,
        /// <summary>
        /// Members after Platform take implicit values counting up from 3, so SlopedBLTR is 3 and
        /// Unused is 8.
        /// </summary>
        SlopedBLTR,
        SlopedTLBR,
        Ladder,
        Bouncy,
        TileStopper,
        Unused
    }
}
