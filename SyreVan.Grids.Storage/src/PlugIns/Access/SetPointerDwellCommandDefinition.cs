/*
 * Holds the command that sets the pointer dwell time and two obsolete commands that lengthen or
 * shorten it. The set command builds on SetAccessSettingsCommandDefinitionBase and adds its ID,
 * texts, pointer category, pie symbol and the PointerDwell temporary setting. The increase and
 * decrease commands are hidden from the browser but keep their IDs and texts. They run
 * asynchronously and allow auto repeat. Every class here creates its one instance on first read of
 * Instance.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using System;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetPointerDwellCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetPointerDwellCommandDefinition _instance;

        /// <summary>
        /// Lazily creates the single instance; no other code can construct one, because the
        /// constructor is private.
        /// </summary>
        public static SetPointerDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new SetPointerDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerDwell"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Set dwell", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Set the dwell time for pointer input.", "Settings"); }
        }

        /// <summary>
        /// Selects the pointer dwell setting, which is what distinguishes this command from the
        /// computer control dwell command, whose shape is otherwise the same.
        /// </summary>
        public override TemporarySetting TemporarySettingType
        {
            get { return TemporarySetting.PointerDwell; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// One pie symbol, whatever the language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "pie.wmf";
        }

        private SetPointerDwellCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Obsolete with false, so references compile with a warning instead of failing.
    /// </summary>
    [Obsolete("Replaced by SetPointerDwellCommandDefinition", false)]
    public class IncreasePointerDwellCommandDefinition : CommandDefinition
    {
        private static IncreasePointerDwellCommandDefinition _instance;

        /// <summary>
        /// Hidden from the browser so that only the set command is offered there.
        /// </summary>
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static IncreasePointerDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new IncreasePointerDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerDwellLonger"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Dwell +", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Increase the dwell time for pointer input.", "Settings"); }
        }

        /// <summary>
        /// The parameter dictionary is ignored, and the result is always asynchronous.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// True, so this command is accepted where auto repeat is used.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Two symbols in order: add, then dwell plus. The language plays no part.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "dwell_plus.wmf";
        }

        private IncreasePointerDwellCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Obsolete counterpart of the increase command, with the same shape but its own ID, texts and
    /// symbols.
    /// </summary>
    [Obsolete("Replaced by SetPointerDwellCommandDefinition", false)]
    public class DecreasePointerDwellCommandDefinition : CommandDefinition
    {
        private static DecreasePointerDwellCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static DecreasePointerDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DecreasePointerDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerDwellShorter"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Dwell -", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Reduce the dwell time for pointer input.", "Settings"); }
        }

        /// <summary>
        /// Asynchronous for every call, as with the increase command.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Yields subtract followed by dwell minus, the mirror of the increase command's symbols.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "dwell_minus.wmf";
        }

        private DecreasePointerDwellCommandDefinition()
        {
        }
    }
}
