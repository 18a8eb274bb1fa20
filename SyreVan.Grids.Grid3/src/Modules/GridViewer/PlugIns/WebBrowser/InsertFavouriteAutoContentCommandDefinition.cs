/*
 * A singleton command definition with one integer indicator parameter, "index", whose default is
 * -1. InternetFavouritesAutoContentSource uses SetItemIndex to store the insert position on each
 * command it builds, and GetItemIndex reads that position back.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public class InsertFavouriteAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
  {
    private const string ItemIndexParameterKey = "index";

    private static InsertFavouriteAutoContentCommandDefinition _instance;

    public override string ID => "internal.insertinternetfavourite";

    /// <summary>
    /// Created on first access, then reused.
    /// </summary>
    public static InsertFavouriteAutoContentCommandDefinition Instance => _instance ?? (_instance = new InsertFavouriteAutoContentCommandDefinition());

    private InsertFavouriteAutoContentCommandDefinition()
    {
    }

    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
      get
      {
        yield return new IntParameterDefinition(ItemIndexParameterKey, -1);
      }
    }

    public static int GetItemIndex(ParameterDictionary parameters)
    {
      // The cast throws if the parameter's value is not a boxed int.
      return (int)parameters[ItemIndexParameterKey].Value;
    }

    public static void SetItemIndex(ParameterDictionary parameters, int value)
    {
      parameters[ItemIndexParameterKey].Value = value;
    }
  }
}
