namespace GameTween
{
    /// <summary>
    /// Unity does not (by default) support toFrom tweening by the position, which is what we need currently
    /// for bubbles. This defines the tweening method that we will be using, this is currently only supported by
    /// PrimTween.
    /// </summary>
    public enum TweenMethod
    {
        /// <summary>
        /// PositionFrom is 0, so a default-initialised TweenMethod means PositionFrom.
        /// </summary>
        PositionFrom, PositionTo
    }
}
