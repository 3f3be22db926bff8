/*
 * String constants for device requirement entries, each class pairing a key with its allowed
 * values. Every class except the device type one uses an empty string as its Any value, while
 * device type uses universal.
 */
namespace UnityEditor.iOS.Xcode.LANVANIA
{
	class DeviceTypeRequirement
	{
		public static readonly string Key = "idiom";
		
		public static readonly string Any    = "universal";
		public static readonly string iPhone = "iphone";
		public static readonly string iPad   = "ipad";
		public static readonly string Mac    = "mac";
		public static readonly string iWatch = "watch";
	}
	
	class MemoryRequirement
	{
		public static readonly string Key = "memory";
		
		public static readonly string Any   = string.Empty;
		public static readonly string Mem1GB = "1GB";
		public static readonly string Mem2GB = "2GB";
	}

	class GraphicsRequirement
	{
		public static readonly string Key = "graphics-feature-set";
		
		public static readonly string Any    = string.Empty;
		public static readonly string Metal1v2  = "metal1v2";
		public static readonly string Metal2v2  = "metal2v2";
	}

	class SizeClassRequirement
	{
		/// <summary>
		/// Size class is the only requirement with two keys, height and width, and both share the
		/// value set below.
		/// </summary>
		public static readonly string HeightKey = "height-class";
		public static readonly string WidthKey  = "width-class";
		
		public static readonly string Any     = string.Empty;
		public static readonly string Compact = "compact";
		public static readonly string Regular = "regular";
	}

	class ScaleRequirement
	{
		public static readonly string Key = "scale";
		
		public static readonly string Any     = string.Empty;
		public static readonly string X1 = "1x";
		public static readonly string X2 = "2x";
		public static readonly string X3 = "3x";
	}
}
