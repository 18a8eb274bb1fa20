/*
 * Defines the command that starts and then stops the rotating radar line used for gliding the
 * mouse pointer, as a lazily created single instance. It carries one direction parameter,
 * defaulting to clockwise, with static helpers to read and write it. It runs as a prolonged
 * synchronous activation and needs a computer control grid. It lists one picture for each
 * direction.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl.CommandDefinitions.Mouse
{
    public class StartRotationWithDirectionCommandDefinition : CommandDefinition
    {
        #region Singleton pattern

        /// <summary>
        /// Stays null until Instance is first read, and then holds the one object.
        /// </summary>
        private static StartRotationWithDirectionCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static StartRotationWithDirectionCommandDefinition Instance { get { return _instance ?? (_instance = new StartRotationWithDirectionCommandDefinition()); } }

        private StartRotationWithDirectionCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID { get { return "ComputerControl.StartRotationWithDirection"; } }

        public override string DisplayName
        {
            get { return "Start radar rotation".T("Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return "Start rotation of the radar line in the selected direction.".T("Computer Control Short Descriptions"); }
        }

        public override string DisplayDescription
        {
            // The parentheses join both sentences before T is called; without them only the second
            // sentence would go through T and the first would stay as it is.
            get { return ("First activation starts rotating a radar line around the screen in a clockwise or anticlockwise direction. Second activation stops the rotation and sets the angle for gliding the mouse pointer across the screen. \n" +
                "Use this command together with \"Set radar rotation speed\"").T("Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlGrid; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlGlideMouse; }
        }

        /// <summary>
        /// Ignores the parameters, so both directions use the same prolonged activation type.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        #endregion

        #region Common guard command utilities
        /// <summary>
        /// ParameterDefinitions, GetDirection and SetDirection all use this key, so changing it
        /// changes the key for all three.
        /// </summary>
        private const string DirectionParameterKey = "direction";
        /// <summary>
        /// The cast unboxes the value, so the entry must hold a RotationalDirection.
        /// </summary>
        public static RotationalDirection GetDirection(ParameterDictionary parameters) { return (RotationalDirection)parameters[DirectionParameterKey].Value; }
        public static void SetDirection(ParameterDictionary parameters, RotationalDirection value) { parameters[DirectionParameterKey].Value = value; }
        #endregion

        #region Overrides of CommandDefinition

        /// <summary>
        /// Sealed, so this one enum parameter, defaulting to Clockwise, is the only parameter the
        /// command exposes.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get 
            {
                yield return new EnumParameterDefinition<RotationalDirection>(DirectionParameterKey, RotationalDirection.Clockwise);
            }
        }

        /// <summary>
        /// Yields both direction pictures, one after the other, whatever the language argument is.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_radar_clockwise.wmf";
            yield return "glide_radar_anticlockwise.wmf";
        }

        #endregion
    }
}
