/*
 * Defines the only command definition for deleting an auto-content word. It has one integer
 * parameter that holds the item's index. GetItemIndex and SetItemIndex read and write that value
 * in a command's ParameterDictionary, using the same key the definition declares.
 */
using System.Collections.Generic;

using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    public class DeleteWordAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
    {
        private const string ItemIndexParameterKey = "index";

        public override string ID => "internal.deleteautocontent";

        private static DeleteWordAutoContentCommandDefinition _instance;
        /// <summary>
        /// Created on first access and returned on every later access; the private constructor
        /// leaves this as the only way to get an instance.
        /// </summary>
        public static DeleteWordAutoContentCommandDefinition Instance => _instance ?? (_instance = new DeleteWordAutoContentCommandDefinition());

        public static int GetItemIndex(ParameterDictionary parameters)
        {
            return (int)parameters[ItemIndexParameterKey].Value;
        }
        public static void SetItemIndex(ParameterDictionary parameters, int value)
        {
            parameters[ItemIndexParameterKey].Value = value;
        }

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                // The second argument, -1, is the declared default index until SetItemIndex stores
                // a real position.
                yield return new IntParameterDefinition(ItemIndexParameterKey, -1);
            }
        }

        private DeleteWordAutoContentCommandDefinition()
        {}
    }
}
