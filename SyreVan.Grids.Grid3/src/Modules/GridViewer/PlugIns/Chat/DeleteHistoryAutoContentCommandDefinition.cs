/*
 * Singleton definition of the internal delete-phrase command. It has one integer parameter,
 * "index", which defaults to -1, and static helpers that read and write it.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class DeleteHistoryAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
    {
        private const string ItemIndexParameterKey = "index";

        private static DeleteHistoryAutoContentCommandDefinition _instance;

        public override string ID => "internal.deletephrase";
        /// <summary>
        /// Created on first access. The private constructor makes this the only way to get an
        /// instance.
        /// </summary>
        public static DeleteHistoryAutoContentCommandDefinition Instance => _instance ?? (_instance = new DeleteHistoryAutoContentCommandDefinition());

        /// <summary>
        /// Unboxes the stored value as int. GetCommands sets it to the phrase id, not a list
        /// position.
        /// </summary>
        public static int GetItemIndex(ParameterDictionary parameters) => (int)parameters[ItemIndexParameterKey].Value;

        public static void SetItemIndex(ParameterDictionary parameters, int value) => parameters[ItemIndexParameterKey].Value = value;

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                // -1 remains the value when SetItemIndex is never called.
                yield return new IntParameterDefinition(ItemIndexParameterKey, -1);
            }
        }

        private DeleteHistoryAutoContentCommandDefinition()
        {
        }
    }
}
