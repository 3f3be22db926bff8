namespace SideContent
{
    /// <summary>
    /// Side-content levels are numbered apart from the main map: level n of the event is
    /// n + levelOffset, which is always negative, so a negative level number means side content.
    /// </summary>
    public static class SideContentLevel
    {
        public const int levelOffset = -1000;
    }
}
