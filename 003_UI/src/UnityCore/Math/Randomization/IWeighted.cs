/*
 * Exposes a single integer Weight for any implementing type.
 */
namespace UnityCore.Math.Randomization
{
  public interface IWeighted
  {
    int Weight { get; }
  }
}
