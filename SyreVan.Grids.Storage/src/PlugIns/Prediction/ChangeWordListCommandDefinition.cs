/*
 * Declares the indicator command that changes which word list the word-list auto content cells
 * show, as a lazily created single instance. Its one parameter holds a WordList object; the
 * parameter is declared through IndicatorParameterDefinitions and read or replaced by the static
 * helpers using the shared key. The indicator is off by default, and the command runs
 * synchronously, single-activation and non-blocking.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Grid3.Grids;
using Translation;

public class ChangeWordListCommandDefinition : IndicatorCommandDefinition
{
    #region Instance

    private static ChangeWordListCommandDefinition _instance;
    public static ChangeWordListCommandDefinition Instance => _instance ?? (_instance = new ChangeWordListCommandDefinition());

    private ChangeWordListCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.ChangeWordList";
    public override string DisplayName => StringTranslator.T("Change word list", "Prediction");
    public override string DisplayShortDescription => StringTranslator.T("Change the words shown in word list auto content cells.", "Prediction");
    public override string DisplayDescription => DisplayShortDescription;
    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when the word list is being shown", "Prediction");
    public override CommandCategory Category => CommandCategories.WordList;
    public override bool IsValidGridCommand => false;
    public override bool IsValidSwitchCommand => false;

    #endregion

    #region Parameter definitions

    private const string WordListParameterKey = "wordlist";

    /// <summary>
    /// If the parameter is null, a new empty WordList is stored in it before it is returned, so
    /// callers never get null and later calls return that same stored instance; any edits made to
    /// the returned list therefore stay in the parameter.
    /// </summary>
    public static WordList GetWordList(ParameterDictionary parameters)
    {
        if (parameters[WordListParameterKey].Value == null)
        {
            parameters[WordListParameterKey].Value = new WordList();
        }
        return (WordList)parameters[WordListParameterKey].Value;
    }

    public static void SetWordList(ParameterDictionary parameters, WordList wordList) => parameters[WordListParameterKey].Value = wordList;

    protected override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
        get
        {
            yield return new WordListParameterDefinition(WordListParameterKey);
        }
    }

    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "refresh.wmf";
    }

    #endregion
    /// <summary>
    /// The execution type is fixed and the parameters are not consulted.
    /// </summary>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

    protected override bool IndicatorEnabledDefault => false;
}
