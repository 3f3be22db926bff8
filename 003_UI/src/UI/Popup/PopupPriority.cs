/*
 * The numbers run opposite to the names, so an ascending sort gives VeryHigh (-100), High (-10),
 * Normal (0), Low (10).
 */
namespace UI.Popup
{
  public enum PopupPriority
  {
    Normal = 0,
    Low = 10,
    High = -10,
    VeryHigh = -100,
  }
}
