/*
 * Lists six source tree kinds; Absolute, value 0, is the default.
 */
namespace UnityEditor.iOS.Xcode.LANVANIA
{
  public enum PBXSourceTree
  {
    Absolute,
    Source,
    Group,
    Build,
    Developer,
    Sdk,
  }
}
