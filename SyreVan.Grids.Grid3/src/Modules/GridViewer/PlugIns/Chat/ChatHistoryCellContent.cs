/*
 * Presents one stored phrase as a grid cell. The caption is the phrase text. The image is the best
 * symbol for the phrase content, and only when the grid set shows symbols. PhraseContent is built
 * once on first access and then cached.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services.CommandContext;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Symbols;
using SyreVan.Text.Phrases;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
	internal class ChatHistoryCellContent : CellContentBase
	{
		private readonly Phrase _phrase;
		protected readonly GridSetViewModel _gridSet;
		private TextBase _phraseContent;

		/// <summary>
		/// The setter ignores assigned values, so the caption always follows the phrase.
		/// </summary>
		public override string Caption { get => _phrase.Text; set {} }

        public override ISymbol Image
        {
            // No image when symbols are hidden. Otherwise the best symbol is picked from the
            // lazily built PhraseContent.
            get => !_gridSet.Settings.ShowSymbols ? null : PhraseContent.GetBestSymbol(_gridSet.TextProcessor.Predictor);
            protected set => throw new System.NotSupportedException();
        }

        public int PhraseId => _phrase.Id;

		public TextBase PhraseContent
		{
			get
			{
				// Built once and cached, so a later change to ShowSymbols does not rebuild it.
				if (_phraseContent == null)
				{
					var phrase = _phrase.Content;

					if (_gridSet.Settings.ShowSymbols)
					{
						var symbols = phrase.GetSymbolRuns().ToList();

						// When symbols are shown but the stored content has no symbol runs, or
						// only null symbols, the text is re-parsed with the grid set's text
						// processor so symbols can be found.
						if (!symbols.Any() || symbols.All(x => x.Symbol == null))
						{
							phrase = DocumentController
								.ExtractSignificantChild(TextUtility.CreateDocument(phrase.Text, _gridSet.TextProcessor));
						}
					}

					// Attach trailing space.
					_phraseContent = phrase.AddTrailingSpace();
				}

				return _phraseContent;
			}
		}

		public ChatHistoryCellContent(Phrase phrase, GridSetViewModel gridSet)
		{
			_phrase  = phrase;
			_gridSet = gridSet;
		}
	}
}
