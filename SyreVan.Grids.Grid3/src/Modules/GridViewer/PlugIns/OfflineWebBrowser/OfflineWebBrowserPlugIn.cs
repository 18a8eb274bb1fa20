/*
 * Owns at most one offline web browser control for a grid viewer, plus a store of query values
 * that live cells turn into page query strings. The control is assigned from outside. Assigning it
 * again disposes the earlier control. The control is also disposed on the UI thread when the grid
 * changes to one with no offline browser cells, and when the plug-in is disposed. JavaScript may
 * be sent to the control only from a non-UI thread. Values are escaped when stored, so building a
 * query string only has to join key=value pairs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Services;
using SyreVan.Threading;
#nullable enable

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser
{
    public class OfflineWebBrowserPlugIn : PlugInBase
    {
        [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local")]
        private readonly IDispatcher _dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
        private readonly Dictionary<string, string> _queryParameterStore = new Dictionary<string, string>();
        private IOfflineWebBrowserControl? _webBrowserControl;

        public OfflineWebBrowserPlugIn(OfflineWebBrowserPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
        {
        }

        public IOfflineWebBrowserControl? WebBrowserControl
        {
            get => _webBrowserControl;
            set
            {
                // A second assignment logs a warning and disposes the current control before
                // replacing it, so only the newest control stays alive.
                if (_webBrowserControl != null)
                {
                    Logger.Instance.Warn("Unexpected double setting of webbrowser control");
                    DisposeWebBrowserControl();
                }

                _webBrowserControl = value;
            }
        }

        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            if (WebBrowserControl != null)
            {
                var anyCellsWithWebBrowser = GridViewer.Grid.Cells.Any(c => c.Content is OfflineWebBrowserLiveCellViewModel);
                if (!anyCellsWithWebBrowser)
                {
                    // The cell check runs on whichever thread calls OnGridChanged, but the
                    // disposal itself is dispatched to the UI thread.
                    _dispatcher.InvokeOnUIThread(DisposeWebBrowserControl);
                }
            }

            base.OnGridChanged(gridChangedEventArgs);
        }

        public void ExecuteJavascript(string javascript)
        {
            if (_dispatcher.CurrentlyOnUIThread)
            {
                throw new InvalidOperationException("Cannot call ExecuteJavascript on UIThread");
            }
            WebBrowserControl?.ExecuteJavaScript(javascript);
        }

        private void DisposeWebBrowserControl()
        {
            _webBrowserControl?.Dispose();
            _webBrowserControl = null;
        }

        protected override void OnDispose()
        {
            DisposeWebBrowserControl();
            base.OnDispose();
        }

        public void StoreQueryParameter(string queryKey, string queryValue)
        {
            // Storing a key again overwrites its earlier value.
            _queryParameterStore[queryKey] = Uri.EscapeDataString(queryValue);
        }

        public string ConstructQueryParameterString(string[] queryParameterKeys)
        {
            // The pairs follow the store's enumeration order, not the order of queryParameterKeys.
            // Keys that were never stored are left out.
            var items = _queryParameterStore.Where(p => queryParameterKeys.Contains(p.Key));
            return string.Join("&", items.Select(p => p.Key + "=" + p.Value));
        }
    }
}
