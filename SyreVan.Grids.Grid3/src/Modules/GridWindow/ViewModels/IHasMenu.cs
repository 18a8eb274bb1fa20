/*
 * Internal to its assembly; exposes one read-only MenuViewModel.
 */
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
  internal interface IHasMenu
  {
    MenuViewModel Menu { get; }
  }
}
