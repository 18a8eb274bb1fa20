namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using System;

	using SyreVan.Drawing;

	/// <summary>
	/// Defines a service that fetches information about a specific culture
	/// </summary>
	public interface ILocaleService
	{
		StringComparer GetStringComparer(string language, bool ignoreCase);

		string GetCultureEncodingName(string languageCode);

		PlatformFlowDirection GetFlowDirection(string language);
	}
}
