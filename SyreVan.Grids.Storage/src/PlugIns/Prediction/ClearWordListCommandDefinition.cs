/*
 * Declares the parameterless command that empties the word list, as a lazily created single
 * instance with one clear symbol and a synchronous, single-activation, non-blocking execution
 * type.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class ClearWordListCommandDefinition : CommandDefinition
{
    #region Instance

    private static ClearWordListCommandDefinition _instance;
    public static ClearWordListCommandDefinition Instance => _instance ?? (_instance = new ClearWordListCommandDefinition());

    private ClearWordListCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.ClearWordList";
    /// <summary>
    /// The name and description are translated under the Workspace context rather than Prediction,
    /// so their translations have to exist under that context.
    /// </summary>
    public override string DisplayName => StringTranslator.T("Clear word list", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Remove all items from the word list.", "Workspace");
    public override string DisplayDescription => DisplayShortDescription;
    public override CommandCategory Category => CommandCategories.WordList;

    #endregion

    /// <summary>
    /// The execution type is constant; the parameter dictionary is ignored.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "clear.wmf";
    }

    #endregion
}
