/*
 * Describes a wait command as a single instance created on first access to Instance, with two
 * parameters: a wait time defaulting to zero and a cancellable flag defaulting to true. Static
 * helpers read and write both values in a ParameterDictionary by key. The execution type is chosen
 * from the flag, so changing cancellable on a command's parameters changes how that command is
 * run.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Miscellaneous
{
    public class WaitCommandDefinition : CommandDefinition
    {
        private static WaitCommandDefinition _instance;
        public static WaitCommandDefinition Instance => _instance ?? (_instance = new WaitCommandDefinition());
        public override string ID => "CommandExecution.Wait";
        public override string DisplayName => StringTranslator.T("Wait", "Miscellaneous");
        public override string DisplayShortDescription => StringTranslator.T("Pause before executing more commands.", "Miscellaneous");
        public override string DisplayDescription => StringTranslator.T("Pause before executing more commands.", "Miscellaneous");
        public override CommandCategory Category => CommandCategories.Grid3;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // With the defaults, cancellable is true and this returns
            // SynchronousProlongedActivation; setting it false returns
            // SynchronousSingleActivationBlocking. The lookup unboxes, so the stored value must be
            // a bool.
            return GetCancellable(parameters) ? CommandExecutionType.SynchronousProlongedActivation : CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// Const members are bound at compile time, so declaring these after GetExecutionType does
        /// not affect their use there.
        /// </summary>
        private const string WaitTimeParameter = "waittime";
        private const string CancellableParameter = "cancellable";

        public static TimeSpan GetWaitTime(ParameterDictionary parameters)
        {
            return (TimeSpan)parameters[WaitTimeParameter].Value;
        }

        public static void SetWaitTime(ParameterDictionary parameters, TimeSpan value)
        {
            parameters[WaitTimeParameter].Value = value;
        }

        public static bool GetCancellable(ParameterDictionary parameters)
        {
            return (bool)parameters[CancellableParameter].Value;
        }

        public static void SetCancellable(ParameterDictionary parameters, bool value)
        {
            parameters[CancellableParameter].Value = value;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new TimeSpanParameterDefinition(WaitTimeParameter, TimeSpan.FromSeconds(0));
                yield return new BooleanParameterDefinition(CancellableParameter, true);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "wait.wmf";
        }

        private WaitCommandDefinition()
        {
        }
    }
}
