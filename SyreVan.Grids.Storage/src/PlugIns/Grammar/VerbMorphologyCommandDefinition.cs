/*
 * Defines the "Verbs.Morphology" command, a singleton that changes the form of a written verb. It
 * adds a boolean autocaption parameter, false by default, whose value decides whether the caption
 * is set programmatically. For parameter symbols it widens the stored verb state with wildcards.
 * From the verber's configured forms it then keeps those that have a suggestion symbol, belong to
 * the Form verb part and conjugate for the widened state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.Utilities;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
    public class VerbMorphologyCommandDefinition : VerbDataCommandDefinitionBase
    {
        private static VerbMorphologyCommandDefinition _instance;

        private const string AutoCaptionParameterKey = "autocaption";

        public static VerbMorphologyCommandDefinition Instance => _instance ?? (_instance = new VerbMorphologyCommandDefinition());

        public static bool GetAutoCaption(ParameterDictionary parameters)
        {
            // Unboxing cast, so a null or non-boolean value throws.
            return (bool)parameters[AutoCaptionParameterKey].Value;
        }

        public static void SetAutoCaption(ParameterDictionary parameters, bool value)
        {
            parameters[AutoCaptionParameterKey].Value = value;
        }

        public override string ID => "Verbs.Morphology";

        public override string DisplayName => StringTranslator.T("Modify written verb", "Verbs");

        public override string DisplayShortDescription => StringTranslator.T("Modify a verb in the writing area.", "Verbs");

        public override string DisplayDescription => StringTranslator.T("Modify a verb in the writing area by specifying the form of the verb.\n\nThis will change the form of the word at the cursor if it is a recognised verb.", "Verbs");

        public override CommandCategory Category => CommandCategories.Verbs;

        public override int SortIndex => 1;

        protected override IEnumerable<ParameterDefinition> VerbParameterDefinitions
        {
            get
            {
                // The only parameter this command adds to those of its verb base class.
                yield return new BooleanParameterDefinition(AutoCaptionParameterKey, false);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "verb_word.wmf";
        }

        public override bool SetsCaptionProgrammatically(ParameterDictionary parameters)
        {
            // Follows the autocaption parameter, so with the default false the caption is not set
            // programmatically.
            return GetAutoCaption(parameters);
        }

        public override bool HasParameterSymbols => true;

        public static VerbState MergeWithWildcards(VerbState verbState)
        {
            // Every field of the part is "*"; how the two states combine is decided by
            // VerbState.Merge.
            var wildcard = new Part { Aspect = "*", Gender = "*", Mood = "*", Number = "*", Person = "*", Polarity= "*", SymbolReference = "*", Time = "*", Voice = "*" };
            return VerbState.Merge(verbState,  wildcard);
        }

        public override IEnumerable<TextAndSymbol> GetParameterSymbols(ParameterDictionary parameters, Func<Verber> getVerber)
        {
            // Iterator body: neither the verb state nor getVerber is evaluated until the caller
            // starts enumerating.
            var verbState = MergeWithWildcards(GetVerbState(parameters));
            var verber = getVerber();

            // A null verber or a null form list yields an empty sequence rather than throwing.
            if (verber != null && verber.Data.Config.AllForms != null)
            {
                // Distinct drops entries that compare equal; each result reuses DisplayName as its
                // text, so results differ only in their symbols.
                foreach (var entry in verber.Data.Config.AllForms.Where(f => f.SuggestionSymbolReference != null && f.VerbState.VerbPart == VerbPart.Form && f.VerbState.IsConjugationFor(verbState)).Distinct())
                    yield return new TextAndSymbol (DisplayName, new LibrarySymbol(entry.SuggestionSymbolReference));
            }
        }

        /// <summary>
        /// The default part is Form, the same part that GetParameterSymbols filters on.
        /// </summary>
        protected override VerbPart DefaultVerbPart { get; } = VerbPart.Form;

        private VerbMorphologyCommandDefinition()
        {
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
    }
}
