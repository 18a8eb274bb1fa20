/*
 * Describes two commands that change the focused window's height and width. Each class is a lazily
 * created singleton with one integer parameter: ParameterDefinitions declares it under a key
 * field, and static Get and Set helpers read and write that same key in a ParameterDictionary, so
 * a value stored with SetHeight or SetWidth is read back with GetHeight or GetWidth. Both are
 * valid for auto-repeat and share the non-blocking execution type, requirement and category.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class ChangeWindowHeightDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Null until the first read of Instance, which creates and keeps the only object.
        /// </summary>
        private static ChangeWindowHeightDefinition _instance;
        public static ChangeWindowHeightDefinition Instance
        {
            get { return _instance ?? (_instance = new ChangeWindowHeightDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private ChangeWindowHeightDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.WindowHeight";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Window height", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Change the height of the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        /// <summary>
        /// Returns true, so the height command is marked as valid for auto-repeat.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ignores the parameters, including the height, and always gives the non-blocking type.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The one key used by the parameter definition and by both helpers; changing its text
        /// changes where all three look in the dictionary.
        /// </summary>
        static readonly string HeightChangeParameterKey = "height";

        /// <summary>
        /// Reads the value under the height key and unboxes it; the cast throws
        /// NullReferenceException when the value is null and InvalidCastException when it is not a
        /// boxed int.
        /// </summary>
        public static int GetHeight(ParameterDictionary parameters)
        {
            return (int)parameters[HeightChangeParameterKey].Value;
        }

        /// <summary>
        /// Stores the int boxed under the key that GetHeight reads, replacing any earlier value.
        /// </summary>
        public static void SetHeight(ParameterDictionary parameters, int value)
        {
            parameters[HeightChangeParameterKey].Value = value;
        }

        /// <summary>
        /// Sealed, so no subclass can add or replace parameters; yields one int definition for the
        /// height key, built with the value 10.
        /// </summary>
        public override sealed IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(HeightChangeParameterKey, 10);
            }
        }

        /// <summary>
        /// A single symbol file name for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_height.wmf";
        }

        #endregion
    }

    /// <summary>
    /// Mirrors the height command member for member, differing only in ID, texts, parameter key and
    /// symbol file.
    /// </summary>
    public class ChangeWindowWidthDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        private static ChangeWindowWidthDefinition _instance;

        public static ChangeWindowWidthDefinition Instance
        {
            get { return _instance ?? (_instance = new ChangeWindowWidthDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private ChangeWindowWidthDefinition()
        {
        }

        #endregion

        #region Properties

        public override string ID
        {
            get
            {
                return "ComputerControl.WindowWidth";
            }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Window width", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Change the width of the window that currently has the focus.", "Computer Control Descriptions"); }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandRequirement Requirement
        {
            get { return CommandRequirement.ComputerControlWithTabletModeDisabled; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlWindows; }
        }

        #endregion

        #region Methods

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Key shared by the width definition and by GetWidth and SetWidth.
        /// </summary>
        static readonly string WidthChangeParameterKey = "width";

        /// <summary>
        /// Unboxes the stored width; as with GetHeight, a null or non-int value makes the cast
        /// throw.
        /// </summary>
        public static int GetWidth(ParameterDictionary parameters)
        {
            return (int)parameters[WidthChangeParameterKey].Value;
        }

        /// <summary>
        /// Boxes and stores the width under the same key, overwriting any previous value.
        /// </summary>
        public static void SetWidth(ParameterDictionary parameters, int value)
        {
            parameters[WidthChangeParameterKey].Value = value;
        }

        /// <summary>
        /// Yields one int definition for the width key, built with 10 like the height one.
        /// </summary>
        public override sealed IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(WidthChangeParameterKey, 10);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One symbol file name, whatever language is requested.
            yield return "window_width.wmf";
        }

        #endregion
    }

}
