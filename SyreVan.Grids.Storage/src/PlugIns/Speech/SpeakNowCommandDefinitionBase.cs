/*
 * Base for commands that speak immediately. It fixes the parameter list to a wait setting and a
 * use-auditory-voice flag, followed by whatever subclasses add. It provides static accessors for
 * both values and takes the execution type from the stored wait value, so each configured command
 * can choose how it runs.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
	public abstract class SpeakNowCommandDefinitionBase : CommandDefinition
	{
        /// <summary>
        /// Protected so subclasses can reach the same parameter keys.
        /// </summary>
        protected const string UseAuditoryVoiceParameterKey = "useauditoryvoice";
        protected const string WaitParameterKey = "wait";


        public static CommandExecutionType GetWait(ParameterDictionary parameters)
        {
            // The stored value must unbox to CommandExecutionType, or the cast throws.
            return (CommandExecutionType)parameters[WaitParameterKey].Value;
        }

        public static void SetWait(ParameterDictionary parameters, CommandExecutionType value)
        {
            parameters[WaitParameterKey].Value = value;
        }

        public static bool GetUseAuditoryVoice(ParameterDictionary parameters)
        {
            return (bool)parameters[UseAuditoryVoiceParameterKey].Value;
        }

        public static void SetUseAuditoryVoice(ParameterDictionary parameters, bool value)
        {
            parameters[UseAuditoryVoiceParameterKey].Value = value;
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Follows the wait parameter rather than returning a fixed value. With the default
            // SynchronousSingleActivationNonBlocking, a command left unchanged runs that way.
            return GetWait(parameters);
        }

        /// <summary>
        /// Sealed, so the wait and auditory-voice entries always come first and subclasses can only
        /// append through AdditionalParameterDefinitions.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new WaitParameterDefinition(WaitParameterKey, CommandExecutionType.SynchronousSingleActivationNonBlocking);
                yield return new BooleanParameterDefinition(UseAuditoryVoiceParameterKey, false);

                // Read lazily, each time ParameterDefinitions is enumerated.
                foreach (ParameterDefinition def in this.AdditionalParameterDefinitions)
                {
                    yield return def;
                }
            }
        }

        public virtual IEnumerable<ParameterDefinition> AdditionalParameterDefinitions
        {
            get
            {
                // Empty by default, which leaves exactly the two fixed parameters.
                return Enumerable.Empty<ParameterDefinition>();
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.WorkspaceActions;
            }
        }

        protected SpeakNowCommandDefinitionBase()
        {
        }
    }
}
