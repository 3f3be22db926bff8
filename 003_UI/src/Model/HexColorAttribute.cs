/*
 * Attribute that stores a colour as a hex string and parses it into a UnityEngine.Color on first
 * read, caching the result.
 */
using System;

namespace Model {
    [AttributeUsage( AttributeTargets.All,
                     AllowMultiple = false )]
    public sealed class HexColorAttribute : Attribute {
        private readonly string hexColor;
        private UnityEngine.Color? color;

        public HexColorAttribute( string hexColor ) {
            this.hexColor = hexColor;
        }

        public UnityEngine.Color Color {
            get {
                return color == null ? CreateColor() : color.Value;
            }
        }

        private UnityEngine.Color CreateColor()
        {
            // Each pair of hex digits is read in base 16 and divided by 255, so "FF8000" gives 1,
            // about 0.502, and 0, with alpha left at 1. The string must begin with at least six
            // hex digits, or Substring or Convert throws.
            color = new UnityEngine.Color(
                Convert.ToInt32( hexColor.Substring( 0, 2 ), 16 ) / 255f,
                Convert.ToInt32( hexColor.Substring( 2, 2 ), 16 ) / 255f,
                Convert.ToInt32( hexColor.Substring( 4, 2 ), 16 ) / 255f
                );

            return color.Value;
        }
    }
}
