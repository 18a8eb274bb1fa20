/*
 * Keeps a command's execution type in its "wait" parameter and reports that stored value as the
 * execution type, so each configured command carries its own timing.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns
{
    public abstract class PlayEmbeddedFileCommandDefinitionBase : OpenEmbeddedFileCommandDefinitionBase
    {
        protected const string WaitParameterKey = "wait";

        public static CommandExecutionType GetWait(ParameterDictionary parameters)
        {
           // A Value holding anything other than a CommandExecutionType makes this cast throw
           // InvalidCastException.
           return (CommandExecutionType)parameters[WaitParameterKey].Value;
        }

        public static void SetWait(ParameterDictionary parameters, CommandExecutionType value)
        {
           parameters[WaitParameterKey].Value = value;
        }
        
        /// <summary>
        /// Sealed, so no subclass can replace the parameter-driven result with a fixed value.
        /// </summary>
        public sealed override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return GetWait(parameters);
        }
    }
}
