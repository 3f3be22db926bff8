using UnityEngine;

// Adds the 'Enum' flag to a int that allows it to be displayed in the editor.
public class EnumFlagsAttribute : PropertyAttribute { }
