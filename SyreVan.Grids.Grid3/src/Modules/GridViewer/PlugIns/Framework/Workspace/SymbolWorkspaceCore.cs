/*
 * Holds the view-model state shared by symbol-based workspaces: a symbol text box over a new
 * document, display flags, banner text and an optional attached file. The constructor builds the
 * text box with a fixed highlight colour, subscribes to the current user's settings-changed event
 * through a disposable handler, and applies the settings once straight away. OnUserSettingsChanged
 * pushes the symbol-display and spell-check settings into the text box and, when a telemetry
 * service is registered, forwards the speech settings to it. Setting IsEnabled applies the
 * settings again.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using System;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Implements common behaviour for symbol-based workspaces.
    /// </summary>
    public class SymbolWorkspaceCore : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and registered for disposal with this view model.
        /// </summary>
        private SymbolTextBoxViewModel _symbolTextBox;
        private double _fontSize;
        private bool _isEnabled;
        private bool _hasBanner;
        private string _bannerText;
        private FileData _attachment;

        /// <remarks/>
        public SymbolTextBoxViewModel SymbolTextBox
        {
            get { return _symbolTextBox; }
        }

        /// <remarks/>
        public virtual Action OnEnterKeyDown
        {
            // Null by default, meaning no Enter-key action; derived workspaces can override it.
            get { return null; }
        }

        /// <remarks/>
        public double FontSize
        {
            get { return _fontSize; }
            // Raises no change notification, unlike the banner and attachment properties.
            set { _fontSize = value; }
        }

        /// <remarks/>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                // Reapplies user settings because spell checking depends on IsEnabled.
                OnUserSettingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets whether the workspace banner control is displayed.
        /// </summary>
        public bool HasBanner
        {
            get { return _hasBanner; }
            set
            {
                // Notifies only on an actual change.
                if (value != _hasBanner)
                {
                    _hasBanner = value;
                    NotifyOfPropertyChange("HasBanner");
                }
            }
        }

        /// <summary>
        /// Gets or sets the banner text.
        /// </summary>
        public string BannerText
        {
            get { return _bannerText; }
            set
            {
                _bannerText = value;
                NotifyOfPropertyChange("BannerText");
                // Any assignment, including null, turns the banner on; HasBanner itself notifies
                // only if the banner was off.
                HasBanner = true;
            }
        }

        /// <summary>
        /// Gets or sets the file attached to the workspace.
        /// </summary>
        public FileData Attachment
        {
            get { return _attachment; }
            set
            {
                _attachment = value;
                NotifyOfPropertyChange("Attachment");
            }
        }

        /// <summary>
        /// Gets whether a file is attached to the workspace.
        /// </summary>
        [DependsOn("Attachment")]
        public bool HasAttachment
        {
            // Derived from Attachment; the DependsOn attribute links its change notification to
            // Attachment's.
            get { return _attachment != null; }
        }

        /// <remarks/>
        protected virtual void OnUserSettingsChanged(object sender, EventArgs e)
        {
            // ShowSymbols falls back to false when no grid set is loaded; spell check needs both
            // this workspace enabled and the user's workspace spell-check setting.
            SymbolTextBox.ShowSymbols = GridApp.CurrentGridSet?.Settings.ShowSymbols ?? false;
            SymbolTextBox.SpellCheck = IsEnabled && GridApp.User.Settings.DictionarySettings.SpellCheckWorkspaces;

            // The GetServices check skips the telemetry update when no telemetry service is
            // registered; User?. passes null settings when there is no user.
            if (SyreVan.Services.ServiceContainer.GlobalInstance.GetServices<Storage.Services.Telemetry.IGridTelemetryService>().Any())
            {
                SyreVan.Services.ServiceContainer.GlobalInstance.GetService<Storage.Services.Telemetry.IGridTelemetryService>()?.UpdateSpeakAsYouTypeSettings(GridApp.User?.Settings.SpeechSettings);
            }
        }

        /// <remarks/>
        public SymbolWorkspaceCore(TextProcessor textProcessor)
        {
            _symbolTextBox = AddDisposable(new SymbolTextBoxViewModel(new Document(true), textProcessor));

            _symbolTextBox.HighlightBrush = Common.Color.FromRgb(
                Storage.Grid3.Common.CommandColors.Valencia.R,
                Storage.Grid3.Common.CommandColors.Valencia.G,
                Storage.Grid3.Common.CommandColors.Valencia.B);

            AddDisposableEventHandler(h => GridApp.User.UserSettingsChanged += h, h => GridApp.User.UserSettingsChanged -= h, OnUserSettingsChanged);
            // Applied once here so the text box matches the settings before any change event
            // arrives.
            OnUserSettingsChanged(this, EventArgs.Empty);
        }
    }
}
