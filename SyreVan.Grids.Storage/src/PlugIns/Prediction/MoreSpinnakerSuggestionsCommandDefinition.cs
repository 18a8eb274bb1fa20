/*
 * Declares the paging command for suggestion auto content as a lazily created single instance. It
 * differs from the prediction paging command only in its ID and in the translated content name
 * "suggestions".
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using AutoContent;
using Grid3.Common;
using Translation;

public class MoreSpinnakerSuggestionsCommandDefinition : AutoContentPageCommandDefinition
{
    #region Instance

    private static MoreSpinnakerSuggestionsCommandDefinition _instance;
    public static MoreSpinnakerSuggestionsCommandDefinition Instance => _instance ?? (_instance = new MoreSpinnakerSuggestionsCommandDefinition());

    private MoreSpinnakerSuggestionsCommandDefinition()
    {
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Like the suggestion generator's ID, this one has no "Prediction." prefix.
    /// </summary>
    public override string ID => "MoreSpinnakerSuggestions";
    public override int SortIndex => -1;
    public override CommandCategory Category => CommandCategories.AutoContentPrediction;
    protected override string AutoContentName => StringTranslator.T("suggestions", "Auto Content");
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    #endregion
}
