using System;
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace Aiming
{
    /// <summary>
    /// The path of a shot over the hex grid: straight lines that reflect off the side walls until the
    /// bubble touches a board bubble or the ceiling row, then the free cell it snaps into.
    /// </summary>
    public sealed class ShotPath
    {
        /// <summary>
        /// A flying bubble touches a board bubble when their centres come this close, in diameters.
        /// </summary>
        private const float COLLISION_DIAMETERS = 0.8f;

        /// <summary>
        /// Tracing step, in diameters.
        /// </summary>
        private const float STEP_DIAMETERS = 0.05f;

        private const int MAX_STEPS = 20000;

        /// <summary>
        /// The start, each wall bounce, and the cell centre the bubble snaps to.
        /// </summary>
        public readonly List<Vector3> Points = new List<Vector3>();

        /// <summary>
        /// Where the flying bubble first touches the board.
        /// </summary>
        public Vector3 ContactPoint;

        public int CellX = -1;
        public int CellY = -1;

        public bool HasCell { get { return this.CellY >= 0; } }

        public Vector3 HitLocation { get { return BubbleData.GetWorldPosition(this.CellX, this.CellY); } }

        /// <summary>
        /// Traces a shot from origin along direction. occupied(x, y) tells whether a board bubble
        /// holds that cell. The centre of the bubble reflects at half the board width from the
        /// middle (numPerRow diameters wide).
        /// </summary>
        public static ShotPath Trace(Vector3 origin, Vector2 direction, Func<int, int, bool> occupied)
        {
            var config = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles;
            float size = config.size;
            float halfWidth = config.numPerRow * size / 2f;
            float ceiling = BubbleData.GetWorldPosition(0, 0).y;
            float collision = COLLISION_DIAMETERS * size;
            float step = STEP_DIAMETERS * size;

            var path = new ShotPath();
            path.Points.Add(origin);
            if (direction.y <= 0f)
            {
                return path;
            }

            Vector2 dir = direction.normalized;
            Vector2 position = origin;
            for (int i = 0; i < MAX_STEPS; i++)
            {
                position += dir * step;

                if (position.x < -halfWidth || position.x > halfWidth)
                {
                    // Reflect off the wall: mirror the overshoot back inside.
                    float wall = position.x < 0f ? -halfWidth : halfWidth;
                    float back = (position.x - wall) / dir.x;
                    Vector2 bounce = position - dir * back;
                    path.Points.Add(bounce);
                    dir.x = -dir.x;
                    position = bounce + dir * back;
                }

                if (position.y >= ceiling || Touches(position, occupied, collision))
                {
                    path.ContactPoint = position;
                    path.Snap(position, occupied);
                    if (path.HasCell)
                    {
                        path.Points.Add(path.HitLocation);
                    }
                    return path;
                }
            }

            return path;
        }

        /// <summary>
        /// The cell whose centre is nearest the world position (its column may lie off the grid).
        /// </summary>
        public static void WorldToCell(Vector3 position, out int x, out int y)
        {
            var config = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles;
            Vector3 origin = BubbleData.GetWorldPosition(0, 0);
            y = Mathf.Max(0, Mathf.RoundToInt((origin.y - position.y) / Util.MathUtil.GetRowHeight()));
            float shift = (y & 1) * config.size / 2f;
            x = Mathf.RoundToInt((position.x - origin.x - shift) / config.size);
        }

        /// <summary>
        /// A cell is held when the loader's map has a live bubble there. A leaf that is not
        /// invincible is not solid: the shot flies into its cell, and touching it pops it
        /// (LeafObstacle).
        /// </summary>
        public static Func<int, int, bool> Occupancy(LevelLoader loader)
        {
            return (x, y) =>
            {
                BubbleData data;
                return loader.bubbleMap.TryGetValue(BubbleData.GetKey(x, y), out data)
                    && data.model != null && data.model.IsAlive
                    && (data.model.type != BubbleType.Leaf || data.model.IsInvincible);
            };
        }

        private static bool Touches(Vector2 position, Func<int, int, bool> occupied, float collision)
        {
            int cx;
            int cy;
            WorldToCell(position, out cx, out cy);
            for (int y = cy - 1; y <= cy + 1; y++)
            {
                for (int x = cx - 1; x <= cx + 1; x++)
                {
                    if (IsOnGrid(x, y) && occupied(x, y)
                        && ((Vector2)BubbleData.GetWorldPosition(x, y) - position).sqrMagnitude < collision * collision)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the free grid cell nearest the contact point among its cell and the cells around.
        /// </summary>
        private void Snap(Vector2 position, Func<int, int, bool> occupied)
        {
            int cx;
            int cy;
            WorldToCell(position, out cx, out cy);
            float best = float.MaxValue;
            for (int y = cy - 1; y <= cy + 1; y++)
            {
                for (int x = cx - 1; x <= cx + 1; x++)
                {
                    if (!IsOnGrid(x, y) || occupied(x, y))
                    {
                        continue;
                    }

                    float distance = ((Vector2)BubbleData.GetWorldPosition(x, y) - position).sqrMagnitude;
                    if (distance < best)
                    {
                        best = distance;
                        this.CellX = x;
                        this.CellY = y;
                    }
                }
            }
        }

        private static bool IsOnGrid(int x, int y)
        {
            int numPerRow = Util.SingletonBehaviour<GlobalState>.Instance.Config.bubbles.numPerRow;
            return y >= 0 && x >= 0 && x < numPerRow;
        }
    }
}
