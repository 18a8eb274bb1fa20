/*
 * Defines the hidden, obsolete command that lets the user choose a glide angle with a rotating
 * line. It has one enum parameter that selects clockwise or anticlockwise rotation.
 * ParameterDefinitions declares that parameter under the "direction" key with Clockwise as the
 * default. The static GetDirection and SetDirection read and write the same entry in a
 * ParameterDictionary.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    /// <summary>
    /// The false argument marks uses of this class as obsolete without making them build errors.
    /// </summary>
    [Obsolete("Replaced by StartRotationWithDirection", false)]
    public class ChangeMouseAngleCommandDefinition : CommandDefinition
    {
        private static ChangeMouseAngleCommandDefinition _instance;
        /// <summary>
        /// The parameter definition and both accessors share this key, so they address the same
        /// entry.
        /// </summary>
        private const string DirectionParameterKey = "direction";

        /// <summary>
        /// False hides this command from the command browser.
        /// </summary>
        public override bool IsDisplayedInBrowser => false;

        public static ChangeMouseAngleCommandDefinition Instance => _instance ?? (_instance = new ChangeMouseAngleCommandDefinition());

        public override string ID => "ComputerControl.ChangeMouseAngle";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Select glide angle", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Choose the angle for glide.", "Computer Control Short Descriptions");

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Use a rotating line to allow the user to select the angle for gliding the mouse pointer across the screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        /// <summary>
        /// Returns prolonged activation whatever the parameters, the same type
        /// GlideMouseCommandDefinition returns.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        public static RotationalDirection GetDirection(ParameterDictionary parameters)
        {
            // Unboxes Value, so the entry must hold a RotationalDirection, and a null Value throws
            // NullReferenceException.
            return (RotationalDirection)parameters[DirectionParameterKey].Value;
        }

        public static void SetDirection(ParameterDictionary parameters, RotationalDirection value)
        {
            parameters[DirectionParameterKey].Value = value;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The default of Clockwise applies when a parameter set is built from this
                // definition.
                yield return new EnumParameterDefinition<RotationalDirection>(DirectionParameterKey, RotationalDirection.Clockwise);
            }
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One icon for each rotation direction, and the language argument is not used.
            yield return "glide_radar_clockwise.wmf";
            yield return "glide_radar_anticlockwise.wmf";
        }

        private ChangeMouseAngleCommandDefinition()
        {
        }
    }
}
