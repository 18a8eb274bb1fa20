/*
 * Holds the command that sets the pointer computer control dwell time, plus two older commands
 * that step it up or down. The set command derives from SetAccessSettingsCommandDefinitionBase and
 * adds only the TemporarySetting it targets, its ID, texts, category and symbol. The increase and
 * decrease classes are marked obsolete and hidden from the browser. They still supply IDs, texts,
 * an asynchronous execution type and auto-repeat support. Each class is a lazily created singleton
 * with a private constructor.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using System;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetPointerComputerControlDwellCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetPointerComputerControlDwellCommandDefinition _instance;

        public static SetPointerComputerControlDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new SetPointerComputerControlDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerComputerControlDwell"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Set computer control dwell", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Set the dwell time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// This value is what sets the command's target apart from the other set-pointer commands,
        /// which share its shape; each returns a different TemporarySetting.
        /// </summary>
        public override TemporarySetting TemporarySettingType
        {
            get { return TemporarySetting.PointerComputerControlDwell; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        /// <summary>
        /// Yields the pie symbol and ignores the language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "pie.wmf";
        }

        /// <summary>
        /// Private, so Instance is the only source of objects.
        /// </summary>
        private SetPointerComputerControlDwellCommandDefinition()
        {
        }
    }

    /// <summary>
    /// The false argument makes any use of this type a compiler warning rather than an error, so
    /// code that still names it keeps building.
    /// </summary>
    [Obsolete("Replaced by SetPointerComputerControlDwellCommandDefinition", false)]
    public class IncreasePointerComputerControlDwellCommandDefinition : CommandDefinition
    {
        private static IncreasePointerComputerControlDwellCommandDefinition _instance;

        /// <summary>
        /// Returning false keeps this obsolete command out of the browser, leaving the set command
        /// as the one offered there.
        /// </summary>
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static IncreasePointerComputerControlDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new IncreasePointerComputerControlDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerComputerControlDwellLonger"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Computer control dwell +", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Increase the dwell time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// Always asynchronous; the parameters are not read.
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
        /// Allowed as an auto-repeat command, which the set command in this file does not declare.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Yields two symbols in a fixed order, the add symbol first and then the dwell plus
        /// symbol; the language is not used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "dwell_plus.wmf";
        }

        private IncreasePointerComputerControlDwellCommandDefinition()
        {
        }
    }

    /// <summary>
    /// Marked obsolete in the same way as the increase command; the two differ only in ID, texts
    /// and symbols.
    /// </summary>
    [Obsolete("Replaced by SetPointerComputerControlDwellCommandDefinition", false)]
    public class DecreasePointerComputerControlDwellCommandDefinition : CommandDefinition
    {
        private static DecreasePointerComputerControlDwellCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public static DecreasePointerComputerControlDwellCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DecreasePointerComputerControlDwellCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.PointerComputerControlDwellShorter"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Computer control dwell -", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Reduce the dwell time for pointer computer control input.", "Settings"); }
        }

        /// <summary>
        /// Returns asynchronous for any parameters, matching the increase command.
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
        /// Yields subtract and then dwell minus, mirroring the increase command's pair.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "dwell_minus.wmf";
        }

        private DecreasePointerComputerControlDwellCommandDefinition()
        {
        }
    }
}
