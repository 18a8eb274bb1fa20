/*
 * Returns five fixed test strings lazily, ignoring the prompt and the requested count; nothing
 * runs until enumerated.
 */
using System.Collections.Generic;

namespace SyreVan.Text.TextProcessing.Spinnaker;

public class SpinnakerSuggestionService : ISpinnakerSuggestionService
{
    public IEnumerable<string> GetSpinnakerSuggestions(string userPrompt, int suggestionCount)
    {
        yield return "test 1";
        yield return "test 2";
        yield return "test 3";
        yield return "test 4";
        yield return "test 5";
    }
}
