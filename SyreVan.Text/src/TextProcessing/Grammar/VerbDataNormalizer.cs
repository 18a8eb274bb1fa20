namespace SyreVan.Text.TextProcessing.Grammar;

using System.Collections.Generic;
using System.Linq;

//Replaces fully conjugated categories of verb data with the wildcard "*".
public static class VerbDataNormalizer
{
    public static List<T> UseWildcards<T>(SuggestConjugations conjugations, IEnumerable<T> parts) where T : Part
    {
        parts = NormalizeAspects(conjugations, parts);
        parts = NormalizePersons(conjugations, parts);
        parts = NormalizeTimes(conjugations, parts);
        parts = NormalizeNumbers(conjugations, parts);
        parts = NormalizeGenders(conjugations, parts);
        parts = NormalizeMoods(conjugations, parts);
        parts = NormalizePolarities(conjugations, parts);
        return NormalizeVoices(conjugations, parts);
    }

    // "*" Meaning: If Verb is conjugated with all aspects, which is defined within the Grammars-file.
    // Traverse in Time, Person, Number, Gender, Mood, Polarity and Voice.
    private static List<T> NormalizeAspects<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Aspects is null)
        {
            return [.. verbParts];
        }

        //Group the parts by Time, Person, Number, Gender, Mood, Polarity and Voice and check if all aspects are present.
        //If all available aspects are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x => (x.Time, x.Person, x.Number, x.Gender, x.Mood,
            x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Aspects.All(x => uniquePartGroup.Any(y => y.Aspect == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Aspect = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all persons conjugated, which is defined within the Grammar-file.
    // Traverse in Time, Aspect, Number, Gender, Mood, Polarity and Voice.
    private static List<T> NormalizePersons<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Persons is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Time, Aspect, Number, Gender, Mood, Polarity and Voice and check if all persons are present.
        //If all available persons are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x => (x.Time, x.Aspect, x.Number, x.Gender, x.Mood,
            x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Persons.All(x => uniquePartGroup.Any(y => y.Person == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Person = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all times conjugated, which is defined within the Grammar-file.
    // Traverse in Aspect, Person, Number, Gender, Mood, Polarity and Voice.
    private static List<T> NormalizeTimes<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Times is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Number, Gender, Mood, Polarity and Voice and check if all times are present.
        //If all available times are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x => (x.Aspect, x.Person, x.Number, x.Gender, x.Mood,
            x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Times.All(x => uniquePartGroup.Any(y => y.Time == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Time = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all numbers conjugated, which is defined within the Grammar-file.
    // Traverse in Aspect, Person, Gender, Time, Mood, Polarity and Voice.
    private static List<T> NormalizeNumbers<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Numbers is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Gender, Time, Mood, Polarity and Voice and check if all numbers are present.
        //If all available numbers are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x => (x.Aspect, x.Person, x.Gender, x.Time, x.Mood,
            x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Numbers.All(x => uniquePartGroup.Any(y => y.Number == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Number = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all genders conjugated, which is defined within the Grammar-file.
    // Traverse in Aspect, Person, Number, Time, Mood, Polarity and Voice.
    private static List<T> NormalizeGenders<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Genders is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Number, Time, Mood, Polarity and Voice and check if all genders are present.
        //If all available genders are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x =>
            (x.Aspect, x.Person, x.Number, x.Time, x.Mood, x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Genders.All(x => uniquePartGroup.Any(y => y.Gender == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Gender = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all moods conjugated, which is defined within the Grammar-file.
    // Traverse in Aspect, Person, Time, Number, Gender, Polarity and Voice.
    private static List<T> NormalizeMoods<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Moods is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Time, Number, Gender, Polarity and Voice and check if all moods are present.
        //If all available moods are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x =>
            (x.Aspect, x.Person, x.Time, x.Number, x.Gender, x.Polarity, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Moods.All(x => uniquePartGroup.Any(y => y.Mood == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Mood = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }


    // "*" Meaning: If Verb is on all polarities conjugated, which is defined within the Grammars-file.
    // Traverse in Aspect, Person, Time, Number, Gender, Mood and Voice.
    private static List<T> NormalizePolarities<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Polarities is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Time, Number, Gender, Mood and Voice and check if all polarities are present.
        //If all available polarities are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x =>
            (x.Aspect, x.Person, x.Time, x.Number, x.Gender, x.Mood, x.Voice));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Polarities.All(x => uniquePartGroup.Any(y => y.Polarity == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Polarity = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }

    // "*" Meaning: If Verb is on all voices conjugated, which is defined within the Grammars-file.
    // Traverse in Aspect, Person, Time, Number, Gender, Polarity and Mood.
    private static List<T> NormalizeVoices<T>(SuggestConjugations conjugations,
        IEnumerable<T> verbParts) where T : Part
    {
        if (conjugations.Voices is null)
        {
            return [.. verbParts];
        }

        //Group the languageData by Aspect, Person, Time, Number, Gender, Polarity and Mood and check if all voices are present.
        //If all available voices are present, replace them with *.
        var uniquePartGroups = verbParts.GroupBy(x =>
            (x.Aspect, x.Person, x.Time, x.Number, x.Gender, x.Polarity, x.Mood));

        var result = new List<T>();
        foreach (var uniquePartGroup in uniquePartGroups)
        {
            if (conjugations.Voices.All(x => uniquePartGroup.Any(y => y.Voice == x)))
            {
                var firstPart = (T)uniquePartGroup.First().Clone();
                firstPart.Voice = "*";
                result.Add(firstPart);
            }
            else
            {
                result.AddRange(uniquePartGroup);
            }
        }

        return result;
    }
}
