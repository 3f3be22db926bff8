using System;
using System.Collections.Generic;
using UnityEngine;

namespace FTUE
{
    /// <summary>
    /// The dark overlay of a tutorial step; the polygons are the cut-outs that show the part of the
    /// screen the step points at.
    /// </summary>
    public sealed class Lightbox : MonoBehaviour
    {
        /// <summary>
        /// One cut-out, its corners in order.
        /// </summary>
        [Serializable]
        public sealed class PolyInfo
        {
            public List<Vector2> points;
        }

        [SerializeField]
        private List<PolyInfo> polygons;

        public void SetPolygons(List<PolyInfo> polygons)
        {
            this.polygons = polygons;
        }
    }
}
