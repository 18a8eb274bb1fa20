/*
 * Holds the command that sets the zoom time for pointer computer control input and two obsolete
 * commands that lengthen or shorten it. The set command relies on
 * SetAccessSettingsCommandDefinitionBase and adds its ID, texts, pointer category, zoom symbol and
 * the PointerZoomTime temporary setting. The increase and decrease classes are hidden from the
 * browser, allow auto repeat and report asynchronous execution. Each class builds its single
 * instance lazily through Instance.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using System;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetPointerZoomTimeCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetPointerZoomTimeCommandDefinition _instance;

        /// <summary>
        /// Lazily creates the single instance; the private constructor leaves this as the only way
        /// to get it.
        /// </summary>
        public static SetPointerZoomTimeCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new SetPointerZoomTimeCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomTime"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Set zoom to click time", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Set the zoom time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// Points the command at the zoom time setting, which separates it from the zoom
        /// magnification command, whose shape is otherwise alike.
        /// </summary>
        public override TemporarySetting TemporarySettingType
        {
            get { return TemporarySetting.PointerZoomTime; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// Shares the zoom symbol with the magnification set command; the language is ignored.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zoom.wmf";
        }

        private SetPointerZoomTimeCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Obsolete with false, so existing uses still compile, with a warning.
    /// </summary>
    [Obsolete("Replaced by SetPointerZoomTimeCommandDefinition", false)]
    public class IncreasePointerZoomTimeCommandDefinition : CommandDefinition
    {
        private static IncreasePointerZoomTimeCommandDefinition _instance;

        /// <summary>
        /// Hidden from the browser, leaving the set command as the visible choice.
        /// </summary>
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static IncreasePointerZoomTimeCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new IncreasePointerZoomTimeCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomTimeLonger"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Zoom to click time +", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Increase the zoom time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// Marked valid for auto repeat.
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
        /// The parameters are not read; the command is always asynchronous.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Yields add and then dwell plus, the same pair as the increase-dwell commands rather than
        /// a zoom-specific symbol.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "dwell_plus.wmf";
        }

        private IncreasePointerZoomTimeCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Obsolete like the increase command, from which it differs in ID, texts and symbols.
    /// </summary>
    [Obsolete("Replaced by SetPointerZoomTimeCommandDefinition", false)]
    public class DecreasePointerZoomTimeCommandDefinition : CommandDefinition
    {
        private static DecreasePointerZoomTimeCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static DecreasePointerZoomTimeCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DecreasePointerZoomTimeCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerZoomTimeShorter"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Zoom to click time -", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Reduce the zoom time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// Auto repeat is allowed, as for the increase command.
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
        /// Returns asynchronous for any parameters.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        /// <summary>
        /// Yields subtract then dwell minus, the same pair the decrease-dwell commands use.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "dwell_minus.wmf";
        }

        private DecreasePointerZoomTimeCommandDefinition()
        {
        }
    }
}
