/*
 * Defines the shared web browser Forward command: its ID, display texts, sort position and symbol,
 * and it lets the command auto-repeat. Instance creates the only object on first access and hands
 * back that same object afterwards.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ForwardCommandDefinition : WebBrowserCommandDefinition
    {
        private static ForwardCommandDefinition _instance;

        public static ForwardCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new ForwardCommandDefinition()); }
        }

        private ForwardCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "WebBrowser.Forward"; }
        }

        public override string DisplayName
        {
            get { return T("Forwards", "Web Browser Navigation Commands"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return T("Go forward to the next web page.", "Web Browser Navigation Commands"); }
        }

        /// <summary>
        /// One above BackCommandDefinition's 3, so Forward sorts right after Back.
        /// </summary>
        public override int SortIndex => 4;

        public override bool IsValidAutoRepeatCommand
        {
            // Allows the command to repeat automatically, as Back does.
            get { return true; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is unused; every language gets this symbol.
            yield return "jump_forwards.wmf";
        }
    }
}
