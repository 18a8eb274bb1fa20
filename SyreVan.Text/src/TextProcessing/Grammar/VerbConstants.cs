/*
 * Gathers the string names used for verb dimensions and their values: Dimensions lists the eight
 * dimension names, and each nested class lists the values one dimension may take, with Participles
 * naming non-finite forms. The time, number and voice strings are the ones the NounState
 * extensions switch on.
 */
namespace SyreVan.Text.TextProcessing.Grammar;

public static class VerbConstants
{
    /// <summary>
    /// A static field, not a const like the rest, so its value is read at run time rather than
    /// copied into callers at compile time.
    /// </summary>
    public static string Defective = "-";

    public static class Dimensions
    {
        public const string Person = "person";

        public const string Number = "number";

        public const string Gender = "gender";

        public const string Time = "time";

        public const string Aspect = "aspect";

        public const string Mood = "mood";

        public const string Voice = "voice";

        public const string Polarity = "polarity";

        /// <summary>
        /// Builds a new array on every read, so a caller that changes its copy does not affect
        /// others; it holds the eight constants above in declaration order.
        /// </summary>
        public static string[] All => new string[8] { "person", "number", "gender", "time", "aspect", "mood", "voice", "polarity" };
    }

    public static class Moods
    {
        public const string Indicative = "indicative";

        public const string Conjunctive = "conjunctive";

        public const string Conditional = "conditional";

        public const string Imperative = "imperative";

        public const string Subjunctive = "subjunctive";

        public const string Interrogative = "interrogative";
    }

    public static class Aspects
    {
        public const string Simple = "simple";

        public const string Continuous = "continuous";

        public const string Perfect = "perfect";

        public const string Imperfect = "imperfect";

        public const string Indefinite = "indefinite";
    }

    public static class Times
    {
        public const string Past = "past";

        public const string Present = "present";

        public const string Future = "future";
    }

    public static class Voices
    {
        public const string Active = "active";

        public const string Passive = "passive";
    }

    public static class Genders
    {
        public const string Male = "male";

        public const string Female = "female";

        public const string Neutral = "neutral";
    }

    public static class Persons
    {
        public const string First = "first";

        public const string Second = "second";

        public const string SecondFormal = "secondformal";

        public const string Third = "third";
    }

    public static class Numbers
    {
        public const string Singular = "singular";

        public const string Plural = "plural";
    }

    public static class Polarities
    {
        public const string Positive = "positive";

        public const string Negative = "negative";
    }

    public static class Participles
    {
        /// <summary>
        /// Participle names are not among the dimension names in Dimensions.All.
        /// </summary>
        public const string Infinitive = "infinitive";

        public const string ImperfectInfinitive = "imperfectinfinitive";

        public const string PerfectInfinitive = "perfectinfinitive";

        public const string Gerund = "gerund";

        public const string PresentParticiple = "presentparticiple";

        public const string PastParticiple = "pastparticiple";
    }
}
