/*
 * Adds a Contains that takes a StringComparison; a null source gives false.
 */
using System;

namespace VALVINEX.Common.UI.Helpers
{
	public static class StringExtensions
	{
		public static bool Contains(this string source, string toCheck, StringComparison comp)
		{
			// A null source makes the lifted comparison null >= 0, which is false.
			return source?.IndexOf(toCheck, comp) >= 0;
		}
	}
}
