using System.Linq;
using System.Threading.Tasks;
using SyreVan.GridPhone.HandsFree;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class PhoneTests
    {
        private static readonly (string, string)[] Dialler =
        {
            Grid("Start", Special("Workspace", "Phone"), Button("0", Command("Phone.DialZero")), Button("7", Command("Phone.DialSeven")),
                Button("Call", Command("Phone.Call")), Button("Answer", Command("Phone.AcceptCall")), Button("Hang up", Command("Phone.HangUp")))
        };

        [Fact]
        public async Task ANumberDialledIsCalledOnThePhoneAndHangingUpEndsTheCall()
        {
            var phone = Phones.Connect();
            using var grids = await OpenAsync("Phone", Dialler);

            grids.Touch("0");
            grids.Touch("7");
            grids.Touch("7");
            grids.Touch("Call");

            Assert.Equal("077", phone.CallNumber);
            Assert.Equal(PhoneLineState.OffHook, GridApp.GridPhoneService.LineState);
            grids.Touch("Hang up");
            Assert.Equal(PhoneState.OnHook, phone.PhoneState);
        }

        [Fact]
        public async Task AnIncomingCallRingsAndIsAnsweredAndTheCallLogComesFromThePhone()
        {
            var phone = Phones.Connect(p => p.CallLog.Add(new SyreVan.GridPhone.PhoneBookAccessProfile.CallLogEntry
                { Number = "+447700900123", Timestamp = new System.DateTime(2024, 3, 1, 9, 0, 0), CallLogType = SyreVan.GridPhone.PhoneBookAccessProfile.CallLogType.Missed }));
            using var grids = await OpenAsync("Phone", Dialler);

            var calls = GridApp.UserMessages.GetManager("Phone");
            Phones.WaitUntil(() => calls.GetMessages().Any(m => m.Sender == "+447700900123"), "The call log");
            var missed = calls.GetMessages().Single(m => m.Sender == "+447700900123");
            Assert.Equal((MessageStatus.Failed, PhoneLogLiveCellViewModel.MissedCallText), (missed.Status, missed.PlainText));

            phone.Ring("+447700900999");
            Assert.Equal(PhoneLineState.Ringing, GridApp.GridPhoneService.LineState);
            grids.Touch("Answer");
            Assert.Equal(PhoneState.OffHook, phone.PhoneState);
        }
    }
}
