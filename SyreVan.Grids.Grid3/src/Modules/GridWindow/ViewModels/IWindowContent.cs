/*
 * Declares what a window shows: its input bindings, view type, title, full-screen and menu-bar
 * flags, computer-control flag and input manager. It also takes a close request with a
 * ViewClosingReason.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Input.Events;
using SyreVan.Grids.Grid3.Framework.Logging;
using SyreVan.Grids.Grid3.Modules.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
  /// <summary>
  /// Reasons passed to RequestCloseView, from ViewChanging at 0 to TabClosing at 4.
  /// </summary>
  public enum ViewClosingReason
  {
    ViewChanging,
    UserClosing,
    ComputerControlClosing,
    AppExiting,
    TabClosing
  }

  // note: all content is disposed when closed
  public interface IWindowContent : IDisposable
  {
    IEnumerable<InputKeyBinding> InputBindings     { get; }
    ActiveViewType               ViewType          { get; }
    string                       WindowTitle       { get; }
    bool                         IsFullScreenWhenMaximised { get; }
    bool                         IsComputerControl { get; }
    bool                         IsMenuBarVisible  { get; }

    SyreVan.Grids.Input.InputManager InputManager { get; }

    /// <summary>
    /// Returns a bool as the content's answer to the close request; what true means is left to each
    /// implementer.
    /// </summary>
    bool RequestCloseView(ViewClosingReason reason);
  }
}
