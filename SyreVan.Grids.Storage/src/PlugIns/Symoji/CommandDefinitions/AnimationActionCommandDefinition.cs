using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions
{
    /// <summary>
    /// Displays a symoji animation and sound in the viewer.
    /// </summary>
    public class AnimationActionCommandDefinition : CommandDefinition
    {
        private static AnimationActionCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static AnimationActionCommandDefinition Instance => _instance ?? (_instance = new AnimationActionCommandDefinition());

        private AnimationActionCommandDefinition()
        {
        }

        #region ID
        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Symoji.Action";

        /// <see cref="CommandDefinition.Requirement"/>
        public override CommandRequirement Requirement => CommandRequirement.NonComputerControlGrid;
        #endregion

        #region Description
        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Symoji;

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Symoji", "Symoji");

        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => StringTranslator.T("Display a Symoji animation in the viewer cell and Second Screen.", "Symoji");

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => DisplayShortDescription;

        /// <see cref="CommandDefinition.CellCaption"/>
        public override string CellCaption => string.Empty;
        #endregion

        #region Symbols
        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "symoji.wmf";
        }
        #endregion

        #region Recorded data
        private static string actionIdParameterKey = "Action";
        #endregion

        #region Type
        /// <summary>
        /// Gets the action id from the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static int GetActionId(ParameterDictionary parameters)
        {
            return (int)parameters[actionIdParameterKey].Value;
        }

        /// <summary>
        /// Sets the action id parameter.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="value">The value.</param>
        public static void SetActionId(ParameterDictionary parameters, int value)
        {
            parameters[actionIdParameterKey].Value = value;
        }

        /// <see cref="CommandDefinition.ParameterDefinitions"/>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(actionIdParameterKey, 1);
            }
        }

        /// <see cref="CommandDefinition.IsValidAutoRepeatCommand" />
        public override bool IsValidAutoRepeatCommand => true;

        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        #endregion
    }
}
