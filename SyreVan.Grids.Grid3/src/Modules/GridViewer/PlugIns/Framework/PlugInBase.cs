/*
 * Base class for grid viewer plug-ins. The constructor subscribes to user-settings,
 * computer-settings and grid-changed events through AddDisposableEventHandler and sends each event
 * to an empty virtual hook that subclasses override. Auto content sources are created on first
 * request, one per content type, and cached in a dictionary. A source is created only if the
 * plug-in's definition lists that type and CreateAutoContentSource returns a non-null source for
 * it.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public abstract class PlugInBase : DisposableBase, IPlugIn, IDisposable
{
    /// <summary>
    /// Keyed by auto content type. An entry is added only after its source has been registered with
    /// AddDisposable.
    /// </summary>
    protected readonly Dictionary<string, AutoContentSource> _autoContentSources;
    public IPlugInDefinition Definition { get; }
    public IGridViewer GridViewer { get; }

    /// <summary>
    /// Read through GridViewer.GridSet on each access rather than stored.
    /// </summary>
    public TextProcessor TextProcessor => this.GridViewer.GridSet.TextProcessor;

    public virtual GridViewerPlugInState SaveState()
    {
        // Null is the default and means this plug-in has no state to save.
        return null;
    }

    public virtual bool CanUseSecondScreen => false;

    protected PlugInBase(IPlugInDefinition definition, IGridViewer gridViewer)
    {
        _autoContentSources = new Dictionary<string, AutoContentSource>();
        Definition = definition;
        GridViewer = gridViewer;
        // Each registration passes a subscribe delegate, an unsubscribe delegate and the handler
        // that calls the matching virtual hook.
        AddDisposableEventHandler(delegate(EventHandler h)
        {
            GridApp.User.UserSettingsChanged += h;
        }, delegate(EventHandler h)
        {
            GridApp.User.UserSettingsChanged -= h;
        }, delegate
        {
            OnUserSettingsChanged();
        });
        AddDisposableEventHandler(delegate(EventHandler h)
        {
            GridApp.ComputerSettingsChanged += h;
        }, delegate(EventHandler h)
        {
            GridApp.ComputerSettingsChanged -= h;
        }, delegate
        {
            OnComputerSettingsChanged();
        });
        AddDisposableEventHandler(delegate(EventHandler<GridChangedEventArgs> h)
        {
            gridViewer.GridChanged += h;
        }, delegate(EventHandler<GridChangedEventArgs> h)
        {
            gridViewer.GridChanged -= h;
        }, delegate(object sender, GridChangedEventArgs args)
        {
            OnGridChanged(args);
        });
    }

    public virtual void AllPlugInsLoaded(IPlugInManager plugInManager)
    {
    }

    /// <summary>
    /// On a cache miss, the definition's AutoContentCellTypes must contain an entry whose
    /// CellSubType equals the requested type. The base CreateAutoContentSource returns null, so
    /// without an override every miss throws. Lookups that fail are not cached, so each later call
    /// checks again and throws again.
    /// </summary>
    public virtual AutoContentSource GetAutoContentSource(string autoContentType)
    {
        if (!_autoContentSources.TryGetValue(autoContentType, out var value))
        {
            bool isProvided = Definition.AutoContentCellTypes.Any((AutoContentCell d) => d.Info.CellSubType == autoContentType);
            value = (isProvided ? CreateAutoContentSource(autoContentType) : null);
            if (value == null)
            {
                throw new Exception("This type of auto content is not provided by this plug in.");
            }
            // The value returned by AddDisposable is the one stored in the cache and returned to
            // the caller.
            _autoContentSources[autoContentType] = AddDisposable(value);
        }
        return value;
    }

    protected virtual AutoContentSource CreateAutoContentSource(string autoContentType)
    {
        return null;
    }

    protected virtual void OnUserSettingsChanged()
    {
    }

    protected virtual void OnComputerSettingsChanged()
    {
    }

    protected virtual void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
    {
    }

    public virtual void OnCellHighlighted(CellViewModelBase cellViewModel)
    {
    }
}
