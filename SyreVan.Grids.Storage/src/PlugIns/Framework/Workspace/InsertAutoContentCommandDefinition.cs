/*
 * Defines the command that inserts automatically supplied content, such as a word list entry, into
 * the writing area, with its verb details carried in the command's parameter dictionary. The class
 * is a single shared instance with no display texts and no symbol pictures. Static getters and
 * setters read and write the dictionary by the keys declared in GrammarParameterDefinitions. Verb
 * details are stored as separate fields plus a boolean flag. GetVerbState only rebuilds a
 * VerbState after SetVerbState has raised that flag. SetParametersFromWordListItem fills the
 * word-level fields and leaves the verb fields and flag as they were.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertAutoContentCommandDefinition : GrammarCommandDefinition
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that. The constructor is private,
        /// so Instance is the only way to obtain an object of this class.
        /// </summary>
        private static InsertAutoContentCommandDefinition _instance;
        /// <summary>
        /// Flag key that gates GetVerbState. It defaults to false, and the only code here that sets
        /// it is SetVerbState.
        /// </summary>
        private const string HasVerbStateParameterKey = "hasVerbState";
        private const string InsertTextTypeParameterKey = "insertType";
        private const string AutoContentSourceParameterKey = "autoContentSource";
        public static InsertAutoContentCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertAutoContentCommandDefinition());
            }
        }
        /// <summary>
        /// Casts the stored object back to the enum, so the dictionary must hold this key with an
        /// InsertAutoContentType value. Its declared default is ReplaceCurrentWord.
        /// </summary>
        public static InsertAutoContentType GetInsertTextType(ParameterDictionary parameters)
        {
            return (InsertAutoContentType)parameters[InsertTextTypeParameterKey].Value;
        }
        public static void SetInsertTextType(ParameterDictionary parameters, InsertAutoContentType value)
        {
            parameters[InsertTextTypeParameterKey].Value = value;
        }
        /// <summary>
        /// Same pattern for the source of the content, whose declared default is
        /// UtteranceCommandType.Other.
        /// </summary>
        public static UtteranceCommandType GetAutoContentSource(ParameterDictionary parameters)
        {
            return (UtteranceCommandType)parameters[AutoContentSourceParameterKey].Value;
        }
        public static void SetAutoContentSource(ParameterDictionary parameters, UtteranceCommandType value)
        {
            parameters[AutoContentSourceParameterKey].Value = value;
        }
        public override string ID
        {
            get { return "action.insertautocontent"; }
        }
        /// <summary>
        /// The name and both descriptions are all null. Together with IsDisplayedInBrowser
        /// returning false, the command carries no user-facing text of its own.
        /// </summary>
        public override string DisplayName
        {
            get { return null; }
        }
        public override string DisplayShortDescription
        {
            get { return null; }
        }
        public override string DisplayDescription
        {
            get { return null; }
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.AutoContent; }
        }
        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }
        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        /// <summary>
        /// Returns null whenever the flag is false, even if the verb fields hold non-default
        /// values. With the declared defaults, a fresh dictionary therefore yields null. Otherwise
        /// the VerbState is built by VerbDataCommandDefinitionBase.GetVerbState from the stored
        /// fields.
        /// </summary>
        public static VerbState GetVerbState(ParameterDictionary parameters)
        {
            if (!(bool)parameters[HasVerbStateParameterKey].Value)
            {
                return null;
            }
            return VerbDataCommandDefinitionBase.GetVerbState(parameters);
        }
        /// <summary>
        /// The state must not be null, since every member is read. The flag is set first so a later
        /// GetVerbState call reads the fields back. Person, number and gender go through the
        /// inherited grammar setters, and the remaining parts go through
        /// VerbDataCommandDefinitionBase's static setters.
        /// </summary>
        public static void SetVerbState(ParameterDictionary parameters, VerbState state)
        {
            parameters[HasVerbStateParameterKey].Value = true;
            VerbDataCommandDefinitionBase.SetVerbPart(parameters, state.VerbPart);
            SetPerson(parameters, state.Person);
            SetNumber(parameters, state.Number);
            SetGender(parameters, state.Gender);
            VerbDataCommandDefinitionBase.SetAspect(parameters, state.Aspect);
            VerbDataCommandDefinitionBase.SetTime(parameters, state.Time);
            VerbDataCommandDefinitionBase.SetMood(parameters, state.Mood);
            VerbDataCommandDefinitionBase.SetVoice(parameters, state.Voice);
            VerbDataCommandDefinitionBase.SetPolarity(parameters, state.Polarity);
            VerbDataCommandDefinitionBase.SetParticiple(parameters, state.ParticipleType);
        }
        /// <summary>
        /// Declares the keys this command adds to the grammar parameters. Verb part is an enum
        /// defaulting to InfiniteOrUnclassified. The other verb fields are strings defaulting to
        /// empty.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> GrammarParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<UtteranceCommandType>(AutoContentSourceParameterKey, UtteranceCommandType.Other);
                yield return new EnumParameterDefinition<InsertAutoContentType>(InsertTextTypeParameterKey, InsertAutoContentType.ReplaceCurrentWord);
                yield return new BooleanParameterDefinition(HasVerbStateParameterKey, false);
                yield return new EnumParameterDefinition<VerbPart>("verbpart", VerbPart.InfiniteOrUnclassified);
                yield return new StringParameterDefinition("aspect", string.Empty);
                yield return new StringParameterDefinition("time", string.Empty);
                yield return new StringParameterDefinition("mood", string.Empty);
                yield return new StringParameterDefinition("voice", string.Empty);
                yield return new StringParameterDefinition("polarity", string.Empty);
                yield return new StringParameterDefinition("participle", string.Empty);
            }
        }
        /// <summary>
        /// No symbol pictures are referenced for any language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            return Enumerable.Empty<string>();
        }
        private InsertAutoContentCommandDefinition()
        {

        }
        /// <summary>
        /// Copies five word-level fields from the item. The verb-state flag and fields are not
        /// touched, so a verb state stored earlier stays visible to GetVerbState. Call SetVerbState
        /// separately to attach new verb details.
        /// </summary>
        public static void SetParametersFromWordListItem(ParameterDictionary parameters, WordListItem item)
        {
            SetText(parameters, item.Text);
            SetPartOfSpeech(parameters, item.PartOfSpeech);
            SetPerson(parameters, item.Person);
            SetNumber(parameters, item.Number);
            SetGender(parameters, item.Gender);
        }
    }
}
