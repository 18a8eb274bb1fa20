/*
 * Loads verb data from a zip stream and answers questions about verb forms. The constructor reads
 * the verbs XML entry, falls back to empty data when it is absent or of another version, expands
 * the data, and builds a case-insensitive index that maps each verb's root, stored participles and
 * conjugations, and rule-generated forms to the verb. GetRoot, GetVerbPart, GetForms and the other
 * lookups all start from that index. They then derive forms through the verb's own conjugations
 * and rules, using the configuration's defaults and suggested dimension values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Xml.Serialization;

namespace SyreVan.Text.TextProcessing.Grammar
{
    public class Verber
    {
        /// <summary>
        /// IsDefault treats this value as matching any default.
        /// </summary>
        public const string Wildcard = "*";

        public const string RootPlaceholder = "{root}";
        public const string PastParticiplePlaceholder = "{pastparticiple}";
        public const string InfinitivePlaceholder = "{infinitive}";
        public const string GerundPlaceholder = "{gerund}";

        private readonly VerbData _verbData;
        /// <summary>
        /// A root overwrites any earlier entry with the same text, while every other form keeps the
        /// first verb that claimed it.
        /// </summary>
        private readonly Dictionary<string, Verb> _verbs;

        public VerbConfig Config => _verbData.Config;
        public VerbData Data => _verbData;

        public Verber(Stream verbFile)
        {
            if (verbFile != null)
            {
                using (CompressedArchiveFolder folder = new CompressedArchiveFolder("verbs.zip", verbFile, ArchiveMode.Read))
                {
                    using (Stream entryStream = folder.GetEntry("verbs.xml").Read())
                    {
                        _verbData = SerializationHelper.Deserialize<VerbData>(entryStream);
                    }
                }
            }

            // A null stream, a null deserialization result or a version mismatch all leave
            // _verbData as empty VerbData, so it is never null afterwards.
            if (_verbData == null || _verbData.Version != VerbData.CurrentVersion)
            {
                _verbData = new VerbData();
            }

            _verbs = new Dictionary<string, Verb>(StringComparer.OrdinalIgnoreCase);
            // Groups each rule set's conjugation rules by template text before ExpandVerbData
            // runs; the lookup by verb.Rule below needs each verb's rule to be a key of this
            // dictionary.
            var ruleBuckets = _verbData.VerbRulesList.ToDictionary(l => l,
                l => l.ConjugationRules.ToLookup(r => r.Value, StringComparer.OrdinalIgnoreCase));
            VerbDataLoader.ExpandVerbData(_verbData);

            foreach (var verb in _verbData.Verbs)
            {
                if (!string.IsNullOrEmpty(verb.Root))
                {
                    _verbs[verb.Root] = verb;
                    foreach (var text in verb.Participles.Select(p => p.Value)
                        .Concat(verb.Conjugations.Select(c => c.Value)))
                    {
                        if (!string.IsNullOrEmpty(text) && !_verbs.ContainsKey(text))
                        {
                            _verbs.Add(text, verb);
                        }
                    }

                    if (verb.Rule != null)
                    {
                        foreach (var bucket in ruleBuckets[verb.Rule])
                        {
                            // A template is applied once per bucket, and only if some rule in the
                            // bucket is not covered by one of the verb's own conjugation parts.
                            // For example, a verb that spells out every state sharing one template
                            // adds nothing from that template.
                            if (bucket.Any(x => !verb.Conjugations.SelectMany(c => c.Parts).Any(p => p.IsConjugationFor(x))))
                            {
                                string result = VerbRuleHelper.ApplyRule(verb, bucket.Key);
                                if (!string.IsNullOrEmpty(result) && !_verbs.ContainsKey(result))
                                {
                                    _verbs.Add(result, verb);
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool IsVerb(string text)
        {
            // GetRoot returns empty rather than null for unknown text, which this check relies on.
            return !string.IsNullOrEmpty(GetRoot(text));
        }

        public bool IsQuestionAuxiliaryVerb(string text)
        {
            return GetQuestionAuxiliaryVerb(text) != null;
        }

        public bool IsPronoun(string text)
        {
            return _verbData.Pronouns.Any(x => x.Pronouns.Any(y => string.Equals(y.Value, text, StringComparison.OrdinalIgnoreCase)));
        }

        public VerbState GetStateFollowingVerb(string text)
        {
            return GetVerb(text)?.FollowedBy;
        }

        private AuxiliaryVerbData GetQuestionAuxiliaryVerb(string text)
        {
            // Uses the root when the text is a known form and the lowercased text otherwise, then
            // compares ordinally against each auxiliary's value.
            text = text.ToLower();
            var root = GetRoot(text);
            if (string.IsNullOrEmpty(root))
            {
                root = text;
            }

            return _verbData.QuestionAuxiliaryVerbs.FirstOrDefault(x => x.Value == root);
        }

        private Verb GetVerb(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (_verbs.TryGetValue(text, out var verb))
                {
                    return verb;
                }
            }

            return null;
        }

        /// <summary>
        /// Unknown, null or empty text gives an empty string.
        /// </summary>
        public string GetRoot(string text)
        {
            return GetVerb(text)?.Root ?? string.Empty;
        }

        public string GetVerbPart(string text, VerbState verbState)
        {
            var conjugations = GetVerb(text);
            if (conjugations == null)
            {
                return string.Empty;
            }

            switch (verbState.VerbPart)
            {
                case VerbPart.Root:
                    return conjugations.Root;
                case VerbPart.Participle:
                    return conjugations.GetParticiple(verbState.ParticipleType);
                case VerbPart.Conjugation:
                    {
                        // If text is the root, or is not among the verb's expanded conjugations,
                        // the requested state is completed with defaults and generated directly,
                        // and a Defective result becomes empty.
                        if (conjugations.Root.Equals(text, StringComparison.OrdinalIgnoreCase) ||
                            !VerbDataLoader.ExpandConjugations(conjugations, _verbData.Config).Any(c =>
                                c.Value != null && c.Value.Equals(text, StringComparison.OrdinalIgnoreCase)))
                        {
                            var result = conjugations.GetForm(VerbState.SetMissingToDefaults(verbState, _verbData.Config),
                                _verbData.Config, out _);
                            return result != VerbConstants.Defective ? result : string.Empty;
                        }

                        // Pairs each dimension name, in configured enumeration order, with its
                        // default; indexing 0 to 7 below needs at least eight dimensions.
                        var dimensions = _verbData.Config.SuggestConjugations.GetEnumerationOrder().Select((d, index) => new {d, index, defaultValue = _verbData.Config.Defaults.GetNamedProperty(d)}).ToArray();

                        // Otherwise text is a conjugated form. Each state part that produces it is
                        // merged with the request, so the request wins wherever it sets a value.
                        // Candidates are then sorted so that wildcard or default values in earlier
                        // dimensions come first, since true sorts before false here. The first one
                        // whose generated form isn't Defective is returned. Example: if text
                        // matches both a default-person part and another-person part, the
                        // default-person one is tried first.
                        var match = VerbDataLoader
                        .ExpandConjugations(conjugations, _verbData.Config).Where(c => c.Value != null &&
                            c.Value.Equals(text, StringComparison.OrdinalIgnoreCase))
                            .SelectMany(c => c.Parts)
                            .Select(p => VerbState.Merge(verbState, p))
                            .OrderByDescending(p => IsDefault(p.GetNamedProperty(dimensions[0].d), dimensions[0].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[1].d), dimensions[1].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[2].d), dimensions[2].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[3].d), dimensions[3].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[4].d), dimensions[4].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[5].d), dimensions[5].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[6].d), dimensions[6].defaultValue))
                            .ThenByDescending(p => IsDefault(p.GetNamedProperty(dimensions[7].d), dimensions[7].defaultValue))
                            .Select(p => conjugations.GetForm(VerbState.SetMissingToDefaults(p, _verbData.Config), _verbData.Config, out _))
                            .FirstOrDefault(c => c != VerbConstants.Defective);

                        return match ?? string.Empty;
                    }
                default:
                    throw new ArgumentException();
            }
        }

        internal static bool IsDefault(string value, string defaultValue)
        {
            return value == Wildcard || value == defaultValue;
        }

        public IEnumerable<VerbConjugateSymbol> GetForms(string text, VerbState verbState, bool conjugationsOnly)
        {
            // Takes duplicate filtering and the full suggestion list from the loaded
            // configuration.
            return GetForms(text, verbState, conjugationsOnly, _verbData.Config.Options.FilterDuplicateSuggestions, _verbData.Config.AllForms);
        }

        public IEnumerable<VerbConjugateSymbol> GetForms(string text, VerbState verbState, bool conjugationsOnly, bool filterDuplicateSuggestions, VerbSuggestion[] allForms)
        {
            var v = GetVerb(text);
            if (v == null)
            {
                return new VerbConjugateSymbol[0];
            }

            var forms = new List<VerbConjugateSymbol>();

            // Each suggestion is kept unless all of these hold: FilterAllForms is on, the request
            // differs from a freshly constructed VerbState, the suggestion is a conjugation, and
            // it is not a conjugation for the request.
            if (allForms != null)
            {
                foreach (var form in allForms.Where(f =>
                    !_verbData.Config.Options.FilterAllForms || verbState.Equals(new VerbState()) || f.VerbState.VerbPart != VerbPart.Conjugation ||
                    f.VerbState.IsConjugationFor(verbState)))
                {
                    forms.Add(new VerbConjugateSymbol(v, form.VerbState,
                        _verbData.Config, form.SuggestionSymbolReference));
                }
            }
            else
            {
                foreach (var state in Config.Forms)
                {
                    if (state.VerbPart == VerbPart.Conjugation)
                    {
                        // When the request equals a fresh VerbState, each configured form supplies
                        // the values; otherwise the request is used for every conjugation form.
                        var formVerbState = verbState.Equals(new VerbState()) ? state : verbState;
                        var conjugations = _verbData.Config.SuggestConjugations;
                        // For each dimension, GetValuesForDimension yields either one fixed value
                        // or all suggested values, so the nested loops produce their cross
                        // product. Example: an unset person with three suggested persons, with
                        // every other dimension fixed, gives three forms.
                        var dimensions = conjugations.GetEnumerationOrder().Select((d, index) => new {d, index, values = GetValuesForDimension(formVerbState.GetNamedProperty(d), conjugations.GetNamedProperty(d))}).ToArray();

                        Func<string[], string, string> getNamedValue = (values, dimension) =>
                        {
                            // Maps a dimension name to its position in enumeration order, which is
                            // also its position in values; a name not in that order yields null.
                            var index = dimensions.SingleOrDefault(d => d.d == dimension)?.index;
                            return index == null ? null : values[index.Value];
                        };

                        // The loop variable names are positional only: the variable bound to
                        // dimensions[i] lands in values[i], whatever that dimension is named, and
                        // getNamedValue maps names back through those positions. The first
                        // dimension varies fastest.
                        foreach (var voice in dimensions[7].values)
                        foreach (var polarity in dimensions[6].values)
                        foreach (var mood in dimensions[5].values)
                        foreach (var time in dimensions[4].values)
                        foreach (var aspect in dimensions[3].values)
                        foreach (var gender in dimensions[2].values)
                        foreach (var number in dimensions[1].values)
                        foreach (var person in dimensions[0].values)
                        {
                            var values = new[] { person, number, gender, aspect, time, mood, polarity, voice };
                            forms.Add(new VerbConjugateSymbol(v, new VerbState
                            {
                                VerbPart = VerbPart.Conjugation,
                                Person = getNamedValue(values, "person"),
                                Number = getNamedValue(values, "number"),
                                Gender = getNamedValue(values, "gender"),
                                Aspect = getNamedValue(values, "aspect"),
                                Time = getNamedValue(values, "time"),
                                Mood = getNamedValue(values, "mood"),
                                Voice = getNamedValue(values, "voice"),
                                Polarity = getNamedValue(values, "polarity")
                            }, _verbData.Config));
                        }
                    }
                    else
                    {
                        // Non-conjugation forms are generated from the root through GetVerbPart.
                        forms.Add(new VerbConjugateSymbol(GetVerbPart(v.Root, state), state, true));
                    }
                }
            }

            // Drops Defective forms and, when conjugationsOnly is set, every form that is not a
            // conjugation.
            forms = forms.Where(s => s.Conjugate != VerbConstants.Defective &&
                                     (!conjugationsOnly || s.Form.VerbPart == VerbPart.Conjugation)).ToList();

            if(!filterDuplicateSuggestions) {
                return forms;
            }

            // AllForms results are deduplicated by conjugated text, keeping the first of each; the
            // other path uses VerbConjugateSymbol's own equality.
            return allForms != null
                ? forms.GroupBy(s => s.Conjugate).Select(s => s.First()).ToList()
                : forms.Distinct().ToList();
        }

        /// <summary>
        /// Returns a one-element array holding null when the dimension has no suggested values, so
        /// that dimension contributes exactly one pass with an unset value. A value found in the
        /// list is kept alone, and a null or unlisted value expands to all suggestions.
        /// </summary>
        internal static string[] GetValuesForDimension(string value, string[] possibleValues)
        {
            if (possibleValues == null)
            {
                return new string[1];
            }

            if (value != null && possibleValues.Contains(value))
            {
                return new[] {value};
            }

            return possibleValues;
        }
    }
}
