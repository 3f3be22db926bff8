using UnityEngine;
using System;

namespace Service
{
    /// <summary>
    /// An abstraction of the Google Play Games services, which exposes the available calls, and adds in the ability to disable the service (avoid connected to)
    /// through remote configuration.
    /// </summary>
    public interface GooglePlayGameServices : SharedService
    {
        /// <summary>
        /// Determines in the service is configured for use. This is determined by config data, be that remote or local.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Determines whether we are logged in to google play games.
        /// </summary>
        bool Authenticated { get; }

        /// <summary>
        /// Sign the user out of the accout.
        /// </summary>
        void SignOut();

        /// <summary>
        /// Authenticate the user
        /// </summary>
        void Authenticate(Action<bool> successAction);

        /// <summary>
        /// Bring up the "Natively" supported Achievement screen from Google.
        /// </summary>
        void DisplayAchievements();
    }
}
