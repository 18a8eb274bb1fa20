/*
 * Shared base for the calculator's digit keys. Each subclass passes a display name and a key
 * character, and the texts, audio description and symbol name are all built from those two
 * strings.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public abstract class NumericCommandDefinitionBase : CalculatorCommandDefinitionBase
    {
        /// <summary>
        /// Holds the name exactly as the subclass translated it at construction. The short
        /// description, by contrast, is translated again on each read.
        /// </summary>
        private readonly string _keyname;
        private readonly string _keyCharacter;

        public override string DisplayName
        {
            get { return _keyname; }
        }

        /// <summary>
        /// For the key character "8" this gives "Enter 8 into the calculator.", provided the
        /// translation keeps {0}. The long description returns this same text.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return string.Format(StringTranslator.T("Enter {0} into the calculator.", "Calculator"), _keyCharacter); }
        }
        
        public override string DisplayDescription
        {
            get { return DisplayShortDescription; }
        }

        /// <summary>
        /// Always empty for digit keys. GetAudioDescription below supplies the stored name
        /// separately.
        /// </summary>
        public override string CellCaption
        {
            get { return string.Empty; }
        }

        public override string GetAudioDescription(ParameterDictionary parameters)
        {
            return DisplayName;
        }

        /// <summary>
        /// Builds the file name from the key character, so "8" gives "8.wmf". The language is not
        /// used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return _keyCharacter + ".wmf";
        }

        protected NumericCommandDefinitionBase(string keyName, string keyCharacter)
        {
            _keyname = keyName;
            _keyCharacter = keyCharacter;
        }
    }
}
