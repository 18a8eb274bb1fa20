/*
 * Defines a single shared auto-content indicator command that carries one integer item index under
 * the "index" key, with a default of -1, and static helpers that read and write it in a
 * ParameterDictionary.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;

public class DeleteFavouriteAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
{
    private const string ItemIndexParameterKey = "index";

    private static DeleteFavouriteAutoContentCommandDefinition _instance;

    public override string ID
    {
        get { return "internal.deleteinternetfavourite"; }
    }

    public static DeleteFavouriteAutoContentCommandDefinition Instance
    {
        get
        {
            return _instance ?? (_instance = new DeleteFavouriteAutoContentCommandDefinition());
        }
    }

    private DeleteFavouriteAutoContentCommandDefinition()
    {
    }

    public static int GetItemIndex(ParameterDictionary parameters)
    {
        // Unboxing throws if the stored value is not an int.
        return (int)parameters[ItemIndexParameterKey].Value;
    }

    public static void SetItemIndex(ParameterDictionary parameters, int value)
    {
        parameters[ItemIndexParameterKey].Value = value;
    }

    /// <summary>
    /// The index definition reaches the base class through this sealed indicator override rather
    /// than ParameterDefinitions.
    /// </summary>
    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
        get
        {
            yield return new IntParameterDefinition(ItemIndexParameterKey, -1);
        }
    }
}
