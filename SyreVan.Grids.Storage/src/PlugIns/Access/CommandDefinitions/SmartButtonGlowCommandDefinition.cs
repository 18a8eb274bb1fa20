using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;


namespace SyreVan.Grids.Storage.PlugIns.Access.CommandDefinitions;

/// <summary>
/// Definition of a command that toggles the SmartButton Glow
/// </summary>
public class SmartButtonGlowCommandDefinition : ToggleCommandDefinition
    {
        private static SmartButtonGlowCommandDefinition _instance;

        /// <summary>
        /// An instance of this class.
        /// </summary>
        public static SmartButtonGlowCommandDefinition Instance => _instance ??= new SmartButtonGlowCommandDefinition();

        private SmartButtonGlowCommandDefinition() { }

        /// <summary>
        /// A string uniquely identifying this class in the context of its command category.
        /// </summary>
        public override string ID => "Settings.SmartButtonGlow";

        /// <summary>
        /// A translated string that names the command.
        /// </summary>
        public override string DisplayName => StringTranslator.T("Smart Button glow","Settings");

        /// <summary>
        /// A translated short string description of what the command does.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        /// <summary>
        /// A translated long string description of what the command does.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Turns smart button backlight on or off","Settings");

        // Ui

        /// <summary>
        /// Category of the command.
        /// </summary>
        public override CommandCategory Category => CommandCategories.Access;

        // Execution

        /// <summary>
        /// Gets the execution type of this command.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

        /// <summary>
        /// Gets a collection of symbolic image file names used when this command is not previewed.
        /// </summary>
        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"smartbuttons_glow.wmf";
        }
    }
