/*
 * Base for commands that position something by a horizontal and a vertical alignment. It declares
 * two enum parameters, keyed by the constants below and both defaulting to Centre. Static helpers
 * read or write those values in a ParameterDictionary by the same keys. Subclasses inherit a
 * non-blocking single-activation execution type.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Common;

    public abstract class AlignmentCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// The parameter definition and the get and set helpers all use this key, so changing it
        /// here changes all three together.
        /// </summary>
        private const string HorizontalAlignmentParameterKey = "horizontalalignment";

        private const string VerticalAlignmentParameterKey = "verticalalignment";

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        public static HorizontalAlignment GetHorizontalAlignment( ParameterDictionary parameters )
        {
            return (HorizontalAlignment) parameters[HorizontalAlignmentParameterKey].Value;
        }

        public static void SetHorizontalAlignment( ParameterDictionary parameters, HorizontalAlignment value )
        {
            parameters[HorizontalAlignmentParameterKey].Value = value;
        }

        public static VerticalAlignment GetVerticalAlignment( ParameterDictionary parameters )
        {
            return (VerticalAlignment) parameters[VerticalAlignmentParameterKey].Value;
        }

        public static void SetVerticalAlignment( ParameterDictionary parameters, VerticalAlignment value )
        {
            parameters[VerticalAlignmentParameterKey].Value = value;
        }

        /// <summary>
        /// Sealed, so each subclass exposes exactly these two parameters; the iterator builds new
        /// definition objects every time it is enumerated.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<HorizontalAlignment>( HorizontalAlignmentParameterKey, HorizontalAlignment.Centre, null );
                yield return new EnumParameterDefinition<VerticalAlignment>( VerticalAlignmentParameterKey, VerticalAlignment.Centre, null );
            }
        }
    }
}
