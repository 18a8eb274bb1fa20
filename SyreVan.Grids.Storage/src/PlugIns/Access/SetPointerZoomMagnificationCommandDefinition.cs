/*
 * Holds the command that sets the zoom-to-click magnification for pointer input and two obsolete
 * commands that raise or lower it. The set command extends SetAccessSettingsCommandDefinitionBase
 * and names PointerZoomMagnification as its temporary setting, along with its ID, texts, pointer
 * category and zoom symbol. The obsolete pair are hidden from the browser and allow auto repeat.
 * They report asynchronous execution regardless of parameters. Each class is a singleton whose
 * Instance property creates it on first read.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using System;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetPointerZoomMagnificationCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetPointerZoomMagnificationCommandDefinition _instance;

        /// <summary>
        /// The instance is made on first access and reused afterwards; the constructor is private,
        /// so this is the only source.
        /// </summary>
        public static SetPointerZoomMagnificationCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new SetPointerZoomMagnificationCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomMagnification"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Set zoom to click magnification", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Set the magnification for zoom to click with pointer input.", "Settings"); }
        }

        /// <summary>
        /// Targets the zoom magnification setting; the other set-pointer commands differ from this
        /// one chiefly in the TemporarySetting they return.
        /// </summary>
        public override TemporarySetting TemporarySettingType
        {
            get { return TemporarySetting.PointerZoomMagnification; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// Yields the zoom symbol regardless of the language; the zoom time command uses the same
        /// one.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zoom.wmf";
        }

        private SetPointerZoomMagnificationCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Kept but obsolete; the false flag turns uses into warnings, not errors.
    /// </summary>
    [Obsolete("Replaced by SetPointerZoomMagnificationCommandDefinition", false)]
    public class IncreasePointerZoomMagnificationCommandDefinition : CommandDefinition
    {
        private static IncreasePointerZoomMagnificationCommandDefinition _instance;

        /// <summary>
        /// Not shown in the browser, so the set command is the one offered for this setting.
        /// </summary>
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static IncreasePointerZoomMagnificationCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new IncreasePointerZoomMagnificationCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomMagnificationIncrease"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Zoom to click magnification +", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Increase the magnification for zoom to click with pointer input.", "Settings"); }
        }

        /// <summary>
        /// Valid for auto repeat, which the set command here does not declare.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// Always asynchronous; the parameters are not consulted.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Yields add first and zoom in second, for any language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "zoom_in.wmf";
        }

        private IncreasePointerZoomMagnificationCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Obsolete partner of the increase command, differing only in ID, texts and symbols.
    /// </summary>
    [Obsolete("Replaced by SetPointerZoomMagnificationCommandDefinition", false)]
    public class DecreasePointerZoomMagnificationCommandDefinition : CommandDefinition
    {
        private static DecreasePointerZoomMagnificationCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static DecreasePointerZoomMagnificationCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DecreasePointerZoomMagnificationCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomMagnificationDecrease"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Zoom to click magnification -", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Decrease the magnification for zoom to click with pointer input.", "Settings"); }
        }

        /// <summary>
        /// Allowed for auto repeat, as the increase command is.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// Returns asynchronous whatever the parameters hold.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Yields subtract then zoom out, matching the increase command's pair in reverse sense.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "zoom_out.wmf";
        }

        private DecreasePointerZoomMagnificationCommandDefinition()
        {
        }
    }
}
