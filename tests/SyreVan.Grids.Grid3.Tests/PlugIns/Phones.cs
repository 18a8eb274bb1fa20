using System;
using System.Threading;
using BluetoothPhone;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.PhoneSystems;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The sample user's phone: the phone stand-in, set in the user's phone settings, the user logging in again with it.</summary>
    public static class Phones
    {
        public const string Address = "00:1A:7D:DA:71:13";

        public static StandInPhone Connect(Action<StandInPhone> holding = null)
        {
            _ = ProgramFixture.Root;
            GridApp.SetCurrentGridSetAsync().Wait();
            var user = GridApp.User;
            GridApp.User = null;
            StandInPhone phone = null;
            ServiceContainer.GlobalInstance.AddService<IGridPhoneServiceFactory>(new GridPhoneServiceFactory(settings =>
            {
                phone = new StandInPhone(null);
                holding?.Invoke(phone);
                phone.Connect(settings.Address, TimeSpan.Zero);
                return phone;
            }));
            user.Settings.GridPhoneSettings.Address = Address;
            GridApp.User = user;
            return phone;
        }

        public static void WaitUntil(Func<bool> condition, string what)
        {
            if (!SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10)))
                throw new TimeoutException(what + " did not happen.\n" + ProgramFixture.Log);
        }
    }
}
