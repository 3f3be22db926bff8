/*
 * A flag set of iOS background modes in which each member is a distinct bit, so BackgroundFetch |
 * RemoteNotifications is 128 + 256 = 384.
 */
namespace UnityEditor.iOS.Xcode.LANVANIA
{
  [System.Serializable]
  [System.Flags]
  public enum BackgroundModesOptions
  {
    None = 0,
    AudioAirplayPiP = 1 << 0,
    LocationUpdates = 1 << 1,
    VoiceOverIP = 1 << 2,
    NewsstandDownloads = 1 << 3,
    ExternalAccessoryCommunication = 1 << 4,
    UsesBluetoothLEAccessory = 1 << 5,
    ActsAsABluetoothLEAccessory = 1 << 6,
    BackgroundFetch = 1 << 7,
    RemoteNotifications = 1 << 8,
  }
}
