/*
 * Declares the toggle command that removes an item from a word list, as a lazily created single
 * instance. Its two parameters, where to remove from and an item index, are declared with defaults
 * by ToggleParameterDefinitions. Static helpers read and write them through shared private keys.
 * The command is marked invalid only as a grid command, and it supplies two library symbols.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class DeleteWordListItemToggleCommandDefinition : ToggleCommandDefinition
{
    #region Instance

    private static DeleteWordListItemToggleCommandDefinition _instance;
    public static DeleteWordListItemToggleCommandDefinition Instance => _instance ?? (_instance = new DeleteWordListItemToggleCommandDefinition());

    private DeleteWordListItemToggleCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.DeleteWord";
    public override string DisplayName => StringTranslator.T("Remove word", "Prediction");
    public override string DisplayShortDescription => StringTranslator.T("Remove an item from a word list.", "Prediction");
    public override string DisplayDescription => DisplayShortDescription;
    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when ready to remove.", "Prediction");
    public override CommandCategory Category => CommandCategories.WordList;
    public override string OnOptionText => StringTranslator.T("Ready to remove", "Prediction");
    public override string OffOptionText => StringTranslator.T("Cancel removing", "Prediction");
    /// <summary>
    /// Only the grid flag is overridden, so the switch-command setting comes from the base class,
    /// whereas the add-word toggle turns both flags off.
    /// </summary>
    public override bool IsValidGridCommand => false;

    #endregion

    #region Parameter definitions

    private const string LocationParameterKey = "location";
    private const string ItemIndexParameterKey = "itemindex";

    /// <summary>
    /// A null stored value throws NullReferenceException on unboxing and a value of another type
    /// throws InvalidCastException, so the parameter has to come from the definitions below.
    /// </summary>
    public static DeleteFromWordListLocation GetLocation(ParameterDictionary parameters) => (DeleteFromWordListLocation)parameters[LocationParameterKey].Value;

    public static void SetLocation(ParameterDictionary parameters, DeleteFromWordListLocation value) => parameters[LocationParameterKey].Value = value;

    public static int GetItemIndex(ParameterDictionary parameters) => (int)parameters[ItemIndexParameterKey].Value;

    public static void SetItemIndex(ParameterDictionary parameters, int value) => parameters[ItemIndexParameterKey].Value = value;

    protected sealed override IEnumerable<ParameterDefinition> ToggleParameterDefinitions
    {
        get
        {
            // The defaults are choose a cell and index 0; the keys must match the constants above
            // for the getters to find them.
            yield return new EnumParameterDefinition<DeleteFromWordListLocation>(LocationParameterKey, DeleteFromWordListLocation.ChooseCell);
            yield return new IntParameterDefinition(ItemIndexParameterKey, 0);
        }
    }

    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "cross.wmf";
        yield return "wordlist_cross.wmf";
    }

    #endregion
}
