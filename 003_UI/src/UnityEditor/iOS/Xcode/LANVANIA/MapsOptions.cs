/*
 * A flag set of map modes with one bit each, from Airplane (1) to Other (2048); all twelve
 * together make 4095.
 */
namespace UnityEditor.iOS.Xcode.LANVANIA
{
  [System.Serializable]
  [System.FlagsAttribute]
  public enum MapsOptions
  {
    None = 0,
    Airplane = 1 << 0,
    Bike = 1 << 1,
    Bus = 1 << 2,
    Car = 1 << 3,
    Ferry = 1 << 4,
    Pedestrian = 1 << 5,
    RideSharing = 1 << 6,
    StreetCar = 1 << 7,
    Subway = 1 << 8,
    Taxi = 1 << 9,
    Train = 1 << 10,
    Other = 1 << 11,
  }
}
