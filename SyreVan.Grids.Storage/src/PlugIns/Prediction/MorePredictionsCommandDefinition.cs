/*
 * Declares the auto content paging command for prediction cells as a lazily created single
 * instance. Everything apart from the ID, category, sort index, content name and execution type
 * comes from AutoContentPageCommandDefinition.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using AutoContent;
using Grid3.Common;
using Translation;

public class MorePredictionsCommandDefinition : AutoContentPageCommandDefinition
{
    #region Instance

    private static MorePredictionsCommandDefinition _instance;
    public static MorePredictionsCommandDefinition Instance => _instance ?? (_instance = new MorePredictionsCommandDefinition());

    private MorePredictionsCommandDefinition()
    {
    }

    #endregion

    #region Overrides

    public override string ID => "Prediction.MorePredictions";
    /// <summary>
    /// A negative sort index, the same -1 that the other paging commands use.
    /// </summary>
    public override int SortIndex => -1;
    public override CommandCategory Category => CommandCategories.AutoContentPrediction;
    protected override string AutoContentName => StringTranslator.T("predictions", "Auto Content");
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    #endregion
}
