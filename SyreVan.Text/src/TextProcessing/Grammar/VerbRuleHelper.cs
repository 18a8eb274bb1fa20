/*
 * Turns a verb's rule templates into text. A VerbState first selects a template from the verb's
 * rule data: the root placeholder, a participle rule or an expanded conjugation rule. The
 * template's brace placeholders are then replaced one at a time. Participle placeholders prefer a
 * participle stored on the verb and otherwise go back through the participle rule, while any other
 * placeholder takes the verb's matching rule placeholder value or becomes empty.
 */
using System;
using System.Linq;

namespace SyreVan.Text.TextProcessing.Grammar
{
    public static class VerbRuleHelper
    {
        public static readonly string[] BuiltInPlaceholders = { Verber.RootPlaceholder, Verber.GerundPlaceholder, Verber.InfinitivePlaceholder, Verber.PastParticiplePlaceholder };

        /// <summary>
        /// Returns null when the verb has no rule or the rule has no template for this state.
        /// </summary>
        public static string ApplyRule(Verb verb, VerbState verbState)
        {
            if (verb.Rule == null)
                return null;

            string rule = GetRule(verb.Rule, verbState);
            return rule != null ? ApplyRule(verb, rule) : null;
        }

        public static string ApplyRule(Verb verb, string value)
        {
            if (value == null) return null;
            int startIndex;
            // Each pass replaces the text from the first '{' through the first '}'. Example:
            // "{root}ing" with root "walk" becomes "walking". The loop stops when no '{' remains
            // or when the first '}' comes before the first '{', which leaves the rest unchanged.
            // Inserted text is scanned again on the next pass.
            while ((startIndex = value.IndexOf('{')) != -1)
            {
                var endIndex = value.IndexOf('}');
                if (endIndex != -1 && endIndex > startIndex)
                {
                    var placeholder = value.Substring(startIndex, (endIndex - startIndex) + 1);
                    var newValue = ConvertPlaceholder(placeholder, verb);
                    value = value.Substring(0, startIndex) + newValue + value.Substring(endIndex + 1);
                }
                else
                    break;
            }
            // Trailing whitespace is trimmed, for example when a template ends with a placeholder
            // that resolved to empty.
            return value.TrimEnd();
        }

        private static string GetRule(VerbRulesData rules, VerbState verbState)
        {

            switch (verbState.VerbPart)
            {
                // Root yields the root placeholder, so the template resolves to the verb's Root.
                case VerbPart.Root:
                    return Verber.RootPlaceholder;
                case VerbPart.Participle:
                    var participle = rules.ParticipleRules.FirstOrDefault(x => x.Type == verbState.ParticipleType);
                    return participle == null ? null : participle.Value;
                case VerbPart.Conjugation:
                    return !rules.ExpandedConjugationRules.TryGetValue(verbState, out var conjugation)
                        ? null
                        : conjugation.Value;
                // These parts throw instead of returning null, so callers must not ask for them.
                case VerbPart.Infinitive:
                case VerbPart.Gerund:
                    throw new InvalidOperationException("This verb part is no longer supported.");
                default:
                    throw new ArgumentOutOfRangeException(nameof(verbState), verbState, null);
            }
        }

        private static string ConvertPlaceholder(string placeholder, Verb verb)
        {
            string value = null;
            switch (placeholder)
            {
                case Verber.RootPlaceholder:
                    return verb.Root;
                case Verber.GerundPlaceholder:
                case Verber.InfinitivePlaceholder:
                case Verber.PastParticiplePlaceholder:
                {
                    // Strips the braces, so "{gerund}" gives the participle type "gerund".
                    var participleType = placeholder.Substring(1, placeholder.Length - 2);
                    var participle = verb.Participles?.FirstOrDefault(p => p.Type == participleType);
                    if (participle != null)
                    {
                        return participle.Value;
                    }

                    // Falls back to the rule's participle template; a null result here is
                    // concatenated as empty text by the caller.
                    return ApplyRule(verb, new VerbState {VerbPart = VerbPart.Participle, ParticipleType = participleType});
                }
                default:
                    // SingleOrDefault throws if the verb lists the same placeholder twice.
                    var rule = verb.RulePlaceholderValues?.SingleOrDefault(x => x.Placeholder == placeholder);
                    if (rule != null)
                    {
                        value = rule.Value;
                    }

                    break;
            }

            if (value == null)
            {
                value = string.Empty;
            }

            return value;
        }
    }
}
