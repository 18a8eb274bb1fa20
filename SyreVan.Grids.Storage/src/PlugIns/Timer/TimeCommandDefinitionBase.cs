using SyreVan.Grids.Storage.Grid3.Common;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Base class for timer commands that have minute and second parameters.
    /// </summary>
    public abstract class TimeCommandDefinitionBase : CommandDefinition
    {
        private const string MinutesParameterKey = "m";
        private const string SecondsParameterKey = "s";


        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Timer;

        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #region Parameter definitions

        /// <see cref="CommandDefinition.ParameterDefinitions"/>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(MinutesParameterKey, 1);
                yield return new IntParameterDefinition(SecondsParameterKey, 0);
            }
        }
        #endregion

        #region Helper members


        /// <summary>
        /// Gets the minutes.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static int GetMinutes(ParameterDictionary parameters)
        {
            return (int)parameters[MinutesParameterKey].Value;
        }

        /// <summary>
        /// Sets the minutes.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="value">The value.</param>
        public static void SetMinutes(ParameterDictionary parameters, int value)
        {
            parameters[MinutesParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the seconds.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static int GetSeconds(ParameterDictionary parameters)
        {
            return (int)parameters[SecondsParameterKey].Value;
        }

        /// <summary>
        /// Sets the seconds.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="value">The value.</param>
        public static void SetSeconds(ParameterDictionary parameters, int value)
        {
            parameters[SecondsParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public static TimeSpan GetTime(ParameterDictionary parameters)
        {
            return new TimeSpan(0, GetMinutes(parameters), GetSeconds(parameters));
        }
        #endregion
    }
}
