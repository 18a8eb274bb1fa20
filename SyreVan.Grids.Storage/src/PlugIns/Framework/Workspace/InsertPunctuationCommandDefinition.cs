/*
 * Defines the single shared punctuation command, whose character set is a translatable string of
 * punctuation and symbol marks. Storage of the chosen mark and its default come from
 * InsertCharacterCommandDefinition.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertPunctuationCommandDefinition : InsertCharacterCommandDefinition
    {
        private static InsertPunctuationCommandDefinition _instance;
        public static InsertPunctuationCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertPunctuationCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.Punctuation"; }
        }
        public override string DisplayName
        {
            get { return this.T("Punctuation"); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Write a punctuation mark into the writing area."); }
        }
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }
        /// <summary>
        /// The whole mark string goes through StringTranslator under the "Workspace" context. Each
        /// character of the translated result is one choice. The base default is the first
        /// character of the null-language translation.
        /// </summary>
        public override IEnumerable<char> GetCharacters(string language)
        {
            return StringTranslator.T(".,?!'\"-@#()&*•;:[]{}\\/£€$=≠<>≤≥+÷×±%∞_", "Workspace", language: language).ToCharArray();
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One shared picture is used for the command whichever mark is selected.
            yield return "punctuation.wmf";
        }
        protected InsertPunctuationCommandDefinition()
        {

        }
    }
}
