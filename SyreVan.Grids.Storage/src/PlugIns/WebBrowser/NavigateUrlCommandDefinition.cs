/*
 * Defines the command that opens a web page, storing the target address in one string parameter
 * under the "url" key. The parameter definition and the GetUrl and SetUrl accessors share that
 * key, and the value is the empty string until SetUrl stores another one.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class NavigateUrlCommandDefinition : WebBrowserCommandDefinition
    {
        private const string UrlParameterKey = "url";

        private static NavigateUrlCommandDefinition _instance;

        public static NavigateUrlCommandDefinition Instance => _instance ?? (_instance = new NavigateUrlCommandDefinition());

        public static string GetUrl(ParameterDictionary parameters)
        {
            // This is a reference cast, so a null Value comes back as null, while a value that is
            // not a string throws InvalidCastException.
            return (string)parameters[UrlParameterKey].Value;
        }

        public static void SetUrl(ParameterDictionary parameters, string value)
        {
            parameters[UrlParameterKey].Value = value;
        }

        public override string ID => "WebBrowser.NavigateUrl";

        public override string DisplayName => StringTranslator.T("Go to web page", @"Web Browser Navigation Commands");

        /// <summary>
        /// Reuses the full text, so both properties return the same translated string.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Open a web page.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Lower than ReloadCommandDefinition's 6. Category is not overridden, so it comes from
        /// WebBrowserCommandDefinition.
        /// </summary>
        public override int SortIndex => 1;

        /// <summary>
        /// Sealed, so "url" is the only parameter this command declares.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(UrlParameterKey, string.Empty);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"internet.wmf";
        }

        private NavigateUrlCommandDefinition()
        {
        }
    }
}
