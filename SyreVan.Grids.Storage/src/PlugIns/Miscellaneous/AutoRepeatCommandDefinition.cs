/*
 * Describes a repeat command as a single instance, created on first access to Instance and reused
 * afterwards. It declares three parameters: a repeat count defaulting to 3, a gap defaulting to
 * one second, and a nested command collection defaulting to null. Static helpers read or write
 * each value in a caller's ParameterDictionary under the same keys those definitions use. The
 * execution type is fixed at SynchronousProlongedActivation whatever the parameters hold, and one
 * symbol picture name is reported.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Miscellaneous
{
    public class AutoRepeatCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// These keys tie the accessors below to the definitions in ParameterDefinitions; renaming
        /// one without the other would make a getter look up a key that no definition declares.
        /// </summary>
        private const string RepeatCountParameter = "repeatcount";
        private const string RepeatGapParameter = "repeatgap";
        private const string CommandsParameter = "commands";
        private static AutoRepeatCommandDefinition _instance;
        public static AutoRepeatCommandDefinition Instance => _instance ?? (_instance = new AutoRepeatCommandDefinition());
        public override string ID => "CommandExecution.AutoRepeat";
        public override string DisplayName => StringTranslator.T("Repeat", "Miscellaneous");
        public override string DisplayShortDescription => StringTranslator.T("Repeat a group of commands until the user stops the repeat.", "Miscellaneous");
        public override string DisplayDescription => StringTranslator.T("Repeat a group of commands a number of times, or until the user stops the repeat.", "Miscellaneous");
        public override CommandCategory Category => CommandCategories.Grid3;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        /// <summary>
        /// The cast unboxes the stored object, so the value must be a boxed int; a null or another
        /// numeric type such as a boxed long throws rather than converting.
        /// </summary>
        public static int GetRepeatCount(ParameterDictionary parameters)
        {
            return (int)parameters[RepeatCountParameter].Value;
        }

        public static void SetRepeatCount(ParameterDictionary parameters, int value)
        {
            parameters[RepeatCountParameter].Value = value;
        }

        public static TimeSpan GetRepeatGap(ParameterDictionary parameters)
        {
            return (TimeSpan)parameters[RepeatGapParameter].Value;
        }

        public static void SetRepeatGap(ParameterDictionary parameters, TimeSpan value)
        {
            parameters[RepeatGapParameter].Value = value;
        }

        /// <summary>
        /// Unlike the value-type getters, a null value passes through this reference cast; since
        /// null is the declared default, this returns null until a collection is set.
        /// </summary>
        public static CommandCollection GetCommands(ParameterDictionary parameters)
        {
            return (CommandCollection)parameters[CommandsParameter].Value;
        }

        public static void SetCommands(ParameterDictionary parameters, CommandCollection value)
        {
            parameters[CommandsParameter].Value = value;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(RepeatCountParameter, 3);
                yield return new TimeSpanParameterDefinition(RepeatGapParameter, TimeSpan.FromSeconds(1));
                yield return new CommandCollectionParameterDefinition(CommandsParameter, null);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "repeat.wmf";
        }

        /// <summary>
        /// Private so the only instance comes from Instance.
        /// </summary>
        private AutoRepeatCommandDefinition()
        {
        }
    }
}
