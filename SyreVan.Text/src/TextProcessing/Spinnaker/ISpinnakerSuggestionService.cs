/*
 * Contract returning text suggestions for a user prompt, with the caller choosing how many.
 */
using System.Collections.Generic;

namespace SyreVan.Text.TextProcessing.Spinnaker;

public interface ISpinnakerSuggestionService
{
    IEnumerable<string> GetSpinnakerSuggestions(
        string userPrompt,
        int suggestionCount);
}
