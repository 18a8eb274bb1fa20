using System;
using InTheHand.Net;
using SyreVan.GridPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;
using SyreVan.GridPhone.WebRtcPort;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.PhoneSystems
{
    /// <summary>
    /// Makes each user's phone link: a <see cref="GridPhoneController"/> over the user's phone settings, seen by the
    /// program through <see cref="GridPhoneService"/>.
    /// </summary>
    public class GridPhoneServiceFactory : IGridPhoneServiceFactory
    {
        public IGridPhoneService Create(UserViewModel user)
        {
            return new GridPhoneService(new GridPhoneController(new UserGridPhoneSettings(user.Settings.GridPhoneSettings)), user);
        }

        /// <summary>
        /// A user who has never chosen a phone takes the phone chosen in the older phone program on this computer, once:
        /// afterwards the address is set (found) or left empty (not found), so the search is not made again.
        /// </summary>
        public bool AttemptCallCenterMigration(UserViewModel user)
        {
            var settings = user.Settings.GridPhoneSettings;
            if (!settings.ShouldAttemptCallCenterMigration)
                return false;

            var address = RemotePhoneSettingsThief.GetSelectedRemotePhoneAddress();
            settings.Address = address?.ToString() ?? GridPhoneSettings.PreventCallCenterMigration;
            user.Save(false);
            return address != null;
        }

        /// <summary>The controller's view of the user's phone settings, read afresh each time.</summary>
        private sealed class UserGridPhoneSettings : IGridPhoneSettings
        {
            private readonly GridPhoneSettings _settings;

            public UserGridPhoneSettings(GridPhoneSettings settings) => _settings = settings;

            public int AudioOutVolume => _settings.AudioOutVolume;

            public string AudioOutDevice => _settings.AudioOutDevice;

            public string AudioInDevice => _settings.AudioInDevice;

            public bool IsScoServerEnabled => _settings.IsScoServerEnabled;

            public BluetoothAddress Address => BluetoothAddress.TryParse(_settings.Address ?? string.Empty, out var address) ? address : null;

            public EchoCancellationMode EchoCancellation => (EchoCancellationMode)_settings.EchoCancellation;
        }
    }
}
