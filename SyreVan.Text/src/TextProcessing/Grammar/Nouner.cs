/*
 * Treats nouns as verbs: a NounState's Case, Number and Article travel in the Verber's time,
 * number and voice slots, so defaults, lookups and declensions all go through one Verber built
 * from the given stream. GetNextNounState steps through the configured values of those dimensions
 * like an odometer, and the extension methods map dimension names to NounState properties. Whether
 * a stream was given decides whether IsNoun and GetNounNumber answer from the data or fall back.
 */
using System;
using System.IO;
using System.Linq;

namespace SyreVan.Text.TextProcessing.Grammar;

public class Nouner
{
    /// <summary>
    /// False when the constructor got a null stream; IsNoun then returns null and GetNounNumber
    /// returns the caller's number.
    /// </summary>
    private readonly bool _haveDatabase;

    private readonly Verber _verber;

    public Nouner(Stream nounFile)
    {
        _haveDatabase = nounFile != null;
        _verber = new Verber(nounFile);
        if (nounFile == null)
        {
            // Only without a stream is the walk order set here, to the three names the NounState
            // extensions understand; any other name makes them throw ArgumentException.
            _verber.Config.SuggestConjugations.EnumerationOrder = new string[3] { "time", "number", "voice" };
        }
    }

    public bool? IsNoun(string text)
    {
        if (!_haveDatabase)
        {
            return null;
        }

        return _verber.IsVerb(text);
    }

    public NounState GetDefaultNounState()
    {
        return new NounState
        {
            Case = _verber.Config.Defaults.Time,
            Number = _verber.Config.Defaults.Number,
            Article = _verber.Config.Defaults.Voice
        };
    }

    public NounState GetNextNounState(NounState initialState, NounState filter)
    {
        // Works on a copy so the caller's record is untouched; dimensions after a break keep their
        // initial values.
        NounState nounState = initialState with
        {
        };
        string[] enumerationOrder = _verber.Config.SuggestConjugations.EnumerationOrder;
        foreach (string dimensionName in enumerationOrder)
        {
            string dimension = filter.GetDimension(dimensionName);
            // A dimension the filter leaves empty is advanced; one the filter fixes, or one with
            // no configured values, takes the filter's value.
            if (string.IsNullOrEmpty(dimension) && HaveValuesForDimension(dimensionName))
            {
                string[] namedProperty = _verber.Config.SuggestConjugations.GetNamedProperty(dimensionName);
                // An index of -1 (current value not in the list) gives the first value and stops.
                // Example: values [past, present] and initial present give index 1, which wraps to
                // past; 1 < 1 is false, so the loop carries on and advances the next dimension.
                int index = System.Array.IndexOf(namedProperty, initialState.GetDimension(dimensionName));
                nounState.SetDimension(dimensionName, namedProperty[(index + 1) % namedProperty.Length]);
                if (index < namedProperty.Length - 1)
                {
                    break;
                }
            }
            else
            {
                nounState.SetDimension(dimensionName, dimension);
            }
        }

        return nounState;
    }

    private bool HaveValuesForDimension(string dimension)
    {
        string[] namedProperty = _verber.Config.SuggestConjugations.GetNamedProperty(dimension);
        return namedProperty != null && namedProperty.Any();
    }

    public string GetNounDeclension(string noun, NounState state)
    {
        VerbState form = new VerbState
        {
            VerbPart = VerbPart.Conjugation,
            Time = state.Case,
            Number = state.Number,
            Voice = state.Article
        };
        var forms =
            _verber.GetForms(noun, form, conjugationsOnly: true);
        // With no forms found the noun comes back unchanged; otherwise the first form's Conjugate
        // is returned.
        return !forms.Any() ? noun : forms.FirstOrDefault()?.Conjugate;
    }

    public string GetNounNumber(NounState state, string nounNumberFromCommand)
    {
        if (!_haveDatabase)
        {
            return nounNumberFromCommand;
        }

        return state.Number;
    }
}

internal static class NounStateExtensions
{
    internal static string GetDimension(this NounState nounState, string dimension)
    {
        return dimension switch
        {
            "time" => nounState.Case,
            "number" => nounState.Number,
            "voice" => nounState.Article,
            _ => throw new ArgumentException(dimension),
        };
    }

    internal static void SetDimension(this NounState nounState, string dimension, string value)
    {
        switch (dimension)
        {
            case "time":
                nounState.Case = value;
                break;
            case "number":
                nounState.Number = value;
                break;
            case "voice":
                nounState.Article = value;
                break;
            default:
                throw new ArgumentException(dimension);
        }
    }
}

public record NounState
{
    public string Case { get; set; }

    public string Number { get; set; }

    public string Article { get; set; }
}
