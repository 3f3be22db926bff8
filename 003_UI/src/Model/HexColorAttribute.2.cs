/*
 * Attribute that turns a six-digit hex string into a Unity color, building the color on first
 * read.
 */
using System;
using UnityEngine;
namespace Model
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class HexColorAttribute : Attribute
	{
		private readonly string hexColor;

		private Color? color;

		public Color Color
		{
			get
			{
				// Once the first read has stored the color, later reads skip parsing.
				return (!color.HasValue) ? CreateColor() : color.Value;
			}
		}

		public HexColorAttribute(string hexColor)
		{
			this.hexColor = hexColor;
		}

		private Color CreateColor()
		{
			// Reads the first six characters as RR, GG and BB pairs, each divided by 255. For
			// example, "FF8000" gives (1, 0.502, 0), and alpha is 1.
			color = new Color((float)Convert.ToInt32(hexColor.Substring(0, 2), 16) / 255f, (float)Convert.ToInt32(hexColor.Substring(2, 2), 16) / 255f, (float)Convert.ToInt32(hexColor.Substring(4, 2), 16) / 255f);
			return color.Value;
		}
	}
}
