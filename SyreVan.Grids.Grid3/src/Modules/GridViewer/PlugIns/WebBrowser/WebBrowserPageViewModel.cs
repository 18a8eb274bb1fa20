/*
 * Workspace cell that hosts the browser page. It exposes the plug-in, the current user's browser
 * settings and the current grid set's extensions to the view. It tracks a loading flag from the
 * plug-in's loading events.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.WebBrowser;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserPageViewModel : WorkspaceCellContentViewModel
    {
        private readonly WebBrowserPlugIn _plugin;
        private bool _isLoading;

        public WebBrowserPlugIn PlugIn => _plugin;

        public bool HasPlugIn => _plugin != null;

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                    return;
                _isLoading = value;
                NotifyOfPropertyChange("IsLoading");
            }
        }

        /// <summary>
        /// Read through GridApp on every access, so it reflects whichever user is current at that
        /// moment.
        /// </summary>
        public WebBrowserSettings WebBrowserSettings => GridApp.User.Settings.WebBrowserSettings;

        public WebBrowserExtensions WebBrowserExtensions => GridApp.CurrentGridSet.WebBrowserExtensions;

        public WebBrowserPageViewModel(
          WebBrowserPlugIn plugin,
          WorkspaceFabricationParameters parameters)
          : base("WebBrowser", parameters.Activation, parameters.Content, parameters.Style)
        {
            // Without a plug-in, nothing is subscribed, and IsLoading stays false.
            if ((_plugin = plugin) == null)
                return;
            this.AddDisposableEventHandler<EventHandler<LoadingStateChangedEventArgs>>(h => _plugin.LoadingStateChanged += h, h => _plugin.LoadingStateChanged -= h, HandleLoadingStateChanged);
        }

        public override bool CanSpeakWorkspace => false;

        /// <summary>
        /// Only Started counts as loading here. Every other state clears the flag.
        /// </summary>
        private void HandleLoadingStateChanged(object sender, LoadingStateChangedEventArgs args)
        {
            IsLoading = (args.State == LoadingState.Started);
        }
    }
}
