using UnityEngine;

using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>Options for the authentication service used when connecting.</summary>
    public enum CustomAuthenticationType : byte
    {
        /// <summary>Use a custom authentification service.</summary>
        Custom = 0,

        /// <summary>Authenticates users by their Steam account. Set auth values accordingly!</summary>
        Steam = 1,

        /// <summary>Authenticates users by their Facebook account. Set auth values accordingly!</summary>
        Facebook = 2,

        /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connect (more precisely for: OpAuthenticate).</summary>
        None = byte.MaxValue
    }
}
