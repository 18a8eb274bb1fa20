/*
 * Parts of a verb, with lowercase XML names on the five core members; most later names are aliases
 * that reuse those five values.
 */
using System.Xml.Serialization;
using SyreVan.Translation;

namespace SyreVan.Text.TextProcessing.Grammar
{
    public enum VerbPart
    {
        [XmlEnum("root")]
        [Translate("Root", "Verbs")]
        Root,
        [XmlEnum("infinitive")]
        Infinitive, // Not translated!
        [XmlEnum("gerund")]
        Gerund,
        [XmlEnum("participle")]
        Participle,
        [XmlEnum("conjugation")]
        [Translate("Conjugation", "Verbs")]
        Conjugation,

        VerbPhrase = Participle,
        Form = Conjugation,
        Verb = Root,
        InfiniteOrUnclassified = Root,
        Finite = Conjugation,
        /// <summary>
        /// Unknown, PastParticiple, Any and Update take new values 5 to 8, after Conjugation (4),
        /// instead of aliasing a core member.
        /// </summary>
        Unknown = Conjugation + 1,
        Conjugate = Conjugation, None = Root, PresentParticiple = Gerund, PastParticiple = 6, Any = 7, Update = 8
    }
}
