/*
 * Orders and filters thumbnail view models for display.
 */
using System.Globalization;

using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Utils;


namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public static class ThumbnailExtensions
{
  public static IEnumerable<GridThumbnailViewModel> Sort(this IEnumerable<GridThumbnailViewModel> results, string homeGridNameFirst = null)
  {
    // False sorts first, so the caption equal to homeGridNameFirst leads, while null leaves that
    // step without effect; ungrouped grids then precede grouped ones.
    return results
      .OrderBy(g => homeGridNameFirst is null || (g.Caption != homeGridNameFirst))
      .ThenBy(g => g.HasGroupName)
      .ThenBy(g => g.GroupName, StringComparer.OrdinalIgnoreCase)
      .ThenBy(g => g.Caption, new NaturalStringComparer((x, y) => StringComparer.OrdinalIgnoreCase.Compare(x, y)));
  }

  public static List<GridThumbnailViewModel> FilterBySearch(this List<GridThumbnailViewModel> results, string searchText)
  {
    if (string.IsNullOrEmpty(searchText))
    {
      return results;
    }

    // Case-insensitive substring match in the current UI culture, so "ome" keeps "Home"; empty
    // text returns the same list instance.
    return results.Where(f => CultureInfo.CurrentUICulture.CompareInfo.IndexOf(f.Caption, searchText, CompareOptions.IgnoreCase) != -1).ToList();
  }
}
