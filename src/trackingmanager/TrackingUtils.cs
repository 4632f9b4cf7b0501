/*
 * Turns a prefixed name into an enum value, with a fallback.
 */
using System;

public static class TrackingUtils
{
	public static T ParseEnum<T>(T item, string trackingPrefix, string item_name)
	{
		try {
			var prefix_name = trackingPrefix + item_name.ToUpper ();
			// Matching ignores case; an unknown name returns the passed item unchanged.
			item = (T)Enum.Parse (typeof(T), prefix_name, true);
		} catch (ArgumentException) {

		}
		return item;
	}
}
