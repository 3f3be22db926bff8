/*
 * Lists five file kinds for an Xcode project; NotBuildable is the default 0.
 */
namespace UnityEditor.iOS.Xcode.LANVANIA.PBX
{
  internal enum PBXFileType
  {
    NotBuildable,
    Framework,
    Source,
    Resource,
    CopyFile,
  }
}
