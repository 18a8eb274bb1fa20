/*
 * Carries the language, the symbol display flag and the text processor used for speech, either
 * copied from a grid viewer's grid set or given directly. All three are read-only after
 * construction.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
	public class SpeechLanguageOptions
	{
		public SpeechLanguageOptions(IGridViewer gridViewer)
		{
			this.Language = gridViewer.GridSet.Settings.Language;
			this.ShowSymbols = gridViewer.GridSet.Settings.ShowSymbols;
			this.TextProcessor = gridViewer.GridSet.TextProcessor;
		}

		public SpeechLanguageOptions(string language, bool showSymbols, TextProcessor textProcessor)
		{
			this.Language = language;
			this.ShowSymbols = showSymbols;
			this.TextProcessor = textProcessor;
		}

		public string Language { get; }

		public bool ShowSymbols { get; }

		public TextProcessor TextProcessor { get; }
	}
}
