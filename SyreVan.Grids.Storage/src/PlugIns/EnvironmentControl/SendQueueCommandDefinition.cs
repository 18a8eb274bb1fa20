using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    ///     The send queue <see cref="Command"/>.
    /// </summary>
    public class SendQueueCommandDefinition : IndicatorCommandDefinition
    {
        private static SendQueueCommandDefinition _instance;

        /// <summary>
        ///     The sole instance of the send queue <see cref="Command"/>.
        /// </summary>
        public static SendQueueCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new SendQueueCommandDefinition()); }
        }

        /// <summary>
        ///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"EnvironmentControl.SendQueue"</c>.
        /// </summary>
        public override string ID
        {
            get
            {
                return EnvironmentControlConstants.SendQueueCommandId;
            }
        }

        /// <summary>
        ///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Send queue"</c> and the term should be translatable.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Send queue", "Environment Control");
            }
        }

        /// <summary>
        ///     A short description of the command's behaviour the user.  The short description for this command is <c>"Send environment control queue."</c> and the term should be translatable.
        /// </summary>
        public override string DisplayShortDescription
        {
            get
            {
                return StringTranslator.T("Send environment control queue.", "Environment Control");
            }
        }

        /// <summary>
        ///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Send the actions queued in the environment control actions queue."</c> and the term should be translatable.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Send the actions queued in the environment control actions queue.", "Environment Control");
            }
        }

        /// <summary>
        ///     The command's category.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.EnvironmentControlQueue; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "play.wmf";
        }

        private SendQueueCommandDefinition()
        {
        }

        ///<summary>
        ///	A fuller description of the command's behaviour for the user when the command is used in a <see cref="LiveCell"/>, usually used in a tooltip or wizard.  The full description for this command is <c>"Change colour when transmitting."</c> and the term should be translatable.
        ///</summary>
        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour when transmitting.", "Environment Control"); }
        }
    }
}
