/*
 * A cell on the hexagonal bubble grid, together with the side of the cell that a click landed on.
 */
namespace LevelEditor {
  public struct GridPosition {
    public enum HexQuadrant {
      NorthEast,
      NorthWest,
      West,
      East,
      SouthEast,
      SouthWest,
      /// <summary>
      /// Used when no side was determined, as for the two-argument constructor.
      /// </summary>
      None
    }

    public static GridPosition Empty = new GridPosition(0, 0);
    
    public int X;
    public int Y;
    public HexQuadrant Quadrant;

    public GridPosition(int x, int y) : this(x, y, HexQuadrant.None) {
    }

    public GridPosition(int x, int y, HexQuadrant quadrant) {
      this.X = x;
      this.Y = y;
      this.Quadrant = quadrant;
    }

    /// <summary>
    /// Two positions are equal when X and Y match; Quadrant is not compared.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj != null && this.GetType() == obj.GetType()) {
        GridPosition position = (GridPosition) obj;
        if (this.X == position.X && this.Y == position.Y) {
          return true;
        }
      }
      return false;
    }
  }
}
