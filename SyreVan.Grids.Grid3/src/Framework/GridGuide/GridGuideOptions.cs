/*
 * Supplies the choices for a grid set's guide link, each pairing a slug path as the value with a
 * display name. Every value except the first starts with '/'. The sequence is built lazily, so
 * each enumeration runs the translation lookups again and uses the language current at that
 * moment.
 */
using SyreVan.ComponentModel;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Framework.GridGuide
{
    public static class GridGuideOptions
    {
        /// <summary>
        /// Options are returned in the fixed order written here. That order is sorted by display
        /// name, with numbered variants in numeric order, after the leading None entry. A new entry
        /// keeps this order only if it is placed by hand.
        /// </summary>
        public static IEnumerable<NameValueViewModel<string>> GetGridGuideSlugOptions()
        {
            // The first option has a null value so a grid set can have no guide, and callers must
            // allow for a null slug. Its name is translated in the 'Grid Set Settings' context.
            yield return new NameValueViewModel<string>(null, StringTranslator.T("None", "Grid Set Settings"));
            // Names passed as plain strings are shown unchanged in every language. Only names
            // wrapped in StringTranslator.T, such as the camera or clock entries, are translated,
            // and all of them use the same context.
            yield return new NameValueViewModel<string>("/alpha-core", "Alpha Core");
            yield return new NameValueViewModel<string>("/amazon-echo", "Amazon Echo");
            yield return new NameValueViewModel<string>("/beeline", "Beeline");
            yield return new NameValueViewModel<string>("/camera", StringTranslator.T("Camera", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/clock", StringTranslator.T("Clock", "Grid Set Settings"));
            // The slug and the display name can differ, as they do here. Look entries up by value
            // instead of deriving one from the other.
            yield return new NameValueViewModel<string>("/disney", "Disney Plus");
            yield return new NameValueViewModel<string>("/efshar-lomar", "Efshar Lomar");
            yield return new NameValueViewModel<string>("/email", StringTranslator.T("Email", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/environment-control", "Environment Control");
            yield return new NameValueViewModel<string>("/facebook", "Facebook");
            yield return new NameValueViewModel<string>("/fast-talker", "Fast Talker");
            yield return new NameValueViewModel<string>("/fast-talker-large-cell", "Fast Talker Large Cell");
            yield return new NameValueViewModel<string>("/first-words", "First Words");
            yield return new NameValueViewModel<string>("/hakol-kalul", "Hakol Kalul");
            yield return new NameValueViewModel<string>("/instagram", "Instagram");
            yield return new NameValueViewModel<string>("/interactive-learning", StringTranslator.T("Interactive Learning", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/minds-eye", "Mind's Eye");
            yield return new NameValueViewModel<string>("/music-and-video", StringTranslator.T("Music And Video", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/netflix", StringTranslator.T("Netflix", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/notes", StringTranslator.T("Notes", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/outlook-calendar", "Outlook Calendar");
            yield return new NameValueViewModel<string>("/parlaconme-advanced", "ParlaConMe - Advanced");
            yield return new NameValueViewModel<string>("/parlaconme-beginner", "ParlaConMe - Beginner");
            yield return new NameValueViewModel<string>("/parlaconme-competence", "ParlaConMe - Competence");
            yield return new NameValueViewModel<string>("/parlaconme-starter", "ParlaConMe - Starter");
            yield return new NameValueViewModel<string>("/podd", "PODD");
            yield return new NameValueViewModel<string>("/simple-email", StringTranslator.T("Simple Email", "Grid Set Settings"));
            // Slugs are returned exactly as written, including the uppercase letters in this one
            // and in the learning HC entry. Nothing here normalises case.
            yield return new NameValueViewModel<string>("/simple-SMS", StringTranslator.T("Simple SMS", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/skype", "Skype");
            yield return new NameValueViewModel<string>("/sms", StringTranslator.T("SMS", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/soundbox", "Soundbox");
            yield return new NameValueViewModel<string>("/spotify", "Spotify");
            yield return new NameValueViewModel<string>("/super-core-30", "Super Core 30");
            yield return new NameValueViewModel<string>("/super-core-50", "Super Core 50");
            yield return new NameValueViewModel<string>("/super-core-learning", "Super Core Learning");
            yield return new NameValueViewModel<string>("/super-core-learning-HC", "Super Core Learning HC");
            yield return new NameValueViewModel<string>("/symbol-talker", StringTranslator.T("Symbol Talker", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/symoji", "Symoji");
            yield return new NameValueViewModel<string>("/text-talker", StringTranslator.T("Text Talker", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/twitter", "Twitter");
            yield return new NameValueViewModel<string>("/vocabulary-for-life", "Vocabulary For Life");
            yield return new NameValueViewModel<string>("/voco-chat", "Voco Chat");
            yield return new NameValueViewModel<string>("/web-browser", StringTranslator.T("Web Browser", "Grid Set Settings"));
            yield return new NameValueViewModel<string>("/whatsapp", "WhatsApp");
            yield return new NameValueViewModel<string>("/wordpower-25", "WordPower 25");
            yield return new NameValueViewModel<string>("/wordpower-60", "WordPower 60");
            yield return new NameValueViewModel<string>("/wordpower-100", "WordPower 100");
            yield return new NameValueViewModel<string>("/youtube", "Youtube");
        }
    }
}
