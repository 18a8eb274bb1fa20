/*
 * Builds spoken fallback labels for a grid column, row or block by passing its number and the word
 * translated in the "Grid Editor" context to OrdinalNumberStrings for formatting.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Speech;

public static class FallbackAudioDescriptions
{
	public static string GetFallbackColumnDescription(int column)
	{
		return OrdinalNumberStrings.GetFormattedNumberString(column, StringTranslator.T(@"column", "Grid Editor"));
	}

	public static string GetFallbackRowDescription(int row)
	{
		return OrdinalNumberStrings.GetFormattedNumberString(row, StringTranslator.T(@"row", "Grid Editor"));
	}

	public static string GetFallbackBlockDescription(int block)
	{
		return OrdinalNumberStrings.GetFormattedNumberString(block, StringTranslator.T(@"block", "Grid Editor"));
	}
}
