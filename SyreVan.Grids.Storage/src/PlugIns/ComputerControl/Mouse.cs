/*
 * Declares the command definitions for gliding the mouse pointer, scrolling the mouse wheel and
 * the radar line, including three obsolete speed commands hidden from the browser. Each concrete
 * definition is a singleton: it is created on the first read of Instance, and the private
 * constructor leaves no other way to get one. Each definition supplies an ID, display text passed
 * through StringTranslator.T with a context string, a category and one symbol file name. It also
 * picks an execution type, which for some commands depends on the option or repeat mode read from
 * the parameters. Commands that take a value declare it with a default in ParameterDefinitions and
 * expose static Get/Set helpers that use the same key on a ParameterDictionary.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    #region GlideSpeed Command Definitions
    /// <summary>
    /// Glide speed command built on the set-value-option base: it accepts SetToValue, Increase and
    /// Decrease, and names SetToValue as its default option.
    /// </summary>
    public class MouseSpeedCommandDefinition : SetValueOptionCommandDefinition
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read, which then
        /// creates the object and stores it here so later reads return that same object.
        /// </summary>
        private static MouseSpeedCommandDefinition _instance;
        public static MouseSpeedCommandDefinition Instance => _instance ?? (_instance = new MouseSpeedCommandDefinition());

        /// <summary>
        /// Private so that Instance is the only way to obtain this definition.
        /// </summary>
        private MouseSpeedCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MouseSpeed";

        /// <summary>
        /// The second argument is a context string handed to the translator along with the English
        /// text.
        /// </summary>
        public override string DisplayName => StringTranslator.T("Set glide speed", "Computer Control");

        public override string DisplayDescription => StringTranslator.T("Set the speed for glide.", "Computer Control Short Descriptions");

        public override string DisplayShortDescription =>
            StringTranslator.T("Set the speed for gliding the mouse pointer across the screen.", "Computer Control Descriptions");

        /// <summary>
        /// A new array is built on every read, so no caller can alter the list another caller sees.
        /// </summary>
        public override IEnumerable<SetValueOptions> ValidOptions =>
            new[] {SetValueOptions.SetToValue, SetValueOptions.Increase, SetValueOptions.Decrease};

        protected override SetValueOptions DefaultSetValueOption => SetValueOptions.SetToValue;

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        /// <summary>
        /// Increase and Decrease run as prolonged activation; SetToValue and any other option
        /// GetOption returns fall to the default and run as one blocking activation. For example,
        /// an option of Decrease gives SynchronousProlongedActivation, while SetToValue gives
        /// SynchronousSingleActivationBlocking.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            switch (GetOption(parameters))
            {
                case SetValueOptions.Increase:
                case SetValueOptions.Decrease:
                    return CommandExecutionType.SynchronousProlongedActivation;
                default:
                    return CommandExecutionType.SynchronousSingleActivationBlocking;
            }
        }

        /// <summary>
        /// Yields the same symbol file whatever language is passed; as an iterator it runs only
        /// when the result is enumerated.
        /// </summary>
        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_speed.wmf";
        }
    }
    #endregion

    #region Mouse Speed Command Definitions
    /// <summary>
    /// Obsolete "slower" command that takes no option: it is hidden from the browser and always
    /// runs as prolonged activation. The Obsolete attribute points to MouseSpeedCommandDefinition,
    /// whose Decrease option covers this action.
    /// </summary>
    [System.Obsolete("Replaced by MouseSpeedCommandDefinition")]
    public class MouseSpeedSlowerCommandDefinition : CommandDefinition
    {
        private static MouseSpeedSlowerCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;

        public static MouseSpeedSlowerCommandDefinition Instance => _instance ?? (_instance = new MouseSpeedSlowerCommandDefinition());

        private MouseSpeedSlowerCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MouseSpeedSlower";
        public override string DisplayName => StringTranslator.T("Glide slower", "Computer Control");
        public override string DisplayShortDescription => StringTranslator.T("Reduce the speed for glide.", "Computer Control Short Descriptions");
        public override string DisplayDescription => StringTranslator.T("Reduce the speed for gliding the mouse pointer across the screen.", "Computer Control Descriptions");
        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;


        /// <summary>
        /// Ignores the parameters and always returns prolonged activation.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        /// <summary>
        /// Sealed, so a subclass cannot change the symbol file.
        /// </summary>
        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_slower.wmf";
        }
    }

    /// <summary>
    /// Obsolete "faster" counterpart of the slower command, with the same hidden flag and execution
    /// type; Increase on MouseSpeedCommandDefinition covers this action.
    /// </summary>
    [System.Obsolete("Replaced by MouseSpeedCommandDefinition")]
    public class MouseSpeedFasterCommandDefinition : CommandDefinition
    {
        private static MouseSpeedFasterCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;

        public static MouseSpeedFasterCommandDefinition Instance => _instance ?? (_instance = new MouseSpeedFasterCommandDefinition());

        private MouseSpeedFasterCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MouseSpeedFaster";

        public override string DisplayName => StringTranslator.T("Glide faster", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Increase the speed for glide.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Increase the speed for gliding the mouse pointer across the screen.", "Computer Control Descriptions");

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_faster.wmf";
        }
    }
    #endregion

    #region Mouse Wheel Command Definitions
    /// <summary>
    /// Shared base for wheel up and wheel down, built on RepeatCommandDefinition over
    /// MouseWheelCommandType. Subclasses supply only an ID, a name, a description and a symbol, and
    /// the base fixes the requirement, the category and the auto-repeat flag.
    /// </summary>
    public abstract class MouseWheelCommandDefinitionBase : RepeatCommandDefinition<MouseWheelCommandType>
    {
        /// <summary>
        /// Reuses the long description, so each subclass writes only DisplayDescription.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override bool IsValidAutoRepeatCommand => true;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        /// <summary>
        /// Maps the repeat mode from GetCommandType. SingleUse runs once without blocking, and
        /// FiniteRepeat and ContinuousRepeat both run as prolonged activation. Any other value
        /// throws ArgumentOutOfRangeException, so a new MouseWheelCommandType member must be added
        /// to this switch.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            MouseWheelCommandType commandType = GetCommandType(parameters);
            switch (commandType)
            {
                case MouseWheelCommandType.SingleUse:
                    return CommandExecutionType.SynchronousSingleActivationNonBlocking;
                case MouseWheelCommandType.FiniteRepeat:
                case MouseWheelCommandType.ContinuousRepeat:
                    return CommandExecutionType.SynchronousProlongedActivation;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Wheel-down command; its execution type and repeat behaviour come entirely from the base.
    /// </summary>
    public class MouseWheelDownCommandDefinition : MouseWheelCommandDefinitionBase
    {
        private static MouseWheelDownCommandDefinition _instance;
        public static MouseWheelDownCommandDefinition Instance => _instance ?? (_instance = new MouseWheelDownCommandDefinition());

        private MouseWheelDownCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MouseWheelDown";

        public override string DisplayName => StringTranslator.T("Wheel down", "Computer Control");

        public override string DisplayDescription => StringTranslator.T("Scroll down with the mouse wheel.", "Computer Control Descriptions");

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse_wheel_down.wmf";
        }
    }

    /// <summary>
    /// Wheel-up mirror of the wheel-down command; only its ID, text and symbol differ.
    /// </summary>
    public class MouseWheelUpCommandDefinition : MouseWheelCommandDefinitionBase
    {
        private static MouseWheelUpCommandDefinition _instance;
        public static MouseWheelUpCommandDefinition Instance => _instance ?? (_instance = new MouseWheelUpCommandDefinition());

        private MouseWheelUpCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MouseWheelUp";

        public override string DisplayName => StringTranslator.T("Wheel up", "Computer Control");

        public override string DisplayDescription => StringTranslator.T("Scroll up with the mouse wheel.", "Computer Control Descriptions");

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse_wheel_up.wmf";
        }
    }
    #endregion

    #region Radar Sweep Command Definitions
    /// <summary>
    /// Radar rotation speed command with the same options, default option, category and
    /// execution-type mapping as the glide speed command; only its ID, text and symbol differ.
    /// </summary>
    public class RotationSpeedCommandDefinition : SetValueOptionCommandDefinition
    {
        private static RotationSpeedCommandDefinition _instance;
        public static RotationSpeedCommandDefinition Instance => _instance ?? (_instance = new RotationSpeedCommandDefinition());

        private RotationSpeedCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.RotationSpeed";

        public override string DisplayName => StringTranslator.T("Set radar rotation speed", "Computer Control");

        /// <summary>
        /// The two English pieces are joined at compile time, so the translator receives one string
        /// that contains a newline and the quoted name of the start command.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Set the speed for the rotation of the radar line. \n" + "Use this command together with \"Start radar rotation\"", "Computer Control Descriptions");

        public override string DisplayShortDescription =>
            StringTranslator.T("Set the speed for rotating the radar line around the screen.", "Computer Control Descriptions");

        public override IEnumerable<SetValueOptions> ValidOptions =>
            new[] { SetValueOptions.SetToValue, SetValueOptions.Increase, SetValueOptions.Decrease };

        protected override SetValueOptions DefaultSetValueOption => SetValueOptions.SetToValue;

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        /// <summary>
        /// Same mapping as the glide speed command: Increase or Decrease give prolonged activation,
        /// and every other option gives one blocking activation.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            switch (GetOption(parameters))
            {
                case SetValueOptions.Increase:
                case SetValueOptions.Decrease:
                    return CommandExecutionType.SynchronousProlongedActivation;
                default:
                    return CommandExecutionType.SynchronousSingleActivationBlocking;
            }
        }

        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_radar_clockwise.wmf";
        }
    }

    /// <summary>
    /// Sets the glide angle through a single integer parameter stored under "angle". GetAngle and
    /// SetAngle read and write that entry, and ParameterDefinitions declares it with a default of
    /// 90.
    /// </summary>
    public class SetMouseAngleCommandDefinition : CommandDefinition
    {
        private static SetMouseAngleCommandDefinition _instance;
        public static SetMouseAngleCommandDefinition Instance => _instance ?? (_instance = new SetMouseAngleCommandDefinition());

        private SetMouseAngleCommandDefinition()
        {
        }

        /// <summary>
        /// Used by GetAngle, SetAngle and ParameterDefinitions; all three must keep the same key.
        /// </summary>
        private const string AngleParameterKey = "angle";
        public override string ID => "ComputerControl.SetMouseAngle";

        public override string DisplayName => StringTranslator.T("Set glide angle", "Computer Control");

        /// <summary>
        /// No short description is provided, so readers of this property receive null.
        /// </summary>
        public override string DisplayShortDescription => null;

        public override string DisplayDescription => StringTranslator.T("Set the angle for gliding the mouse pointer across the screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// Casts the stored value straight to int; the "angle" entry must be present and hold an
        /// int, as ParameterDefinitions declares it.
        /// </summary>
        public static int GetAngle(ParameterDictionary parameters)
        {
            return (int)parameters[AngleParameterKey].Value;
        }

        public static void SetAngle(ParameterDictionary parameters, int value)
        {
            parameters[AngleParameterKey].Value = value;
        }

        /// <summary>
        /// Sealed and written as an iterator, so each enumeration yields a new
        /// IntParameterDefinition with the default of 90.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(AngleParameterKey, 90);
            }
        }

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_down_right.wmf";
        }
    }

    /// <summary>
    /// Obsolete command that set the glide speed through one integer parameter, "speed". It is
    /// hidden from the browser and always runs as one blocking activation.
    /// </summary>
    [System.Obsolete("Replaced by MouseSpeedCommandDefinition")]
    public class SetMouseSpeedCommandDefinition : CommandDefinition
    {
        private static SetMouseSpeedCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;

        public static SetMouseSpeedCommandDefinition Instance => _instance ?? (_instance = new SetMouseSpeedCommandDefinition());

        private SetMouseSpeedCommandDefinition()
        {
        }

        private const string SpeedParameterKey = "speed";
        public override string ID => "ComputerControl.SetMouseSpeed";

        public override string DisplayName => StringTranslator.T("Set glide speed", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Set the speed for glide.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Set the speed for gliding the mouse pointer across the screen.", "Computer Control Descriptions");

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// Reads the "speed" entry declared in ParameterDefinitions and casts it to int.
        /// </summary>
        public static int GetSpeed(ParameterDictionary parameters)
        {
            return (int)parameters[SpeedParameterKey].Value;
        }

        public static void SetSpeed(ParameterDictionary parameters, int value)
        {
            parameters[SpeedParameterKey].Value = value;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The speed starts at 0 until SetSpeed or the user changes it.
                yield return new IntParameterDefinition(SpeedParameterKey, 0);
            }
        }

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_speed.wmf";
        }
    }
    #endregion
}
