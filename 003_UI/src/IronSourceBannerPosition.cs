/// <summary>
/// Banner placement, top or bottom, numbered from 1 for IronSource.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
