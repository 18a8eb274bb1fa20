/*
 * Keeps the Symoji sound mute flag for a browser animation plug-in and syncs it to three places:
 * the animation script (a TurnSoundOff call with 1 or 0), the mute command's indicator, and the
 * MuteSymojiChanged event. The flag starts from the user's saved setting and is re-sent after
 * every grid change. It is re-read when user settings change, and toggling saves it back to the
 * user.
 */
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Symoji;
using SyreVan.Services;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji
{
    public class SymojiPlugIn : BrowserAnimationPlugInBase
    {
        public bool IsSymojiMuted => _muteSounds;

        public event EventHandler? MuteSymojiChanged;

        /// <summary>
        /// Stays muted when there is no user at construction.
        /// </summary>
        bool _muteSounds = true;

        public SymojiPlugIn(SymojiPlugInDefinition definition, GridViewer gridViewer, string schemeName)
            : base(definition, gridViewer, schemeName)
        {
            if (GridApp.User != null)
            {
                _muteSounds = GridApp.User.Settings.SymbolSettings.SymojiSoundsMuted;
            }
        }

        public void ToggleMuteSymoji(ToggleAction action)
        {
            // Any other action value leaves the flag unchanged, but the flag is still re-sent and
            // saved.
            switch (action)
            {
                case ToggleAction.Toggle:
                    _muteSounds = !_muteSounds;
                    break;
                case ToggleAction.On:
                    _muteSounds = true;
                    break;
                case ToggleAction.Off:
                    _muteSounds = false;
                    break;
            }

            MuteSymoji();

            // Requires GridApp.User to be set when toggling.
            GridApp.User.Settings.SymbolSettings.SymojiSoundsMuted = _muteSounds;
            GridApp.User.Save();
        }

        private void MuteSymoji()
        {
            // Queues TurnSoundOff(1); when muted and TurnSoundOff(0); when not.
            QueueScriptAction($"TurnSoundOff({(_muteSounds ? 1 : 0)});");
            UpdateMuteSymojiCommandStatus();
            MuteSymojiChanged?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateMuteSymojiCommandStatus()
        {
            GridViewer.SetIndicatorStatus(SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions.MuteSymojiSoundsCommandDefinition.Instance, _muteSounds ? IndicatorStatus.On : IndicatorStatus.Off);
        }

        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            base.OnGridChanged(gridChangedEventArgs);
            // Re-sends the current mute state after each grid change, once the base handling has
            // run.
            MuteSymoji();
        }

        protected override void OnUserSettingsChanged()
        {
            base.OnUserSettingsChanged();
            _muteSounds = GridApp.User.Settings.SymbolSettings.SymojiSoundsMuted;
            MuteSymoji();
        }
    }
}
