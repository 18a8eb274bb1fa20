/*
 * Turns a 1-based count and a noun into a translated ordinal phrase, so 3 and "row" fill the
 * translation of "3rd {0}" to give "3rd row". The 50 format strings are built by CreateOrdinalList
 * on first use, cached in a static list, and looked up by the count minus one.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
	public static class OrdinalNumberStrings
	{
		/// <summary>
		/// Matches the 50 entries CreateOrdinalList returns, so a count above it has no format
		/// string.
		/// </summary>
		public const int MaxOrdinalNumberStrings = 50;

		/// <summary>
		/// Stays null until the first GetFormattedNumberString call fills it. The translations are
		/// therefore taken once and reused for the rest of the process.
		/// </summary>
		private static List<string> _numberStrings;

		/// <summary>
		/// Valid values run from 1 to 50: value 1 reads index 0 and value 50 reads index 49. A
		/// value of 0, a negative value, or 51 and above makes the list indexer throw
		/// ArgumentOutOfRangeException. str takes the place of the {0} placeholder.
		/// </summary>
		public static string GetFormattedNumberString(this int value, string str)
		{
			if (_numberStrings == null)
			{
				_numberStrings = CreateOrdinalList();
			}
			return string.Format(_numberStrings[value - 1], str);
		}

		/// <summary>
		/// Each entry is an English ordinal with a {0} placeholder for the noun, passed through
		/// StringTranslator.T with the same "Ordinal Numbers" second argument. The entries must
		/// stay in order from 1 to 50, because lookup is by position.
		/// </summary>
		private static List<string> CreateOrdinalList()
		{
			return new List<string>
			{
				StringTranslator.T("1st {0}", "Ordinal Numbers"),
				StringTranslator.T("2nd {0}", "Ordinal Numbers"),
				StringTranslator.T("3rd {0}", "Ordinal Numbers"),
				StringTranslator.T("4th {0}", "Ordinal Numbers"),
				StringTranslator.T("5th {0}", "Ordinal Numbers"),
				StringTranslator.T("6th {0}", "Ordinal Numbers"),
				StringTranslator.T("7th {0}", "Ordinal Numbers"),
				StringTranslator.T("8th {0}", "Ordinal Numbers"),
				StringTranslator.T("9th {0}", "Ordinal Numbers"),
				StringTranslator.T("10th {0}", "Ordinal Numbers"),
				StringTranslator.T("11th {0}", "Ordinal Numbers"),
				StringTranslator.T("12th {0}", "Ordinal Numbers"),
				StringTranslator.T("13th {0}", "Ordinal Numbers"),
				StringTranslator.T("14th {0}", "Ordinal Numbers"),
				StringTranslator.T("15th {0}", "Ordinal Numbers"),
				StringTranslator.T("16th {0}", "Ordinal Numbers"),
				StringTranslator.T("17th {0}", "Ordinal Numbers"),
				StringTranslator.T("18th {0}", "Ordinal Numbers"),
				StringTranslator.T("19th {0}", "Ordinal Numbers"),
				StringTranslator.T("20th {0}", "Ordinal Numbers"),
				StringTranslator.T("21st {0}", "Ordinal Numbers"),
				StringTranslator.T("22nd {0}", "Ordinal Numbers"),
				StringTranslator.T("23rd {0}", "Ordinal Numbers"),
				StringTranslator.T("24th {0}", "Ordinal Numbers"),
				StringTranslator.T("25th {0}", "Ordinal Numbers"),
				StringTranslator.T("26th {0}", "Ordinal Numbers"),
				StringTranslator.T("27th {0}", "Ordinal Numbers"),
				StringTranslator.T("28th {0}", "Ordinal Numbers"),
				StringTranslator.T("29th {0}", "Ordinal Numbers"),
				StringTranslator.T("30th {0}", "Ordinal Numbers"),
				StringTranslator.T("31st {0}", "Ordinal Numbers"),
				StringTranslator.T("32nd {0}", "Ordinal Numbers"),
				StringTranslator.T("33rd {0}", "Ordinal Numbers"),
				StringTranslator.T("34th {0}", "Ordinal Numbers"),
				StringTranslator.T("35th {0}", "Ordinal Numbers"),
				StringTranslator.T("36th {0}", "Ordinal Numbers"),
				StringTranslator.T("37th {0}", "Ordinal Numbers"),
				StringTranslator.T("38th {0}", "Ordinal Numbers"),
				StringTranslator.T("39th {0}", "Ordinal Numbers"),
				StringTranslator.T("40th {0}", "Ordinal Numbers"),
				StringTranslator.T("41st {0}", "Ordinal Numbers"),
				StringTranslator.T("42nd {0}", "Ordinal Numbers"),
				StringTranslator.T("43rd {0}", "Ordinal Numbers"),
				StringTranslator.T("44th {0}", "Ordinal Numbers"),
				StringTranslator.T("45th {0}", "Ordinal Numbers"),
				StringTranslator.T("46th {0}", "Ordinal Numbers"),
				StringTranslator.T("47th {0}", "Ordinal Numbers"),
				StringTranslator.T("48th {0}", "Ordinal Numbers"),
				StringTranslator.T("49th {0}", "Ordinal Numbers"),
				StringTranslator.T("50th {0}", "Ordinal Numbers")
			};
		}
	}
}
