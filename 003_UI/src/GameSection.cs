/// <summary>
/// Content sections numbered from 1, so the default value 0 names no section.
/// </summary>
public enum GameSection
{
    Normal = 1,
    SideContent = 2,
    Vip = 3
}
