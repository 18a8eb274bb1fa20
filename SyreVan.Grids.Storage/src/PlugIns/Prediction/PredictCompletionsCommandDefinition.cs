/*
 * Declares the parameterless command that shows word completion and next-word suggestions in
 * prediction auto content cells. It is a lazily created single instance with one symbol and a
 * synchronous, single-activation, non-blocking execution type.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class PredictCompletionsCommandDefinition : CommandDefinition
{
    #region Instance

    private static PredictCompletionsCommandDefinition _instance;
    public static PredictCompletionsCommandDefinition Instance => _instance ?? (_instance = new PredictCompletionsCommandDefinition());

    private PredictCompletionsCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.PredictCompletions";
    public override string DisplayName => StringTranslator.T("Suggest completions", "Prediction");
    /// <summary>
    /// The short description returns the full two-paragraph text, because these two properties are
    /// chained the opposite way from most commands here; if DisplayDescription were also changed to
    /// use DisplayShortDescription, the two would recurse without end.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Show word completion and next word suggestions in prediction auto content cells.\n\nSelect the auto content cell to write the suggestion.", "Prediction");
    public override CommandCategory Category => CommandCategories.AutoContentPrediction;

    #endregion

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "predict.wmf";
    }

    #endregion
}
