/*
 * An inspector attribute that carries a file path and a flag saying whether null is allowed. The
 * two constants are paths to the localization language list and key list files.
 */
using UnityEngine;

/// <summary>
/// An attribute that shows a dropdown for strings that are not enums.
/// </summary>
public class DropDownFileAttribute : PropertyAttribute {



    public const string LANG_ID = "/Data/Localization/Files/_LangIDList.json";
    public const string KEY_ID = "/Data/Localization/Files/_KeyList.json";
    /// <summary>
    /// allowNull defaults to false.
    /// </summary>
    public DropDownFileAttribute(string path, bool allowNull = false)
    {
        this.AllowNull = allowNull;
        this.Path = path;
    }

    public string Path { get; private set; }
    public bool AllowNull { get; private set; }
}
