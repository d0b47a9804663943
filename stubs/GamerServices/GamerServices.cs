// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox sign-in and marketplace), which
// MonoGame does not have. Nobody is ever signed in, the Guide is never on screen, and the
// game answers as an unpaid trial: only a test may switch SimulateTrialMode off.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system Guide: trial state and the marketplace.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// True by default: the game has not been bought.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>
        /// Whether the game runs as a trial.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// No Guide overlay exists here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no marketplace: nothing is shown and nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    /// <summary>
    /// What a gamer is doing, as shown to friends.
    /// </summary>
    public enum GamerPresenceMode
    {
        SelectingAppSettings,
        Losing
    }

    /// <summary>
    /// A signed-in gamer's presence.
    /// </summary>
    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    /// <summary>
    /// What a signed-in gamer is allowed to do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    /// <summary>
    /// A player profile.
    /// </summary>
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The profiles signed in on this machine: always none here.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
    }

    /// <summary>
    /// A profile signed in on a controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; internal set; }
        public GamerPresence Presence { get; } = new GamerPresence();
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>
    /// The signed-in profiles, indexed by controller.
    /// </summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        /// <summary>
        /// The gamer signed in on a controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }

        public int Count
        {
            get { return gamers.Count; }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
