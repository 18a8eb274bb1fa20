/*
 * Defines the shared web browser Back command: its ID, display texts, sort position and symbol,
 * and it marks the command as one that may auto-repeat. Instance creates the single object on
 * first access and returns it from then on, and the private constructor keeps other code from
 * making more.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class BackCommandDefinition : WebBrowserCommandDefinition
    {
        private static BackCommandDefinition _instance;

        public static BackCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new BackCommandDefinition()); }
        }

        private BackCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "WebBrowser.Back"; }
        }

        public override string DisplayName
        {
            get { return T("Back", "Web Browser Navigation Commands"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return T("Go back to the previous web page.", "Web Browser Navigation Commands"); }
        }

        /// <summary>
        /// One below ForwardCommandDefinition's 4, so Back sorts directly before Forward.
        /// </summary>
        public override int SortIndex => 3;

        public override bool IsValidAutoRepeatCommand
        {
            // Forward, Next and Previous are the other commands here that return true.
            get { return true; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_back.wmf";
        }
    }
}
