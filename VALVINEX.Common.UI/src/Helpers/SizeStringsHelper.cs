/*
 * Formats byte counts as GB, MB, KB or Bytes strings with one truncated tenth digit and a fixed
 * comma separator. It also pulls an upper-case file extension from a name after stripping
 * characters that are illegal in paths, and formats a TimeSpan as hh:mm:ss.
 */
using System;
using System.Globalization;
using System.IO;

namespace VALVINEX.Common.UI.Helpers
{
	public static class SizeStringsHelper
	{
		/// <summary>
		/// Stripped by RemoveForbiddenSymbols before Path.GetExtension runs.
		/// </summary>
		public static readonly char[] InvalidCharacters = {
		'<',
		'>',
		':',
		'"',
		'/',
		'\\',
		'|',
		'?',
		'*'
	};

		public static readonly char[] InvalidCharactersExceptFolderSeparator = {
		'<',
		'>',
		':',
		'"',
		'/',
		'|',
		'?',
		'*'
	};

		/// <summary>
		/// 1,073,741,824 still fits in an int.
		/// </summary>
		public const int bytesInGb = 1024 * 1024 * 1024;
		public const int bytesInMb = 1024 * 1024;
		public const int bytesInKb = 1024;

		/// <summary>
		/// Create size string for size in bytes
		/// </summary>
		/// <param name="bytesCount">Count of bytes</param>
		/// <param name="trim">if true then fraction part of size removed if fraction is zero</param>
		/// <returns>Size of string. Example: 10.5 GB</returns>
		public static string CreateSizeString(long bytesCount, bool trim = false)
		{
			// Units are tried from largest to smallest. Example: 1,610,612,736 bytes leaves a
			// remainder of 536,870,912, times 10 over 1,073,741,824 gives 5, so "1,5 GB". The
			// tenth is truncated, not rounded.
			int fractionalPartInTenths = 0;

			if (bytesCount >= bytesInGb)
			{
				int gbCount = (int)(bytesCount / bytesInGb);
				bytesCount %= bytesInGb;
				fractionalPartInTenths = (int)(bytesCount * 10 / bytesInGb);
				if (trim && fractionalPartInTenths == 0)
					return string.Format("{0} GB", gbCount);
				return string.Format("{0},{1} GB", gbCount, fractionalPartInTenths);
			}

			if (bytesCount >= bytesInMb)
			{
				int mbCount = (int)(bytesCount / bytesInMb);
				bytesCount %= bytesInMb;
				fractionalPartInTenths = (int)(bytesCount * 10 / bytesInMb);
				if (trim && fractionalPartInTenths == 0)
					return string.Format("{0} MB", mbCount);
				return string.Format("{0},{1} MB", mbCount, fractionalPartInTenths);
			}

			if (bytesCount >= bytesInKb)
			{
				int kbCount = (int)(bytesCount / bytesInKb);
				bytesCount %= bytesInKb;
				fractionalPartInTenths = (int)(bytesCount * 10 / bytesInKb);
				// With trim, exactly 1024 bytes gives "1 KB"; without it, "1,0 KB".
				if (trim && fractionalPartInTenths == 0)
					return string.Format("{0} KB", kbCount);
				return string.Format("{0},{1} KB", kbCount, fractionalPartInTenths);
			}

			// Counts under 1024, including negatives, are printed unchanged.
			return string.Format("{0} Bytes", bytesCount);
		}

		/// <summary>
		/// Return extencion for file name or message if extension is unknown or an error
		/// </summary>
		/// <param name="name">file name</param>
		/// <returns>extencion</returns>
		public static string GetExtension(string name, string unknownTypeName)
		{
			// A null or empty name gives an empty string. A missing extension or any exception
			// gives unknownTypeName instead.
			try {
				if (string.IsNullOrEmpty(name))
					return string.Empty;
				// Example: "report.final.pdf" gives "PDF", and "notes" gives unknownTypeName.
				string extension = Path.GetExtension(RemoveForbiddenSymbols(name)).Replace(".", string.Empty).ToUpper();
				return !string.IsNullOrEmpty(extension) ? extension : unknownTypeName;
			}
			catch {
				return unknownTypeName;
			}
		}

		private static string RemoveForbiddenSymbols(string name)
		{
			int pos;
			// Each pass removes the first bad character and rescans, so "a<b>.txt" becomes
			// "ab.txt".
			while ((pos = name.IndexOfAny(InvalidCharacters)) != -1)
			{
				name = name.Remove(pos, 1);
			}

			return name;
		}

		public static string CreateShortTimeSpanString(TimeSpan period)
		{
			// Only the Hours component is used, so whole days drop out: 1 day 2:03:04 becomes
			// "02:03:04".
			return  period.Hours.ToString("D2", CultureInfo.InvariantCulture) + ":"+
					period.Minutes.ToString("D2", CultureInfo.InvariantCulture) +":"+
					period.Seconds.ToString("D2", CultureInfo.InvariantCulture);
		}
	}
}
