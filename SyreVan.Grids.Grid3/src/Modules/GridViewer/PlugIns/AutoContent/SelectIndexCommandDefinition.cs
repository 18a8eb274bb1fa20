/*
 * Page command with the ID "autocontent_selectindex" and one integer parameter "page" that
 * defaults to 0, reached through a single shared instance created on first use. GetPage and
 * SetPage read and write that parameter in a parameter dictionary. The command prevents
 * self-closing and reports no symbol references in any language.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class SelectIndexCommandDefinition : AutoContentPageCommandDefinitionBase
    {
        public override string ID => "autocontent_selectindex";
        
        private const string PageParameterKey = "page";

        private static SelectIndexCommandDefinition _instance;
        
        public static SelectIndexCommandDefinition Instance => _instance ??= new SelectIndexCommandDefinition();

        protected sealed override IEnumerable<ParameterDefinition> PageParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(PageParameterKey, 0);
            }
        }

        public override bool PreventSelfClosing => true;
        
        /// <summary>
        /// The value is unboxed straight to int, so the dictionary must hold a "page" entry whose
        /// value is an int; anything else throws.
        /// </summary>
        public static int GetPage(ParameterDictionary parameters)
        {
            return (int)parameters[PageParameterKey].Value;
        }

        public static void SetPage(ParameterDictionary parameters, int value)
        {
            parameters[PageParameterKey].Value = value;
        }

        /// <summary>
        /// The result is always empty, whatever the language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            return Enumerable.Empty<string>();
        }
    }
}
