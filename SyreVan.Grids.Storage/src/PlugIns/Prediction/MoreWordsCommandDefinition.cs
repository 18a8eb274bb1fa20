/*
 * Declares the paging command for word-list auto content as a lazily created single instance. It
 * shares the base behaviour of the other paging commands but sits in the word list category with
 * the content name "words".
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using AutoContent;
using Grid3.Common;
using Translation;

public class MoreWordsCommandDefinition : AutoContentPageCommandDefinition
{
    #region Instance

    private static MoreWordsCommandDefinition _instance;
    public static MoreWordsCommandDefinition Instance => _instance ?? (_instance = new MoreWordsCommandDefinition());

    private MoreWordsCommandDefinition()
    {
    }

    #endregion

    #region Overrides

    public override string ID => "Prediction.MoreWords";
    public override int SortIndex => -1;
    public override CommandCategory Category => CommandCategories.WordList;
    /// <summary>
    /// Translated under the Auto Content context on every access.
    /// </summary>
    protected override string AutoContentName => StringTranslator.T("words", "Auto Content");
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    #endregion
}
