/*
 * Describes which form of a verb is wanted: a VerbPart plus either a participle type or the eight
 * conjugation dimensions held on Part. Equality and the hash depend on the part. Conjugation
 * states compare all eight dimensions, participle states compare only the type, and other parts
 * are equal whenever the part matches. Null and empty strings are treated alike throughout.
 * SetMissingToDefaults and Merge build new states, filling conjugation gaps either from the
 * configuration's suggested values and defaults or from a fallback state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.Text.TextProcessing.Grammar
{
    [DebuggerDisplay("{Time} {Number} {Gender} {Person} {Aspect} {Mood} {Voice} {Polarity} {SymbolReference} {VerbPart} {ParticipleType}")]
    public class VerbState : Part
    {
        public override Part Clone()
        {
            var state = new VerbState();
            state.CloneProperties(this);
            return state;
        }

        public void CloneProperties(VerbState state)
        {
            Aspect = state.Aspect;
            Mood = state.Mood;
            Number = state.Number;
            Gender = state.Gender;
            Person = state.Person;
            ParticipleType = state.ParticipleType;
            Polarity = state.Polarity;
            Time = state.Time;
            VerbPart = state.VerbPart;
            Voice = state.Voice;
        }

        /// <summary>
        /// Clears every dimension and the participle type and sets the part back to Root, so the
        /// result equals any other Root state.
        /// </summary>
        public void Reset()
        {
            Person = null;
            Number = null;
            Gender = null;
            Aspect = null;
            Time = null;
            Mood = null;
            Voice = null;
            Polarity = null;
            ParticipleType = null;
            VerbPart = VerbPart.Root;
        }

        /// <summary>
        /// Works on a clone and leaves the input unchanged. Only conjugation states are adjusted.
        /// Each dimension keeps its value if the configuration's suggested list for that dimension
        /// contains it and otherwise takes the configured default; a null list or a null value also
        /// yields the default. Example: Person "fourth" with suggested persons
        /// {"first","second","third"} and default "third" becomes "third".
        /// </summary>
        public static VerbState SetMissingToDefaults(VerbState verbState, VerbConfig verbConfig)
        {
            Func<IEnumerable<string>, string, string, string> getStateDefaultIfMissing = (availableStates, state, defaultValue) => state != null && availableStates != null && availableStates.Contains(state) ? state : defaultValue;
            var verbStateClone = (VerbState)verbState.Clone();
            if (verbStateClone.VerbPart == VerbPart.Conjugation)
            {
                verbStateClone.Person =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Persons, verbStateClone.Person, verbConfig.Defaults.Person);
                verbStateClone.Number =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Numbers, verbStateClone.Number, verbConfig.Defaults.Number);
                verbStateClone.Gender =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Genders, verbStateClone.Gender, verbConfig.Defaults.Gender);
                verbStateClone.Aspect =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Aspects, verbStateClone.Aspect, verbConfig.Defaults.Aspect);
                verbStateClone.Time =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Times, verbStateClone.Time, verbConfig.Defaults.Time);
                verbStateClone.Mood =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Moods, verbStateClone.Mood, verbConfig.Defaults.Mood);
                verbStateClone.Voice =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Voices, verbStateClone.Voice, verbConfig.Defaults.Voice);
                verbStateClone.Polarity =
                    getStateDefaultIfMissing(verbConfig.SuggestConjugations.Polarities, verbStateClone.Polarity, verbConfig.Defaults.Polarity);
            }

            return verbStateClone;
        }

        [XmlAttribute("participletype")]
        public string ParticipleType { get; set; }
        [XmlAttribute("part")]
        public VerbPart VerbPart { get; set; }

        /// <summary>
        /// String comparisons here are ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            var verbState = obj as VerbState;
            if (verbState == null) return false;
            if (VerbPart != verbState.VerbPart) return false;

            switch (VerbPart)
            {
                case VerbPart.Participle:
                    return NotNull(ParticipleType).Equals(NotNull(verbState.ParticipleType));
                case VerbPart.Conjugation:
                    return NotNull(Aspect).Equals(NotNull(verbState.Aspect))
                           && NotNull(Mood).Equals(NotNull(verbState.Mood))
                           && NotNull(Number).Equals(NotNull(verbState.Number))
                           && NotNull(Gender).Equals(NotNull(verbState.Gender))
                           && NotNull(Person).Equals(NotNull(verbState.Person))
                           && NotNull(Polarity).Equals(NotNull(verbState.Polarity))
                           && NotNull(Time).Equals(NotNull(verbState.Time))
                           && NotNull(Voice).Equals(NotNull(verbState.Voice));
                default:
                    return true;
            }
        }

        /// <summary>
        /// ToString includes exactly the fields that Equals compares for each part, so equal states
        /// produce equal hashes; this lets VerbState serve as a dictionary key, as the expanded
        /// conjugation rules lookup does.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        private string NotNull(string value)
        {
            return value ?? string.Empty;
        }

        public override string ToString()
        {
            switch (VerbPart)
            {
                case VerbPart.Participle:
                    return VerbPart + " " + NotNull(ParticipleType);
                case VerbPart.Conjugation:
                    // The dimension order here is person, number, gender, aspect, time, mood,
                    // voice, polarity.
                    return VerbPart + " " + NotNull(Person) + " " + NotNull(Number) + " " + NotNull(Gender)
                           + " " + NotNull(Aspect) + " " + NotNull(Time) + " " + NotNull(Mood)
                           + " " + NotNull(Voice) + " " + NotNull(Polarity);
                default:
                    return VerbPart.ToString();
            }
        }

        /// <summary>
        /// Builds a new state that takes the new state's part. For conjugations, each dimension
        /// that is null or empty in the new state is taken from the fallback. For participles, the
        /// type falls back only when the fallback is itself a VerbState. Other parts carry nothing
        /// over. Example: new {Conjugation, Person "first"} with a fallback whose Number is
        /// "plural" gives Person "first" and Number "plural".
        /// </summary>
        public static VerbState Merge(VerbState newVerbState, Part fallbackVerbState)
        {
            var result = new VerbState {VerbPart = newVerbState.VerbPart};
            if (result.VerbPart == VerbPart.Conjugation)
            {
                result.Aspect = !string.IsNullOrEmpty(newVerbState.Aspect) ? newVerbState.Aspect : fallbackVerbState.Aspect;
                result.Mood = !string.IsNullOrEmpty(newVerbState.Mood) ? newVerbState.Mood : fallbackVerbState.Mood;
                result.Number = !string.IsNullOrEmpty(newVerbState.Number) ? newVerbState.Number : fallbackVerbState.Number;
                result.Gender = !string.IsNullOrEmpty(newVerbState.Gender) ? newVerbState.Gender : fallbackVerbState.Gender;
                result.Person = !string.IsNullOrEmpty(newVerbState.Person) ? newVerbState.Person : fallbackVerbState.Person;
                result.Polarity = !string.IsNullOrEmpty(newVerbState.Polarity) ? newVerbState.Polarity : fallbackVerbState.Polarity;
                result.Time = !string.IsNullOrEmpty(newVerbState.Time) ? newVerbState.Time : fallbackVerbState.Time;
                result.Voice = !string.IsNullOrEmpty(newVerbState.Voice) ? newVerbState.Voice : fallbackVerbState.Voice;
            }
            else if (result.VerbPart == VerbPart.Participle && fallbackVerbState is VerbState verbState)
            {
                result.ParticipleType = !string.IsNullOrEmpty(newVerbState.ParticipleType) ? newVerbState.ParticipleType : verbState.ParticipleType;
            }

            return result;
        }
    }
}
