/*
 * Defines the web page title live cell as one shared definition. It gives the subtype key
 * "WebBrowser.PageTitle", translated texts, the WebBrowser category and a window symbol, and it
 * asks for a wide thumbnail. Its caption cannot be edited, and the private constructor makes
 * Instance the only object of this type.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.LiveCells
{
    public class PageTitleLiveCellInfo : LiveCellInfoDefinitionBase
    {
        public static readonly PageTitleLiveCellInfo Instance = new PageTitleLiveCellInfo();

        private PageTitleLiveCellInfo() { }

        public override string CellSubType => "WebBrowser.PageTitle";

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T(
                    "Web page title",
                    "Web Browser");
            }
        }

        public override string ShortDescription
        {
            get
            {
                return StringTranslator.T(
                    "Shows the title of the current web page.",
                    "Web Browser");
            }
        }

        public override string LongDescription
        {
            get
            {
                return StringTranslator.T(
                    "Shows the title of the current web page.  This can be used alongside the Web browser cell.",
                    "Web Browser");
            }
        }

        public override CommandCategory Category => CommandCategories.WebBrowser;

        /// <summary>
        /// Reports true, so this cell asks for a wide thumbnail.
        /// </summary>
        public override bool HasWideThumbnail => true;

        public override ISymbol Image => new LibrarySymbol("[GRID3X]window.wmf");
        /// <summary>
        /// Reports false, so the caption of this cell is not editable.
        /// </summary>
        public override bool IsCaptionEditable => false;
    }
}
