/*
 * Defines the only command definition for inserting an auto-content word. It declares two
 * parameters, an integer item index and an AddToWordListAction. The static getters and setters
 * read and write these values in a command's ParameterDictionary by the keys declared in
 * IndicatorParameterDefinitions, so the casts in the getters match the declared parameter types.
 */
using System.Collections.Generic;

using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
    public class InsertWordAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
    {
        private const string ItemIndexParameterKey = "index";
        private const string ActionParameterKey = "action";

        public override string ID => "internal.insertautocontent";

        private static InsertWordAutoContentCommandDefinition _instance;
        /// <summary>
        /// Built lazily on first access; the private constructor leaves this as the only way to get
        /// an instance.
        /// </summary>
        public static InsertWordAutoContentCommandDefinition Instance => _instance ?? (_instance = new InsertWordAutoContentCommandDefinition());

        public static int GetItemIndex(ParameterDictionary parameters)
        {
            return (int)parameters[ItemIndexParameterKey].Value;
        }
        public static void SetItemIndex(ParameterDictionary parameters, int value)
        {
            parameters[ItemIndexParameterKey].Value = value;
        }

        public static AddToWordListAction GetAction(ParameterDictionary parameters)
        {
            return (AddToWordListAction)parameters[ActionParameterKey].Value;
        }

        public static void SetAction(ParameterDictionary parameters, AddToWordListAction value)
        {
            parameters[ActionParameterKey].Value = value;
        }

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(ItemIndexParameterKey, -1);
                // The declared defaults are -1 for the index and Add for the action.
                yield return new EnumParameterDefinition<AddToWordListAction>(ActionParameterKey, AddToWordListAction.Add);
            }
        }

        private InsertWordAutoContentCommandDefinition()
        {}
    }
}
