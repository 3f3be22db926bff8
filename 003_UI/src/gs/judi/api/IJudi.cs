/*
 * Declares one method, GetID, which returns a string.
 */
namespace gs.judi.api
{
  public interface IJudi
  {
    string GetID();
  }
}
