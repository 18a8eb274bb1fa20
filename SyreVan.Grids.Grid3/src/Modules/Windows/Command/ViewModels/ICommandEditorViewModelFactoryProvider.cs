using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
  /// <summary>
  /// Providerd a known interface to register additional factories passed into BrowserPageModelViewn.
  /// This will be further refactored when we transition to UWP.
  /// </summary>
  /// <seealso cref="SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels.CommandDefinitionEditorBrowserTabViewModel"/>
  public interface ICommandEditorViewModelFactoryProvider
  {
    void Register(Dictionary<object, Func<BrowserWindowViewModelBase, CommandEditingContext, BrowserTabViewModelBase>> commandEditors);
  }
}
