/**
 * Enums for the various different shell types.
 **/
public enum ShellState
{
    /// <summary>
    /// Open or closed state of a shell bubble.
    /// </summary>
    Open,
    Closed
}
