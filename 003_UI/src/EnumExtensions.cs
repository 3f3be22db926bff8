/*
 * Lists and parses enum values with typed results instead of casts from object.
 */
using System;
using System.Linq;

public static class EnumExtensions
{
	/// <summary> GetValues without the Array type </summary>
	public static System.Collections.Generic.IEnumerable<T> GetValues<T> () 
		where T : struct, IComparable, IFormattable, IConvertible
	{
		if( !typeof(T).IsEnum )
			throw new ArgumentException("T must be an enumerated type");

		return Enum.GetValues(typeof(T)).Cast<T>();
	}

	/// <summary> Parse the enum type </summary>
	public static T Parse<T>(int data) 
		where T : struct, IComparable, IFormattable, IConvertible
	{
		// Goes through the number's string form, so a number with no named member still parses to
		// that value.
		return Parse<T>(data.ToString ());
	}

	/// <summary> Parse the enum type </summary>
	public static T Parse<T>(string data) 
		where T : struct, IComparable, IFormattable, IConvertible
	{
		// Names are case-sensitive, and an unknown name throws ArgumentException.
		return (T)(Enum.Parse (typeof(T), data));
	}
}
