/*
 * Defines the command that chooses which position guide the eye gaze monitor cell shows. It takes
 * one enum parameter stored under the "action" key. The parameter definition carries a table that
 * maps the older ToggleAction values onto ChangeMonitorParameter values, with Cycle as the
 * default. The static GetChangeMonitorType and SetChangeMonitorType methods read and write that
 * same key in a ParameterDictionary.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    /// <summary>
    /// Displays or cycles the type of gaze monitor, if the camera supports it.
    /// </summary>
    public class EyeGazeChangeMonitorCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// This one key is shared by the parameter definition and by both static accessors, so a
        /// change here must keep all three in step.
        /// </summary>
        private const string ActionParameterKey = "action";

        /// <summary>
        /// Each old ToggleAction maps to the monitor choice it becomes. Toggle and DoNothing both
        /// map to Cycle, so the mapping is many-to-one and cannot be reversed to a single
        /// ToggleAction.
        /// </summary>
        private static readonly Dictionary<ToggleAction, ChangeMonitorParameter> _migrationMapping =
            new Dictionary<ToggleAction, ChangeMonitorParameter>
            {
                { ToggleAction.Toggle, ChangeMonitorParameter.Cycle },
                { ToggleAction.On, ChangeMonitorParameter.Video },
                { ToggleAction.Off, ChangeMonitorParameter.Face },
                { ToggleAction.Temporary, ChangeMonitorParameter.Manufacturer },
                { ToggleAction.DoNothing, ChangeMonitorParameter.Cycle },
            };

        private static EyeGazeChangeMonitorCommandDefinition _instance;

        public static EyeGazeChangeMonitorCommandDefinition Instance
        {
            // The first read creates the object through the private constructor. Later reads
            // return the stored one.
            get {return _instance ?? (_instance = new EyeGazeChangeMonitorCommandDefinition());}
        }

        public override string ID
        {
            get {return "Settings.EyeGazeVideoMonitorToggleCommandId";}
        }

        public override string DisplayName
        {
            get {return TranslatedStrings.T("Eye gaze monitor display", "Settings");}
        }
        
        public override string DisplayShortDescription
        {
            get {return TranslatedStrings.T("Choose which position guide is displayed in the eye gaze monitor cell.", "Settings");}
        }

        public override string DisplayDescription
        {
            get
            {
                return TranslatedStrings.T("For supported cameras, display or toggle between the available monitor types in the eye gaze monitor cell.", "Settings");
            }
        }
        
        public override CommandCategory Category
        {
            get {return CommandCategories.AccessEyeGaze;}
        }

        public override IEnumerable<ParameterDefinition> ParameterDefinitions 
        {
            get
            {
                // A new array holding one definition is built on every read. It pairs the "action"
                // key with the default Cycle and the old-to-new mapping table.
                return new[] {new EnumMigrationParameterDefinition<ChangeMonitorParameter, ToggleAction>(ActionParameterKey, ChangeMonitorParameter.Cycle, _migrationMapping)};
            }
        }
        
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "video_camera.wmf";
            yield return "eye_monitor.wmf";
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // This returns the same execution type whatever the parameters hold.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Unboxes the stored value under "action". The value must hold a ChangeMonitorParameter,
        /// or its underlying type, or the cast throws. A null value throws NullReferenceException.
        /// </summary>
        public static ChangeMonitorParameter GetChangeMonitorType(ParameterDictionary parameters)
        {
            return (ChangeMonitorParameter)parameters[ActionParameterKey].Value;
        }

        /// <summary>
        /// Writes the enum value boxed under the same key that GetChangeMonitorType reads, so a set
        /// followed by a get returns the value just set.
        /// </summary>
        public static void SetChangeMonitorType(ParameterDictionary parameters, ChangeMonitorParameter value)
        {
            parameters[ActionParameterKey].Value = value;
        }

        private EyeGazeChangeMonitorCommandDefinition()
        {
        }
    }
}
