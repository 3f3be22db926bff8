/// <summary>
/// Layer numbers by name, as set in the project's layer settings (see Layers).
/// </summary>
public enum LayerIndex
{
    Default = 0,
    GUI = 5
}
