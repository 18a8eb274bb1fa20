/*
 * Gives the date commands a shared Clock category and one date-format parameter. Static helpers
 * read and write that parameter's value in a ParameterDictionary under a single key.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Clock
{
    /// <summary>
    /// Abstract base command for the date commands
    /// </summary>
    public abstract class DateCommandDefinitionBase : CommandDefinition
    {
        protected DateCommandDefinitionBase() { }

        #region Overrides of CommandDefinition

        public override CommandCategory Category
        {
            get { return CommandCategories.Clock; }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// ParameterDefinitions, GetDateFormatType and SetDateFormatType all use this constant, so
        /// changing its text changes the key for all three together.
        /// </summary>
        private const string DateFormatTypeParameter = "dateformatyype";

        /// <summary>
        /// Sealed, so every derived date command exposes exactly this one enum parameter, with
        /// FullDate as its default.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<DateFormatType>(DateFormatTypeParameter, DateFormatType.FullDate);
            }
        }

        public static DateFormatType GetDateFormatType(ParameterDictionary parameters)
        {
            // The cast unboxes the value, so the entry must hold a DateFormatType.
            return (DateFormatType)parameters[DateFormatTypeParameter].Value;
        }

        public static void SetDateFormatType(ParameterDictionary parameters, DateFormatType value)
        {
            parameters[DateFormatTypeParameter].Value = value;
        }
        #endregion
    }
}
