/*
 * Groups one language's settings: an activity flag, a language tag, public and private voices, and
 * the replacement lists. The constructor creates every member and defaults to an active en-GB
 * entry, so no member starts null. IUserLanguage sees the voices as IVoiceSettings and
 * Pronunciations as the base dictionary type.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class UserLanguage : KeepsUnknownNodesBase, IUserLanguage
    {

        public bool IsActive { get; set; }
        public string Language { get; set; }

        public VoiceSettings PublicVoice { get; set; }
        public PrivateVoiceSettings PrivateVoice { get; set; }

        IVoiceSettings IUserLanguage.PublicVoice => PublicVoice;
        IVoiceSettings IUserLanguage.PrivateVoice => PrivateVoice;

        /// <summary>
        /// A plain Collection, so unlike the three dictionaries below, its entries are neither
        /// trimmed nor matched case-insensitively.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(TextReplacement))]
        public Collection<TextReplacement> MyPictures { get; set; }

        /// <summary>
        /// Pronunciations, Capitalisations and AbbreviationExpansions all trim and lower-case their
        /// keys through CaseInsensitiveTextReplacementDictionary.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(TextReplacement))]
        public CaseInsensitiveTextReplacementDictionary Pronunciations { get; set; }

        TextReplacementDictionary IUserLanguage.Pronunciations => Pronunciations;

        [XmlArray]
        [XmlArrayItem(typeof(TextReplacement))]
        public CaseInsensitiveTextReplacementDictionary Capitalisations { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(TextReplacement))]
        public CaseInsensitiveTextReplacementDictionary AbbreviationExpansions { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(string))]
        public SmallWordsCollection SmallWords { get; set; }

        public UserLanguage()
        {
            IsActive = true;
            Language = "en-GB";
            PublicVoice = new VoiceSettings();
            PrivateVoice = new PrivateVoiceSettings();
            MyPictures = new Collection<TextReplacement>();
            Pronunciations = new CaseInsensitiveTextReplacementDictionary();
            Capitalisations = new CaseInsensitiveTextReplacementDictionary();
            AbbreviationExpansions = new CaseInsensitiveTextReplacementDictionary();
            SmallWords = new SmallWordsCollection();
        }
        
    }
}
