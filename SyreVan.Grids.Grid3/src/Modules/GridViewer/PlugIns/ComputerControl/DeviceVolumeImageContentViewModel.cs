/*
 * View model for a volume cell whose image follows the device volume. The constructor reads the
 * current level and mute flag from the global IDeviceVolumeMonitor, then subscribes to its
 * changes. Each reading stores Volume and Mute and raises a change on SourceImage, which maps them
 * through GetVolumeState to one of five library symbols.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Services;
using SyreVan.Symbols;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    public class DeviceVolumeImageContentViewModel : VolumeImageContentViewModel
    {
        public static ICellCaptionAndImageContentViewModel Create(ComputerControlPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            return new DeviceVolumeImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);
        }

        public override ISymbol SourceImage => _volumeSymbols[GetVolumeState(Volume, Mute)];
        private enum VolumeState
        {
            Muted,
            Silent,
            Quiet,
            Middling,
            Loud
        }

        /// <summary>
        /// One symbol per VolumeState, so the SourceImage lookup finds a key for every value
        /// GetVolumeState returns.
        /// </summary>
        private readonly Dictionary<VolumeState, ISymbol> _volumeSymbols = new()
        {
            {VolumeState.Muted, new LibrarySymbol(@"[GRID3X]speaker_mute.wmf") },
            {VolumeState.Silent, new LibrarySymbol(@"[GRID3X]speaker_0.wmf") },
            {VolumeState.Quiet, new LibrarySymbol(@"[GRID3X]speaker_1.wmf") },
            {VolumeState.Middling, new LibrarySymbol(@"[GRID3X]speaker_2.wmf") },
            {VolumeState.Loud, new LibrarySymbol(@"[GRID3X]speaker_3.wmf") },
        };
        public DeviceVolumeImageContentViewModel(ComputerControlPlugIn plugin, CaptionAndImageCellContent captionAndImageContent)
            : base(captionAndImageContent)
        {
            var volumeMonitor = ServiceContainer.GlobalInstance.GetService<IDeviceVolumeMonitor>();
            // An unknown level reads as 0 and an unknown mute flag as muted, so the cell starts
            // with the muted image until a change event arrives.
            OnDeviceVolumeChanged(volumeMonitor.MasterVolume ?? 0, volumeMonitor.IsMuted ?? true);
            AddDisposableEventHandler<EventHandler<DeviceVolumeChangedEventArgs>>(
                p => volumeMonitor.DeviceVolumeChanged += p,
                p => volumeMonitor.DeviceVolumeChanged -= p,
                (s, e) => OnDeviceVolumeChanged(e.CurrentVolume, e.IsMuted));
        }

        private void OnDeviceVolumeChanged(int volume, bool mute)
        {
            Volume = volume;
            Mute = mute;
            // SourceImage is computed, so its change must be raised by hand after both values are
            // stored.
            NotifyOfPropertyChange(nameof(SourceImage));
        }

        /// <summary>
        /// Mute takes precedence over any level. Otherwise, for example, 0 gives Silent, 20 gives
        /// Quiet, 33 and 65 give Middling, and 66 or above gives Loud.
        /// </summary>
        private VolumeState GetVolumeState(int volume, bool mute)
        {
            if (mute)
                return VolumeState.Muted;
            if (volume < 33)
                return volume == 0 ? VolumeState.Silent : VolumeState.Quiet;
            if (volume < 66)
                return VolumeState.Middling;
            return VolumeState.Loud;
        }
    }
}
