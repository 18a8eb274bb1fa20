/*
 * Declares the parameterless command that shows sounds-like suggestions in prediction auto content
 * cells. It is a lazily created single instance with two symbols and a synchronous,
 * single-activation, non-blocking execution type.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class PredictSoundsLikeCommandDefinition : CommandDefinition
{
    #region Instance

    private static PredictSoundsLikeCommandDefinition _instance;
    public static PredictSoundsLikeCommandDefinition Instance => _instance ?? (_instance = new PredictSoundsLikeCommandDefinition());

    private PredictSoundsLikeCommandDefinition()
    {
    }
    #endregion

    #region Information

    public override string ID => "Prediction.PredictSoundsLike";
    public override string DisplayName => StringTranslator.T("Suggest sounds-like", "Prediction");
    /// <summary>
    /// Returns the full two-paragraph description; DisplayDescription does not refer back to this
    /// property, so there is no recursion, and reversing the link would require changing the other
    /// side too.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;
    public override string DisplayDescription => StringTranslator.T("Show sounds-like suggestions in prediction auto content cells.\n\nSelect the auto content cell to replace the current word with the suggestion.", "Prediction");
    public override CommandCategory Category => CommandCategories.AutoContentPrediction;
    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "ear.wmf";
        yield return "predict_phonetic.wmf";
    }

    #endregion
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;
}
