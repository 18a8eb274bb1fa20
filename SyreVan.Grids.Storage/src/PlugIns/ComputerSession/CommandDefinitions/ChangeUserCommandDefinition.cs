/*
 * Defines the change-user command, which carries one string parameter holding a user folder path
 * and is reached through a shared instance created on first read. Static helpers read and write
 * that path in a ParameterDictionary under the same key the parameter definition declares. The
 * command requires a change-user target and reports itself as not valid as a grid command.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions
{
    public class ChangeUserCommandDefinition : CommandDefinition
    {
        private static ChangeUserCommandDefinition _instance;

        private ChangeUserCommandDefinition()
        {
        }

        public static ChangeUserCommandDefinition Instance => _instance ?? (_instance = new ChangeUserCommandDefinition());

        /// <summary>
        /// The parameter definition and the get and set helpers share this key; they must match for
        /// the stored path to be found.
        /// </summary>
        private const string UserParameterKey = "userpath";

        public static string GetUserFolderPath(ParameterDictionary paramters)
        {
            return (string) paramters[UserParameterKey].Value;
        }

        public static void SetUserFolderPath(ParameterDictionary parameters, string value)
        {
            parameters[UserParameterKey].Value = value;
        }

        public override string ID => "Settings.ChangeUser";

        public override string DisplayName => StringTranslator.T("Change user", "Settings");

        public override string DisplayDescription => StringTranslator.T("Switch to another Grid user profile.", "Settings");
        public override string DisplayShortDescription => DisplayDescription;

        public override CommandCategory Category => CommandCategories.Grid3;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
            => CommandExecutionType.SynchronousSingleActivationNonBlocking;

        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "change_user.wmf";
        }

        public override CommandRequirement Requirement => CommandRequirement.ChangeUserTarget;

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // Defaults to an empty string, so a newly defined command carries no user path
                // until SetUserFolderPath stores one.
                yield return new StringParameterDefinition(UserParameterKey, string.Empty);
            }
        }

        public override bool IsValidGridCommand => false;
    }
}
