/*
 * Lets the user tag a cell's text with a part of speech and, for nouns and pronouns, a person,
 * number and gender, while checking the text against the verb and noun recognisers. It listens to
 * the IGrammarTextEditing object's property changes. Through UpdateGrammar it recomputes the
 * cached _isVerb and _isNoun flags and tells the view which derived properties to re-read. Nothing
 * is recomputed while IsGrammarVisible is false, so ValidationMessage can lag until grammar
 * becomes visible again. The person, number and gender choices come from the verber's conjugation
 * config and are built only once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class GrammarCommandParametersViewModel : CommandParameterEditorViewModelBase
    {
        private readonly Verber _verber;
        private readonly Nouner _nouner;

        /// <summary>
        /// Cached recogniser results for the current text; only UpdateGrammar writes them, and
        /// ValidationMessage reads them.
        /// </summary>
        private bool _isVerb, _isNoun;
        private bool _isGrammarVisible;
        /// <summary>
        /// Choice lists built on first read of Persons, Numbers and Genders and reused after that.
        /// </summary>
        private IEnumerable<NameValueViewModel<string>> _persons, _numbers, _genders;

        public IGrammarTextEditing TextEditing { get; }

        public GrammarCommandParametersViewModel(IGrammarTextEditing textEditing, Verber verber, Nouner nouner)
        {
            _verber = verber;
            _nouner = nouner;

            TextEditing = textEditing;
            // Setting this runs UpdateGrammar once with null arguments, computing the flags for
            // the initial text before any change events arrive. Grammar starts visible exactly
            // when the part of speech is not None.
            IsGrammarVisible = textEditing.PartOfSpeech != PartOfSpeech.None;
            // The handler is registered together with its removal action, so the subscription to
            // textEditing can be detached later.
            AddDisposableEventHandler<PropertyChangedEventHandler>(h => textEditing.PropertyChanged += h, h => textEditing.PropertyChanged -= h, UpdateGrammar);
        }

        /// <summary>
        /// True to make grammar settings visible to edit.
        /// </summary>
        public bool IsGrammarVisible
        {
            get { return _isGrammarVisible; }
            set
            {
                _isGrammarVisible = value;
                // The field is written first because UpdateGrammar checks IsGrammarVisible; null
                // arguments make it refresh both the text results and the part-of-speech results.
                UpdateGrammar(null, null);
                NotifyOfPropertyChange("IsGrammarVisible");
            }
        }

        /// <summary>
        /// The parts of speech that can be chosen.
        /// </summary>
        public IEnumerable<EnumValueViewModel<PartOfSpeech>> PartsOfSpeech => EnumUtility.GetValues<PartOfSpeech>()
            .TakeWhile(x => _verber.Data.Config.Options.UseQuestionForm || !_verber.Data.Config.Options.UseQuestionForm && x != PartOfSpeech.Question).ToViewModels();

        /// <summary>
        /// The description of how the writing will work for the specified part of speech.
        /// </summary>
        public string PartOfSpeechDescription
        {
            get
            {
                // Any part of speech not listed here makes this getter throw
                // NotImplementedException.
                switch (TextEditing.PartOfSpeech)
                {
                    case PartOfSpeech.Verb:
                        return StringTranslator.T("This verb will automatically be changed to the most likely form as you write.", "Verbs");
                    case PartOfSpeech.Verb2:
                        return StringTranslator.T("Verb cells will not change when writing this word.\n\nUse this option for words that can appear before verbs, such as 'not'.", "Verbs");
                    case PartOfSpeech.Noun:
                        return StringTranslator.T("Verb cells will change to match this noun.", "Verbs");
                    case PartOfSpeech.Pronoun:
                        return StringTranslator.T("Verb cells will change to match this pronoun.", "Verbs");
                    case PartOfSpeech.None:
                        return StringTranslator.T("Verb cells will reset after writing this text.", "Verbs");
                    case PartOfSpeech.Prefix:
                        return StringTranslator.T("This text will be added at the start of the current word.", "Verbs");
                    case PartOfSpeech.Suffix:
                        return StringTranslator.T("This text will be added at the end of the current word.", "Verbs");
                    case PartOfSpeech.Question:
                        return StringTranslator.T("Verb cells will change to form a question.", "Verbs");
                    default:
                        throw new System.NotImplementedException();
                }
            }
        }

        public string ValidationMessage
        {
            get
            {
                // Only Verb and Noun are checked, using the flags from UpdateGrammar; every other
                // part of speech, and recognised text, yields null.
                if (TextEditing.PartOfSpeech == PartOfSpeech.Verb)
                {
                    if (!_isVerb)
                        return StringTranslator.T("This is not a recognised verb.", "Verbs");
                }
                else if (TextEditing.PartOfSpeech == PartOfSpeech.Noun)
                {
                    if (!_isNoun)
                        return StringTranslator.T("This is not a recognised noun.", "Grammar");
                }

                return null;
            }
        }

        /// <summary>
        /// Number applies to nouns and pronouns, gender also needs genders in the conjugation
        /// config, and person applies only to pronouns.
        /// </summary>
        public bool IsNumberVisible => TextEditing.PartOfSpeech == PartOfSpeech.Pronoun || TextEditing.PartOfSpeech == PartOfSpeech.Noun;
        public bool IsGenderVisible => (TextEditing.PartOfSpeech == PartOfSpeech.Pronoun || TextEditing.PartOfSpeech == PartOfSpeech.Noun)
            && _verber.Config.SuggestConjugations.Genders != null;
        public bool IsPersonVisible => TextEditing.PartOfSpeech == PartOfSpeech.Pronoun;

        public string PersonLabel => StringTranslator.T("Person", "Grid Editor");
        /// <summary>
        /// Built once and cached, so later config changes are not picked up. A null config list
        /// yields only the trailing "Unknown" entry, which has an empty value, and Union drops
        /// duplicates by the item type's default equality.
        /// </summary>
        public IEnumerable<NameValueViewModel<string>> Persons => _persons ?? (_persons =
            (_verber.Config.SuggestConjugations.Persons ?? new string[0]).Select(p => new NameValueViewModel<string>(p, StringTranslator.T(p, "Verbs")))
                .Union(new[] { new NameValueViewModel<string>(string.Empty, StringTranslator.T("Unknown", "Verbs")) }).ToList());

        public string NumberLabel => StringTranslator.T("Number", "Grid Editor");
        public IEnumerable<NameValueViewModel<string>> Numbers => _numbers ?? (_numbers =
            (_verber.Config.SuggestConjugations.Numbers ?? new string[0]).Select(p => new NameValueViewModel<string>(p, StringTranslator.T(p, "Verbs")))
                .Union(new[] { new NameValueViewModel<string>(string.Empty, StringTranslator.T("Unknown", "Verbs")) }).ToList());

        public string GenderLabel => StringTranslator.T("Gender", "Grid Editor");
        public IEnumerable<NameValueViewModel<string>> Genders => _genders ?? (_genders =
            (_verber.Config.SuggestConjugations.Genders ?? new string[0]).Select(p => new NameValueViewModel<string>(p, StringTranslator.T(p, "Verbs")))
                .Union(new[] { new NameValueViewModel<string>(string.Empty, StringTranslator.T("Unknown", "Verbs")) }).ToList());

        /// <summary>
        /// Handles PropertyChanged from TextEditing, and also direct calls with null arguments,
        /// which refresh everything.
        /// </summary>
        void UpdateGrammar(object sender, PropertyChangedEventArgs args)
        {
            if (!IsGrammarVisible)
                return;

            if (args == null || args.PropertyName == "SelectedText")
            {
                var text = TextEditing.Text.Text.Trim();
                // Empty or whitespace-only text is never counted as a verb or noun, so Verb and
                // Noun validation then fail.
                _isVerb = text.Length > 0 && _verber.IsVerb(text);
                // IsNoun's result is compared with false, so both true and null count as a noun;
                // only a definite false fails validation.
                _isNoun = text.Length > 0 && _nouner.IsNoun(text) != false;
                NotifyOfPropertyChange("PartOfSpeechDescription");
                NotifyOfPropertyChange("ValidationMessage");
            }

            // A change of part of speech alters which rows are visible and which description and
            // validation apply.
            if (args == null || args.PropertyName == "PartOfSpeech")
            {
                NotifyOfPropertyChange("IsNumberVisible");
                NotifyOfPropertyChange("IsGenderVisible");
                NotifyOfPropertyChange("IsPersonVisible");
                NotifyOfPropertyChange("PartOfSpeechDescription");
                NotifyOfPropertyChange("ValidationMessage");
            }
        }
    }
}
