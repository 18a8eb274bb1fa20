/*
 * Declares the parameterised toggle command that adds writing-area text to a word list, and
 * exposes it as a single lazily created instance. Four parameters (location, item index, insert
 * action and unit) are declared with defaults through ToggleParameterDefinitions. The static
 * Get/Set helpers read and write those parameters in a ParameterDictionary using the same private
 * keys. The command is marked invalid as both a grid and a switch command, and it supplies two
 * library symbols.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction;

using System.Collections.Generic;
using Grid3.Common;
using Translation;

public class AddToWordListToggleCommandDefinition : ToggleCommandDefinition
{
    #region Instance

    private static AddToWordListToggleCommandDefinition _instance;
    /// <summary>
    /// The instance is created on first access and reused after that; because the constructor is
    /// private, this property is the only way to get the command.
    /// </summary>
    public static AddToWordListToggleCommandDefinition Instance => _instance ?? (_instance = new AddToWordListToggleCommandDefinition());

    private AddToWordListToggleCommandDefinition()
    {
    }

    #endregion

    #region Information

    public override string ID => "Prediction.AddToWordList";
    public override string DisplayName => StringTranslator.T("Add word", "Prediction");
    public override string DisplayShortDescription => StringTranslator.T("Add the text in the writing area to a word list.", "Prediction");
    public override string DisplayDescription => DisplayShortDescription;
    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when ready to add.", "Prediction");
    public override string OnOptionText => StringTranslator.T("Ready to add", "Prediction");
    public override string OffOptionText => StringTranslator.T("Cancel adding", "Prediction");
    public override CommandCategory Category => CommandCategories.WordList;
    public override bool IsValidGridCommand => false;
    public override bool IsValidSwitchCommand => false;

    #endregion

    #region Parameter definitions

    /// <summary>
    /// These keys tie the accessor helpers to the definitions yielded below, so renaming only one
    /// side makes the dictionary lookups miss.
    /// </summary>
    private const string LocationParameterKey = "location";
    private const string ItemIndexParameterKey = "itemindex";
    private const string InsertActionParameterKey = "insertAction";
    private const string UnitParameterKey = "unit";

    /// <summary>
    /// The stored object is unboxed directly, so a value of another type throws
    /// InvalidCastException and a null value throws NullReferenceException.
    /// </summary>
    public static AddToAutoContentLocation GetLocation(ParameterDictionary parameters) => (AddToAutoContentLocation)parameters[LocationParameterKey].Value;

    public static void SetLocation(ParameterDictionary parameters, AddToAutoContentLocation value) => parameters[LocationParameterKey].Value = value;

    public static int GetItemIndex(ParameterDictionary parameters) => (int)parameters[ItemIndexParameterKey].Value;

    public static void SetItemIndex(ParameterDictionary parameters, int value) => parameters[ItemIndexParameterKey].Value = value;

    public static AddToWordListAction GetInsertAction(ParameterDictionary parameters) => (AddToWordListAction)parameters[InsertActionParameterKey].Value;

    /// <summary>
    /// Writes the same key that GetInsertAction reads.
    /// </summary>
    public static void SetAction(ParameterDictionary parameters, AddToWordListAction value) => parameters[InsertActionParameterKey].Value = value;

    public static AddToWordListUnit GetUnit(ParameterDictionary parameters) => (AddToWordListUnit)parameters[UnitParameterKey].Value;

    public static void SetUnit(ParameterDictionary parameters, AddToWordListUnit value) => parameters[UnitParameterKey].Value = value;

    protected sealed override IEnumerable<ParameterDefinition> ToggleParameterDefinitions
    {
        get
        {
            // The defaults are choose a cell, item index 0, insert, and all units, so a newly
            // added command already has every key the getters read.
            yield return new EnumParameterDefinition<AddToAutoContentLocation>(LocationParameterKey, AddToAutoContentLocation.ChooseCell);
            yield return new IntParameterDefinition(ItemIndexParameterKey, 0);
            yield return new EnumParameterDefinition<AddToWordListAction>(InsertActionParameterKey, AddToWordListAction.Insert);
            yield return new EnumParameterDefinition<AddToWordListUnit>(UnitParameterKey, AddToWordListUnit.All);
        }
    }

    #endregion

    #region Symbols

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "add.wmf";
        yield return "wordlist_plus.wmf";
    }

    #endregion
}
