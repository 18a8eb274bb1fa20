/*
 * Base for commands that send environment control actions, built on RepeatCommandDefinition with
 * TransmitterCommandType as the chosen behaviour. It puts a queue image and a cancellable flag
 * (default true) first in the parameter list, then appends whatever TransmitParameterDefinitions a
 * subclass adds. GetExecutionType combines the chosen command type, the subclass's supported types
 * and the cancellable flag to decide how the runtime activates the command. Static getters and
 * setters read and write the two parameters by key.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    public abstract class TransmitCommandDefinitionBase : RepeatCommandDefinition<TransmitterCommandType>
    {
        private const string QueueImageParameter = "queueimage";
        private const string CancellableParameter = "cancellable";

        /// <summary>
        /// Abstract; TransmitterCommandDefinitionBase answers with the first of its symbols.
        /// </summary>
        public abstract ISymbol GetDefaultQueueSymbol(ParameterDictionary parameters);


        public abstract IEnumerable<TransmitterCommandType> GetSupportedCommandTypes(ParameterDictionary parameters);

        protected sealed override IEnumerable<ParameterDefinition> RepeatParameterDefinitions
        {
            get
            {
                yield return new GridImageParameterDefinition(QueueImageParameter);
                yield return new BooleanParameterDefinition(CancellableParameter, true);
                // Subclass parameters always come after the two fixed ones.
                foreach (ParameterDefinition parameterDefinition in TransmitParameterDefinitions)
                    yield return parameterDefinition;
            }
        }

        protected virtual IEnumerable<ParameterDefinition> TransmitParameterDefinitions
        {
            get { return Enumerable.Empty<ParameterDefinition>(); }
        }

        public TransmitCommandDefinitionBase()
        {
        }

        ///<summary>
        ///	A fuller description of the command's behaviour for the user when the command is used in a <see cref="LiveCell"/>, usually used in a tooltip or wizard.  The full description for this command is <c>"Change colour when transmitting."</c> and the term should be translatable.
        ///</summary>
        public override string DisplayIndicatorDescription
        {
            get { return Translation.StringTranslator.T("Change colour when transmitting.", "Environment Control"); }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            TransmitterCommandType commandType = GetCommandType(parameters);
            // AddToQueue is always accepted; any other type the subclass does not list falls back
            // to SinglePress. E.g. a HoldDown command on a transmitter whose list holds only
            // SinglePress runs as SinglePress.
            if (commandType != TransmitterCommandType.AddToQueue &&
                !GetSupportedCommandTypes(parameters).Contains(commandType))
                commandType = TransmitterCommandType.SinglePress;

            switch (commandType)
            {
                case TransmitterCommandType.AddToQueue:
                    return CommandExecutionType.SynchronousSingleActivationBlocking;

                case TransmitterCommandType.SinglePress:
                    // With cancellable true (the default) a single press runs as a prolonged
                    // activation; with false it blocks as a single activation, the same as
                    // AddToQueue.
                    return GetCancellable(parameters)
                        ? CommandExecutionType.SynchronousProlongedActivation
                        : CommandExecutionType.SynchronousSingleActivationBlocking;

                case TransmitterCommandType.RepeatedPress:
                case TransmitterCommandType.HoldDown:
                    return CommandExecutionType.SynchronousProlongedActivation;

                default:
                    // Reached only for a TransmitterCommandType value not handled above.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public static GridImage GetQueueImage(ParameterDictionary parameters)
        {
            // Casts the stored value, so the entry under this key must hold a GridImage or null;
            // GetCancellable likewise needs a bool value.
            return (GridImage)parameters[QueueImageParameter].Value;
        }

        public static void SetQueueImage(ParameterDictionary parameters, GridImage value)
        {
            parameters[QueueImageParameter].Value = value;
        }

        public static bool GetCancellable(ParameterDictionary parameters)
        {
            return (bool)parameters[CancellableParameter].Value;
        }

        public static void SetCancellable(ParameterDictionary parameters, bool value)
        {
            parameters[CancellableParameter].Value = value;
        }
    }
}
