/*
 * Defines the single shared letter command, which offers a translatable alphabet as its character
 * set. It always reports that it sets the cell caption itself. The stored character and its
 * default come from the InsertCharacterCommandDefinition base.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertLetterCommandDefinition : InsertCharacterCommandDefinition
    {
        private static InsertLetterCommandDefinition _instance;
        public static InsertLetterCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertLetterCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.Letter"; }
        }
        public override string DisplayName
        {
            get { return this.T("Letter"); }
        }
        public override string DisplayShortDescription
        {
            // Two translated sentences joined by Environment.NewLine. The long description returns
            // this same text.
            get { return this.T("Write a letter into the writing area.") + Environment.NewLine + this.T("This cell will be quicker to select when using dwell activation with fast typing."); }
        }
        public override string DisplayDescription
        {
            get { return DisplayShortDescription; }
        }
        /// <summary>
        /// Returns true for every parameter set; the dictionary is not inspected.
        /// </summary>
        public override bool SetsCaptionProgrammatically(ParameterDictionary parameters)
        {
            return true;
        }
        /// <summary>
        /// The alphabet string is passed through StringTranslator under the "Workspace" context, so
        /// a language's translation can supply a different set or order of letters. Each character
        /// of the result becomes one choice. The base default uses the first character of the
        /// null-language result.
        /// </summary>
        public override IEnumerable<char> GetCharacters(string language)
        {
            return StringTranslator.T("ABCDEFGHIJKLMNOPQRSTUVWXYZ", "Workspace", language: language).ToCharArray();
        }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "text.wmf";
        }
        protected InsertLetterCommandDefinition()
        {

        }
    }
}
