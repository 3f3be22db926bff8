/*
 * Holds six tag strings, and some are singular, such as BUBBLES holding "Bubble".
 */
namespace StringConstants
{
  public static class Tags
  {
    public const string BUBBLES = "Bubble";
    public const string BUBBLE_TEXTURES = "BubbleTexture";
    public const string WALLS = "Wall";
    public const string MAP_ARROW = "MapArrow";
    public const string AVATAR = "Avatar";
    public const string CRM = "CRM";
  }
}
