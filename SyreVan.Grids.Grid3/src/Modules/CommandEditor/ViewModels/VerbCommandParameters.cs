/*
 * Builds the editor panel for a command's verb settings: the verb part choice, a combo box for
 * each grammatical category the locale suggests, and a live example sentence. Every property reads
 * and writes straight into Command.Model.Parameters through VerbDataCommandDefinitionBase, then
 * refreshes the command list's programmatic caption and raises its own change notice. The category
 * editors are created once in the constructor, and OnVerbPartChanged removes them from Items and
 * puts them back only when the verb part is Conjugate. Subclasses supply the unknown-option text
 * and the factory for the verb part editor.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Services;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public abstract class VerbDataCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// Category editors; each stays null when the locale's suggested conjugations give no list
        /// for it, and OnVerbPartChanged skips null ones when reinserting.
        /// </summary>
        private readonly CommandParameterViewModel _personEditor;
        private readonly CommandParameterViewModel _numberEditor;
        private readonly CommandParameterViewModel _genderEditor;
        private readonly CommandParameterViewModel _timeEditor;
        private readonly CommandParameterViewModel _aspectEditor;
        private readonly CommandParameterViewModel _voiceEditor;
        private readonly CommandParameterViewModel _polarityEditor;
        private readonly CommandParameterViewModel _moodEditor;

        /// <summary>
        /// Lazily yields the verb part choices: Infinitive first, then one Participle entry per
        /// participle type of the grid set's locale, then Conjugate. With two participle types that
        /// is four options; with no grid editor only Infinitive and Conjugate. As an iterator it
        /// reads GridEditor when enumerated, not when called.
        /// </summary>
        protected static IEnumerable<NameValueViewModel<VerbPartAndParticipleTypeData>> GetOptions(CommandViewModel command)
        {
            yield return new NameValueViewModel<VerbPartAndParticipleTypeData>(new VerbPartAndParticipleTypeData { VerbPart = VerbPart.Infinitive },
                EnumTranslator.GetTranslation(VerbPart.Infinitive));

            if (command.EditingContext.GridEditor != null)
            {
                foreach (var participleType in command.EditingContext.GridEditor.GridSet.Locale.Verber.Config.ParticipleTypes)
                {
                    yield return new NameValueViewModel<VerbPartAndParticipleTypeData>(new VerbPartAndParticipleTypeData
                    {
                        VerbPart = VerbPart.Participle,
                        ParticipleType = participleType
                    }, StringTranslator.T(participleType, "Verbs"));
                }
            }

            yield return new NameValueViewModel<VerbPartAndParticipleTypeData>(new VerbPartAndParticipleTypeData { VerbPart = VerbPart.Conjugate },
                EnumTranslator.GetTranslation(VerbPart.Conjugate));
        }

        public VerbPartAndParticipleTypeData VerbPartAndParticipleType
        {
            get
            {
                // Assembled afresh on each read from the two stored parameters, so there is no
                // cached copy to keep in sync.
                return new VerbPartAndParticipleTypeData()
                {
                    VerbPart = VerbDataCommandDefinitionBase.GetVerbPart(Command.Model.Parameters),
                    ParticipleType = VerbDataCommandDefinitionBase.GetParticiple(Command.Model.Parameters)
                };
            }
            set
            {
                // Both halves are written before the caption refresh so the refreshed caption sees
                // the new verb part and participle type together.
                VerbDataCommandDefinitionBase.SetVerbPart(Command.Model.Parameters, value.VerbPart);
                VerbDataCommandDefinitionBase.SetParticiple(Command.Model.Parameters, value.ParticipleType);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => VerbPartAndParticipleType);
            }
        }

        /// <summary>
        /// Person and the seven properties after it share one pattern: the getter reads the stored
        /// string, and the setter writes it, refreshes the programmatic caption, then notifies. The
        /// unknown option in each combo box carries an empty string as its value.
        /// </summary>
        public string Person
        {
            get { return VerbDataCommandDefinitionBase.GetPerson(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetPerson(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Person);
            }
        }

        public string Number
        {
            get { return VerbDataCommandDefinitionBase.GetNumber(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetNumber(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Number);
            }
        }

        public string Gender
        {
            get { return VerbDataCommandDefinitionBase.GetGender(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetGender(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Gender);
            }
        }

        public string Time
        {
            get { return VerbDataCommandDefinitionBase.GetTime(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetTime(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Time);
            }
        }

        public string Aspect
        {
            get { return VerbDataCommandDefinitionBase.GetAspect(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetAspect(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Aspect);
            }
        }

        public string Voice
        {
            get { return VerbDataCommandDefinitionBase.GetVoice(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetVoice(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Voice);
            }
        }

        public string Polarity
        {
            get { return VerbDataCommandDefinitionBase.GetPolarity(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetPolarity(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Polarity);
            }
        }

        public string Mood
        {
            get { return VerbDataCommandDefinitionBase.GetMood(Command.Model.Parameters); }
            set
            {
                VerbDataCommandDefinitionBase.SetMood(Command.Model.Parameters, value);
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(() => Mood);
            }
        }

        /// <summary>
        /// Prefers the grid set's locale; with no grid editor open it falls back to the UI locale
        /// from the global translation service, so the constructor and Example still have a locale
        /// to work with.
        /// </summary>
        private ILocale Locale
        {
            get
            {
                if (Command.EditingContext.GridEditor == null)
                {
                    return ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(true);
                }

                return Command.EditingContext.GridEditor.GridSet.Locale;
            }
        }

        /// <summary>
        /// Lists all nine properties Example is built from, since none of their setters names
        /// Example in its own notice.
        /// </summary>
        [DependsOn(nameof(VerbPartAndParticipleType), 
            nameof(Aspect),
            nameof(Mood),
            nameof(Number),
            nameof(Gender),
            nameof(Person),
            nameof(Polarity),
            nameof(Time),
            nameof(Voice))]
        public string Example
        {
            get
            {
                // A verb part value outside the VerbPart enum yields null instead of an example.
                if (!Enum.IsDefined(typeof(VerbPart), VerbPartAndParticipleType.VerbPart))
                {
                    return null;
                }

                // The sample verb is "be" translated into the chosen locale, so the example
                // follows the grid set's language.
                var verb = StringTranslator.T("be", "Verbs", null, Locale.Name);

                VerbState verbState = new VerbState()
                {
                    VerbPart = VerbPartAndParticipleType.VerbPart,
                    Aspect = Aspect,
                    Mood = Mood,
                    Number = Number,
                    Gender = Gender,
                    Person = Person,
                    Polarity = Polarity,
                    Time = Time,
                    Voice = Voice,
                    ParticipleType = VerbPartAndParticipleType.ParticipleType
                };

                // The as cast gives null when the ILocale is not the concrete Locale type. The
                // result fills a translated template with the base verb and its inflected form.
                var inflected = GrammarHelper.ModifyVerb(verb, verbState, Locale as Locale);
                return string.Format(StringTranslator.T("Example: '{0}' changes to '{1}'.", "Verbs"), verb, inflected);
            }
        }

        /// <summary>
        /// Adds the verb part editor, then one combo box per category whose suggested list exists,
        /// each ending with the unknown option, then the example text block, and finally hooks
        /// OnVerbPartChanged to verb part changes. An empty but non-null list still gets an editor
        /// holding only the unknown option.
        /// </summary>
        protected VerbDataCommandParametersViewModel(CommandViewModel command, string unknownText,
            Func<System.Linq.Expressions.Expression<Func<VerbPartAndParticipleTypeData>>, CommandParameterEditorViewModelBase> createParameterEditor)
            : base(command)
        {
            AddItem(createParameterEditor(() => VerbPartAndParticipleType), StringTranslator.T("Verb part", "Verbs"));

            // Read through Locale, so it comes from the UI locale when no grid editor is open.
            var suggestConjugations = Locale.Verber.Config.SuggestConjugations;

            if (suggestConjugations.Persons != null)
            {
                _personEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Person, CreateOptions(suggestConjugations.Persons, unknownText)),
                    StringTranslator.T("Person", "Verbs"), 1);
            }

            if (suggestConjugations.Genders != null)
            {
                _genderEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Gender, CreateOptions(suggestConjugations.Genders, unknownText)),
                    StringTranslator.T("Gender", "Verbs"), 2);
            }

            if (suggestConjugations.Numbers != null)
            {
                _numberEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Number, CreateOptions(suggestConjugations.Numbers, unknownText)),
                    StringTranslator.T("Number", "Verbs"), 3);
            }

            if (suggestConjugations.Aspects != null)
            {
                _aspectEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Aspect, CreateOptions(suggestConjugations.Aspects, unknownText)),
                    StringTranslator.T("Aspect", "Verbs"), 4);
            }

            if (suggestConjugations.Moods != null)
            {
                _moodEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Mood, CreateOptions(suggestConjugations.Moods, unknownText)),
                    StringTranslator.T("Mood", "Verbs"), 5);
            }

            if (suggestConjugations.Times != null)
            {
                _timeEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Time, CreateOptions(suggestConjugations.Times, unknownText)),
                    StringTranslator.T("Time", "Verbs"), 6);
            }

            if (suggestConjugations.Voices != null)
            {
                _voiceEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Voice, CreateOptions(suggestConjugations.Voices, unknownText)),
                    StringTranslator.T("Voice", "Verbs"), 7);
            }

            if (suggestConjugations.Polarities != null)
            {
                _polarityEditor = AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Polarity, CreateOptions(suggestConjugations.Polarities, unknownText)),
                    StringTranslator.T("Polarity", "Verbs"), 8);
            }

            // Example is read-only, so this item only displays the generated sentence.
            AddItem(new TextBlockCommandParameterEditorViewModel(() => Example), 9);

            // Registered last, after every category editor field is assigned, because the handler
            // removes and reinserts those editors.
            AddRemotelyUndoablePropertyChangedEventHandler(() => VerbPartAndParticipleType, OnVerbPartChanged);
        }

        /// <summary>
        /// Pairs each raw value with its translation as display name and appends the unknown option
        /// with an empty value; for the list first, second this gives three items, the last being
        /// the unknown one.
        /// </summary>
        internal static ObservableCollection<ComboBoxStringItemViewModel> CreateOptions(IEnumerable<string> items, string unknownText)
        {
            return items
                .Select(x => new ComboBoxStringItemViewModel(x, StringTranslator.T(x, "Verbs")))
                .AddUnknownOption(unknownText)
                .ToObservableCollection();
        }

        /// <summary>
        /// Removes all eight category editors, then for Conjugate alone reinserts the non-null ones
        /// from index 1 in the fixed order person, number, gender, time, aspect, voice, polarity,
        /// mood.
        /// </summary>
        private void OnVerbPartChanged(object sender, VerbPartAndParticipleTypeData e)
        {
            Items.Remove(_personEditor);
            Items.Remove(_numberEditor);
            Items.Remove(_genderEditor);
            Items.Remove(_timeEditor);
            Items.Remove(_aspectEditor);
            Items.Remove(_voiceEditor);
            Items.Remove(_polarityEditor);
            Items.Remove(_moodEditor);

            switch (VerbPartAndParticipleType.VerbPart)
            {
                case VerbPart.Conjugate:
                    // i advances only when an editor is inserted, so missing categories leave no
                    // gaps: with only person and number present they land at indices 1 and 2.
                    int i = 1;
                    if (_personEditor != null) Items.Insert(i++, _personEditor);
                    if (_numberEditor != null) Items.Insert(i++, _numberEditor);
                    if (_genderEditor != null) Items.Insert(i++, _genderEditor);
                    if (_timeEditor != null) Items.Insert(i++, _timeEditor);
                    if (_aspectEditor != null) Items.Insert(i++, _aspectEditor);
                    if (_voiceEditor != null) Items.Insert(i++, _voiceEditor);
                    if (_polarityEditor != null) Items.Insert(i++, _polarityEditor);
                    if (_moodEditor != null) Items.Insert(i++, _moodEditor);
                    break;
                // For these parts the category editors stay removed.
                case VerbPart.None:
                case VerbPart.Infinitive:
                case VerbPart.Participle:
                    break;
                // PastParticiple and PresentParticiple throw InvalidOperationException, and any
                // value not listed throws ArgumentOutOfRangeException.
                case VerbPart.PastParticiple:
                case VerbPart.PresentParticiple:
                    throw new InvalidOperationException("This verb part is no longer supported");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    internal static class VerbComboBoxHelper
    {
        /// <summary>
        /// Appends one entry with an empty string value after the given items, and a null caption
        /// falls back to the translated word Unknown. Concat keeps the result lazy until it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<ComboBoxStringItemViewModel> AddUnknownOption(this IEnumerable<ComboBoxStringItemViewModel> values,
            string unknownString = null)
        {
            unknownString = unknownString ?? StringTranslator.T("Unknown", "Verbs");
            return values.Concat(new[] { new ComboBoxStringItemViewModel(string.Empty, unknownString) });
        }
    }
}
