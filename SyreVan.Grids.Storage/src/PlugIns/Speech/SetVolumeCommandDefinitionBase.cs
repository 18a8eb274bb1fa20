/*
 * Base for volume-setting indicator commands. It adds one integer parameter keyed "volume" with a
 * default of 50, offers static helpers to read and write it, and reports synchronous non-blocking
 * execution.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public abstract class SetVolumeCommandDefinitionBase : IndicatorCommandDefinition
	{
        private const string VolumeParameterKey = "volume";

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(VolumeParameterKey, 50);
            }
        }

        protected SetVolumeCommandDefinitionBase()
        {
        }

        public static int GetVolume(ParameterDictionary parameters)
        {
            // This is an unboxing cast: the stored value must be a boxed int, and a null or a
            // boxed value of another numeric type throws.
            return (int)parameters[VolumeParameterKey].Value;
        }

        public static void SetVolume(ParameterDictionary parameters, int value)
        {
            parameters[VolumeParameterKey].Value = value;
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Fixed for every subclass and parameter set, unlike the asynchronous result of the
            // other voice commands.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
	}
}
