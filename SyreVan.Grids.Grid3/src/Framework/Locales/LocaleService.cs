/*
 * Answers each question from the .NET culture named by the language code, and falls back to the
 * invariant culture.
 */
namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using System;
	using System.Globalization;
	using System.Text;
	using SyreVan.Drawing;

	/// <summary>The computer's rules for a language: how its words sort and compare, its old text encoding and its writing direction.</summary>
	public sealed class LocaleService : ILocaleService
	{
		static LocaleService()
		{
			// Registers the code-page encodings so that GetEncoding can return ANSI code pages
			// such as 1252 on .NET Core and later.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public StringComparer GetStringComparer(string language, bool ignoreCase)
		{
			return StringComparer.Create(GetCulture(language), ignoreCase);
		}

		public string GetCultureEncodingName(string languageCode)
		{
			return Encoding.GetEncoding(GetCulture(languageCode).TextInfo.ANSICodePage).WebName;
		}

		public PlatformFlowDirection GetFlowDirection(string language)
		{
			return GetCulture(language).TextInfo.IsRightToLeft ? PlatformFlowDirection.RightToLeft : PlatformFlowDirection.LeftToRight;
		}

		private static CultureInfo GetCulture(string language)
		{
			try
			{
				// A null or empty name and a name the runtime does not know both give the
				// invariant culture, so callers never see a CultureNotFoundException.
				return string.IsNullOrEmpty(language) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(language);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}
	}
}
