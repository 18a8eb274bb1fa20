/*
 * Defines the toggle for reading mode, which removes distractions and keeps a page's important
 * text and images. Its On text is "Reading mode" and its Off text is "Normal web page", with an
 * indicator that changes colour while reading mode is on. It adds no parameters and is filed in
 * the view category.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ReadingModeToggleCommandDefinition : ToggleCommandDefinition
    {
        private static ReadingModeToggleCommandDefinition _instance;

        public static ReadingModeToggleCommandDefinition Instance => _instance ?? (_instance = new ReadingModeToggleCommandDefinition());

        public override string ID => "WebBrowser.ReadingMode";

        public override CommandCategory Category => CommandCategories.WebBrowserView;

        public override string DisplayName => StringTranslator.T("Reading mode", "Web Browser");

        public override string DisplayShortDescription => StringTranslator.T("Web browser reading mode.", "Web Browser");

        public override string DisplayDescription => StringTranslator.T("Remove distractions from the web page and display only the important text and images.", "Web Browser");

        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when in reading mode.", "Web Browser");

        public override string OnOptionText => StringTranslator.T("Reading mode", "Web Browser");

        public override string OffOptionText => StringTranslator.T("Normal web page", "Web Browser");

        /// <summary>
        /// Returns two symbol references, page_simple.wmf first and then page_complex.wmf, and the
        /// same two for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"page_simple.wmf";
            yield return @"page_complex.wmf";
        }

        private ReadingModeToggleCommandDefinition()
        {
        }
    }
}
