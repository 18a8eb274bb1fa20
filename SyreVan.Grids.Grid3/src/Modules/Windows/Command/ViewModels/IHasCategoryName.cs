/*
 * Declares a single read-only contract: an implementer exposes a CategoryName string. Code that
 * holds only an IHasCategoryName reference can read that category without knowing the concrete
 * type. Whether the string may be null or empty is left to each implementer.
 */
using SyreVan.ComputerControl.Core;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Framework.Collections;
using SyreVan.Grids.Grid3.Framework.Files;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Localization;
using SyreVan.Grids.Grid3.Framework.Metrics;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.GridExplorer.Model;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.Events;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.DisplayObjectViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Settings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Input.Events;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing;
using System.Windows;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
  /// <summary>
  /// Any class or struct can implement this contract, because it requires no base type or other
  /// interface.
  /// </summary>
  public interface IHasCategoryName
  {
    /// <summary>
    /// Getter only, so callers reading through this interface cannot change the category.
    /// </summary>
    string CategoryName { get; }
  }
}
