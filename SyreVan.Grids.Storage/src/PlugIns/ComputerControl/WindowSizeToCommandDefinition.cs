/*
 * Defines the command that sizes the window with the focus, as a lazily created single instance.
 * It exposes an integer width and height parameter, 800 and 600 by default, with static helpers to
 * read and write each of them. It runs as a synchronous single activation that does not block, and
 * it requires computer control with tablet mode disabled.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class WindowSizeToCommandDefinition : CommandDefinition
    {
        #region Singleton pattern

        private static WindowSizeToCommandDefinition _instance;

        /// <summary>
        /// Creates the object on first read and returns the same object on every later read.
        /// </summary>
        public static WindowSizeToCommandDefinition Instance { get { return _instance ?? (_instance = new WindowSizeToCommandDefinition()); } }

        private WindowSizeToCommandDefinition() { }

        #endregion

        #region Overrides of CommandDefinition

        public override string ID { get { return "ComputerControl.WindowSize"; } }

        public override string DisplayName
        {
            get { return "Window size".T("Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long descriptions always match.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return "Set the size for the window that currently has the focus.".T("Computer Control Descriptions"); }
        }

        public override CommandRequirement Requirement
        {
            // Limits the command to computer control with tablet mode disabled, which is stricter
            // than a plain computer control requirement.
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Ignores the parameters, so every size runs the same way.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #endregion

        #region Common guard command utilities

        private const string WidthParameterKey = "width";
        /// <summary>
        /// The cast unboxes the value, so the width entry must hold an int; a boxed long or double
        /// would not convert.
        /// </summary>
        public static int GetWidth(ParameterDictionary parameters) { return (int)parameters[WidthParameterKey].Value; }
        public static void SetWidth(ParameterDictionary parameters, int value) { parameters[WidthParameterKey].Value = value; }

        private const string HeightParameterKey = "height";
        /// <summary>
        /// Same rule as the width: the height entry must hold a boxed int.
        /// </summary>
        public static int GetHeight(ParameterDictionary parameters) { return (int)parameters[HeightParameterKey].Value; }
        public static void SetHeight(ParameterDictionary parameters, int value) { parameters[HeightParameterKey].Value = value; }



        #endregion

        #region Overrides of CommandDefinition

        /// <summary>
        /// Sealed, so width and height are the only parameters, and they are yielded in that order.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get 
            {
                // With no changes made, the window is sized to 800 by 600.
                yield return new IntParameterDefinition(WidthParameterKey, 800);
                yield return new IntParameterDefinition(HeightParameterKey, 600);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields one picture whatever the language argument is.
            yield return "window_resize.wmf";
        }

        #endregion
    }
}
