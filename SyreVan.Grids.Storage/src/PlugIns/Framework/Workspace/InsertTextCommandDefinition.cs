/*
 * Defines the single shared "Write" command, which writes text into the writing area and adds a
 * show-in-cell-label setting to the grammar parameters. GetShowInCellLabel can resolve an
 * Undefined setting from the stored part of speech. SetsCaptionProgrammatically relies on that
 * resolved value to decide whether the command sets the cell caption itself. The caption can
 * always be changed, and symbol suggestions for the picture are off.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertTextCommandDefinition : GrammarCommandDefinition
    {
        /// <summary>
        /// Key for the ShowInCellLabel enum, declared in GrammarParameterDefinitions with the
        /// default Undefined.
        /// </summary>
        private const string ShowInCellLabelParameterKey = "showincelllabel";
        private static InsertTextCommandDefinition _instance;
        public static InsertTextCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertTextCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.InsertText"; }
        }
        public override string DisplayName
        {
            get { return this.T("Write"); }
        }
        public override string DisplayQuickName
        {
            get { return this.T("Write and speak"); }
        }
        public override bool SuggestSymbolsForCellPicture { get { return false; } }
        /// <summary>
        /// A fixed sort position of zero.
        /// </summary>
        public override int? ReallyUsefulSortOrder { get { return 0; } }
        public override string DisplayDescription
        {
            get
            {
                // Built from the short description, two spaces, a sentence about symbols, a
                // newline and a sentence about speaking while typing. Each piece is translated
                // separately.
                return DisplayShortDescription + "  " + this.T("You can choose symbols for the text.") + "\n" + this.T("If you have chosen 'speak as you type' settings then the text will also be spoken.");
            }
        }
        public override string DisplayShortDescription
        {
            get { return this.T("Write some text into the writing area."); }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceActions; }
        }
        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Uses the resolved setting. An Undefined value therefore counts as Yes for verb parts of
        /// speech and as No for all others.
        /// </summary>
        public override bool SetsCaptionProgrammatically(ParameterDictionary parameters)
        {
            return GetShowInCellLabel(parameters, convertFromUndefined: true) == ShowInCellLabel.Yes;
        }
        /// <summary>
        /// Returns true whatever the parameters hold.
        /// </summary>
        public override bool CanChangeCellCaption(ParameterDictionary parameters)
        {
            return true;
        }
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "quill.wmf";
        }
        /// <summary>
        /// Returns the stored value unchanged unless it is Undefined and convertFromUndefined is
        /// true. In that case the three verb kinds (Verb, VerbModal, VerbAuxillaryModal) map to Yes
        /// and every other part of speech maps to No. For example, Undefined with PartOfSpeech.Verb
        /// gives Yes. Without conversion, Undefined is returned as is.
        /// </summary>
        public static ShowInCellLabel GetShowInCellLabel(ParameterDictionary parameters, bool convertFromUndefined = false)
        {
            var result = (ShowInCellLabel)parameters[ShowInCellLabelParameterKey].Value;

            if (result == ShowInCellLabel.Undefined && convertFromUndefined)
            {
                var partOfSpeech = GetPartOfSpeech(parameters);
                switch (partOfSpeech)
                {
                    case PartOfSpeech.Verb:
                    case PartOfSpeech.VerbModal:
                    case PartOfSpeech.VerbAuxillaryModal:
                        result = ShowInCellLabel.Yes;
                        break;

                    default:
                        result = ShowInCellLabel.No;
                        break;
                }
            }

            return result;
        }

        public static void SetShowInCellLabel(ParameterDictionary parameters, ShowInCellLabel value)
        {
            parameters[ShowInCellLabelParameterKey].Value = value;
        }
        /// <summary>
        /// Adds only the show-in-cell-label parameter to the grammar parameters.
        /// </summary>
        protected override IEnumerable<ParameterDefinition> GrammarParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<ShowInCellLabel>(ShowInCellLabelParameterKey, ShowInCellLabel.Undefined);
            }
        }

        protected InsertTextCommandDefinition()
        {

        }
    }
}
