// Stands in for the Storekit native billing plugin (the device's app-store billing behind it).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Velvovik.Storekit.native
{
    /// <summary>
    /// The native side of the billing plugin. No store is reachable, so it answers unpaid: every
    /// purchase fails with a reason. Only the test assembly may switch it to paid.
    /// </summary>
    public static class NativeStorekit
    {
        public const string UNPAID_REASON = "Purchasing is not available: no app store on this device.";

        private static int orders;

        /// <summary>
        /// Test-only: when true, a purchase of a known product succeeds with a made-up order.
        /// </summary>
        internal static bool Paid { get; set; }

        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Buys productId; onPaid gets the order ID, onFailed the reason.
        /// </summary>
        public static void Purchase(string productId, ICollection<string> knownProducts, Action<string> onPaid, Action<string> onFailed)
        {
            if (Paid && knownProducts.Contains(productId))
            {
                orders++;
                onPaid("TEST-ORDER-" + orders);
            }
            else
            {
                onFailed(UNPAID_REASON);
            }
        }
    }
}
