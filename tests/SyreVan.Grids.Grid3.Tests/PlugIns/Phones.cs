using System;
using System.Linq;
using System.Threading;
using BluetoothPhone;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Tests.Editing;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>
    /// The sample user's phone: the phone stand-in, named in the Bluetooth stand-in's setting and set in the user's phone
    /// settings, the user logging in again with it; the program's phone link then connects to it.
    /// </summary>
    public static class Phones
    {
        public const string Address = "00:1A:7D:DA:71:13";

        private static SimulatedPhone _phone;

        public static SimulatedPhone Connect(Action<SimulatedPhone> holding = null)
        {
            _ = ProgramFixture.Root;
            GridApp.SetCurrentGridSetAsync().Wait();
            var user = GridApp.User;
            GridApp.User = null;
            _phone?.Dispose();
            _phone = new SimulatedPhone(BluetoothAddress.Parse(Address));
            holding?.Invoke(_phone);
            Environment.SetEnvironmentVariable(BluetoothStandIn.Setting, _phone.Start().Endpoint);
            user.Settings.GridPhoneSettings.Address = Address;
            GridApp.User = user;
            // The link's hands-free, phonebook and message connections are up once it has asked for a phonebook and a folder's texts.
            WaitUntil(() => GridApp.GridPhoneService.LineState == PhoneLineState.OnHook &&
                Read(_phone.Phonebook, () => _phone.Phonebook.Requests.Any(r => r.Contains("x-bt/phonebook"))) &&
                Read(_phone.Messages, () => _phone.Messages.Requests.Any(r => r.Contains("x-bt/MAP-msg-listing"))), "The phone link");
            return _phone;
        }

        /// <summary>Reads what a service of the phone holds while it takes nothing in.</summary>
        public static T Read<T>(FakePhoneLink service, Func<T> read)
        {
            lock (service)
                return read();
        }

        public static void WaitUntil(Func<bool> condition, string what)
        {
            if (!SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10)))
                throw new TimeoutException(what + " did not happen.\n" + ProgramFixture.Log);
        }
    }
}
