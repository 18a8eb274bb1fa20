/*
 * Grammar categories for words; values 0 to 9 carry translated labels, and the later members have
 * none.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Grammar definition of a word within a contextual ContextualizedText object.
    /// </summary>
    public enum PartOfSpeech
    {
        [Translate( "Normal text", "Verbs" )]
        Unknown = 0,
        [Translate( "Noun", "Verbs" )]
        Noun = 1,
        [Translate( "Pronoun", "Verbs" )]
        Pronoun = 2,
        [Translate( "Verb", "Verbs" )]
        Verb = 3,
        [Translate( "Ignore", "Verbs" )]
        Ignore = 4,
        [Translate( "Prefix", "Verbs" )]
        Prefix = 5,
        [Translate( "Suffix", "Verbs" )]
        Suffix = 6,
        [Translate( "Question", "Verbs" )]
        Question = 7,
        [Translate( "Modal verb", "Verbs" )]
        VerbModal = 8,
        [Translate( "Auxiliary modal verb", "Verbs" )]
        VerbAuxillaryModal = 9,
        /// <summary>
        /// NoChange, Punctutation and Verb2 take the implicit values 10, 11 and 12; the rest of
        /// this line are aliases.
        /// </summary>
        NoChange, Punctutation, Verb2, None = Unknown, Auxillary = VerbAuxillaryModal,
        /// <summary>
        /// Other is set to 13, the value after Verb2, so adding a member before Verb2 would give
        /// that member the same value as Other.
        /// </summary>
        Undefined = Unknown, NotAGrammarWord = Ignore, Questions = Question, Other = 13
    }
}
