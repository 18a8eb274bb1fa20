/*
 * Treats phone numbers as equal when their local parts match, so "+441234" and "01234" both reduce
 * to "1234" and compare equal. Hashing uses the same local part, which keeps it consistent with
 * Equals.
 */
namespace SyreVan.Grids.Grid3.Framework.Storage;
using System.Collections.Generic;

// https://en.wikipedia.org/wiki/List_of_country_calling_codes

internal class PhoneNumberEqualityComparer : IEqualityComparer<string>
{
	/// <summary>
	/// Prefixes are tried in the listed order against the digits after "+", and the first match
	/// decides how much is stripped.
	/// </summary>
	private static string[] _nonStandardCountryCallingCodes =
	[
		"1",

		"20","27",

		"30","31","32","33","34","36","39",

		"40","41","43","44","45","46","47","48","49",

		"51","52","53","54","55","56","57","58",

		"60", "61", "62", "63", "64", "65", "66",
		"7",

		"81", "82",

		"84", "86",

		"90", "91", "92", "93", "94", "95", "96"
	];


	public static IEqualityComparer<string> GetComparer(string cacheId)
	{
		return cacheId is "Sms" or "Phone" or "Contacts" ? new PhoneNumberEqualityComparer() : null;
	}

	public bool Equals(string x, string y)
	{
		if (x is null || y is null)
			return x == null && y == null;
		if (x == y)
			return true;
		// Different strings match only when exactly one of them starts with "+", so two "+"
		// numbers differing in their prefix never match.
		return (x.StartsWith("+") != y.StartsWith("+")) && GetLocalNumber(x) == GetLocalNumber(y);
	}

	public int GetHashCode(string obj)
	{
		return GetLocalNumber(obj).GetHashCode();
	}

	private string GetLocalNumber(string number)
	{
		// A null stays null. A single leading "0" is dropped, but "00" numbers and a lone "0" are
		// kept as they are.
		if (number is not null)
		{
			// Strips "+" plus a listed prefix, or "+" plus three digits when none is listed; a
			// number no longer than the strip is kept whole.
			if (number.StartsWith("+"))
			{
				var start = number.Substring(1);
				var length = 4;
				foreach (string countryCode in _nonStandardCountryCallingCodes)
				{
					if (start.StartsWith(countryCode))
					{
						length = 1 + countryCode.Length;
						break;
					}
				}

				if (number.Length > length)
					number = number.Substring(length);
			}
			else if (number.StartsWith("0") && !(number.StartsWith("00")) && number.Length > 1)
				number = number.Substring(1);

		}
		return number;
	}
}
