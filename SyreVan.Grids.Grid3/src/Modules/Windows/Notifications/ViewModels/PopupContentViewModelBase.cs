/*
 * Abstract base for popup content that implements the grid view bindings with fixed defaults: an
 * empty name, no computer control, no auditory prompts, commands accepted without running them,
 * and a layout that fills the given screen bounds. Subclasses supply only the visible cells and
 * targets. The constructor replaces a missing background with solid white and missing appearance
 * settings with new defaults, and registers the appearance model and the empty row and column
 * collections as disposables so they are released with this view model.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Symbols;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

public abstract class PopupContentViewModelBase : ViewModelBase, IGridViewBindings, IUserLanguageProvider
{
    public string Name => string.Empty;

    public bool IsComputerControl => false;

    public bool AreAuditoryPromptsVisible => false;

    public abstract IEnumerable<CellViewModelBase> VisibleCells { get; }

    public abstract IEnumerable<ITarget> Targets { get; }

    /// <summary>
    /// Taken from the UserLanguage passed to the constructor.
    /// </summary>
    public string Language => UserLanguage.Language;

    public SkinTone SkinTone
    {
        get
        {
            // When there is no current user, the default SkinTone value is returned.
            return GridApp.User?.Settings.SymbolSettings.SkinTone ?? default(SkinTone);
        }
    }

    public UserLanguage UserLanguage { get; }

    public GridBackground Background { get; }

    public GridSetAppearanceViewModel AppearanceSettings { get; }

    public RowDefinitionViewModelCollection RowDefinitions { get; }

    public ColumnDefinitionViewModelCollection ColumnDefinitions { get; }

    /// <summary>
    /// Returns true without executing anything; subclasses override this to act on the commands.
    /// </summary>
    public virtual bool ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback, UserAccessMethod accessMethod)
    {
        return true;
    }

    /// <summary>
    /// Returns the screen bounds unchanged and does not use calculateTextHeight.
    /// </summary>
    public virtual Rect Layout(Rect screenBounds, CalculateTextHeightFunc calculateTextHeight)
    {
        return screenBounds;
    }

    public PopupContentViewModelBase(UserLanguage userLanguage, GridBackground background = null, AppearanceSettings appearanceSettings = null)
    {
        UserLanguage = userLanguage;
        Background = background ?? new SolidColorGridBackground(Colors.White);
        // AddDisposable returns the object it registers, which lets it be assigned in the same
        // step.
        AppearanceSettings = AddDisposable(new GridSetAppearanceViewModel(appearanceSettings ?? new AppearanceSettings()));
        // The row and column collections start empty.
        RowDefinitions = AddDisposable(new RowDefinitionViewModelCollection(new ObservableCollection<RowDefinition>()));
        ColumnDefinitions = AddDisposable(new ColumnDefinitionViewModelCollection(new ObservableCollection<ColumnDefinition>()));
    }
}
