/*
 * Gives grammar commands a shared parameter layout and static helpers that read and write it. Text
 * and part of speech are stored under this class's own keys, while person, number and gender go
 * through the verb command base class. Separate helpers keep a form and a number in a plain
 * temporary dictionary. The sealed parameter list yields five fixed definitions and then whatever
 * a subclass adds.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public abstract class GrammarCommandDefinition : IndicatorCommandDefinition
    {
        private const string TextParameterKey = "text";
        private const string PartOfSpeechParameterKey = "pos";

        public static TextBase GetText(ParameterDictionary parameters)
        {
            // A direct cast: a stored value that is not a TextBase makes it throw.
            return (TextBase)parameters[TextParameterKey].Value;
        }

        public static void SetText(ParameterDictionary parameters, TextBase value)
        {
            // Clones before storing, so later edits to the caller's text do not change the stored
            // value; a null value throws on Clone.
            parameters[TextParameterKey].Value = DocumentController.ExtractSignificantChild(value.Clone());
        }

        public static PartOfSpeech GetPartOfSpeech(ParameterDictionary parameters)
        {
            // Unboxing cast, so a null or non-PartOfSpeech value throws.
            return (PartOfSpeech)parameters[PartOfSpeechParameterKey].Value;
        }

        public static void SetPartOfSpeech(ParameterDictionary parameters, PartOfSpeech value)
        {
            parameters[PartOfSpeechParameterKey].Value = value;
        }

        public static string GetPerson(ParameterDictionary parameters)
        {
            // Delegates to the verb base class so both command families share one way of storing
            // person.
            return VerbDataCommandDefinitionBase.GetPerson(parameters);
        }

        public static void SetPerson(ParameterDictionary parameters, string value)
        {
            VerbDataCommandDefinitionBase.SetPerson(parameters, value);
        }

        public static string GetNumber(ParameterDictionary parameters)
        {
            return VerbDataCommandDefinitionBase.GetNumber(parameters);
        }

        public static void SetNumber(ParameterDictionary parameters, string value)
        {
            VerbDataCommandDefinitionBase.SetNumber(parameters, value);
        }

        public static string GetGender(ParameterDictionary parameters)
        {
            return VerbDataCommandDefinitionBase.GetGender(parameters);
        }

        public static void SetGender(ParameterDictionary parameters, string value)
        {
            VerbDataCommandDefinitionBase.SetGender(parameters, value);
        }

        public static string GetTempForm(Dictionary<string, object> tempData)
        {
            // TryGetValue leaves value null for a missing key, and "as string" also maps a
            // non-string value to null, so both cases return null.
            tempData.TryGetValue("Form", out object value);
            return value as string;
        }

        public static void SetTempForm(Dictionary<string, object> tempData, string value)
        {
            // The indexer overwrites any existing "Form" entry instead of throwing.
            tempData["Form"] = value;
        }

        public static string GetTempNumber(Dictionary<string, object> tempData)
        {
            tempData.TryGetValue("Number", out object value);
            return value as string;
        }

        public static void SetTempNumber(Dictionary<string, object> tempData, string value)
        {
            tempData["Number"] = value;
        }

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                // Defaults: an empty Document, PartOfSpeech.Unknown and empty strings for person,
                // number and gender.
                yield return new TextBaseParameterDefinition(TextParameterKey, new Document());
                yield return new EnumParameterDefinition<PartOfSpeech>(PartOfSpeechParameterKey, PartOfSpeech.Unknown);
                yield return new StringParameterDefinition("person", string.Empty);
                yield return new StringParameterDefinition("number", string.Empty);
                yield return new StringParameterDefinition("gender", string.Empty);

                // Subclass definitions follow the five fixed ones; the getter is sealed, so
                // GrammarParameterDefinitions is the only way to extend the list.
                foreach (var definition in GrammarParameterDefinitions)
                    yield return definition;
            }
        }

        protected virtual IEnumerable<ParameterDefinition> GrammarParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

        public override bool SetsCaptionProgrammatically(ParameterDictionary parameters)
        {
            // Always true, whatever the parameters.
            return true;
        }
    }
}
