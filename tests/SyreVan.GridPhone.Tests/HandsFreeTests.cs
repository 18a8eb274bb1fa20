/*
 * Tests HandsFreeConnection against FakeHandsFreePhone, which records the AT commands it receives
 * and answers them, and tests the static parsers and IndicatorStatusMap on their own. Each test
 * gets a fresh connection under a VirtualClock. The constructor waits through Pump.Until until the
 * connection is Connected, and Dispose releases the connection and then the clock scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BluetoothPhone;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.HandsFree;

namespace SyreVan.GridPhone.Tests
{
    public class HandsFreeTests : IDisposable
    {
        private readonly VirtualClock _clock = new VirtualClock();
        private readonly ClockScope _scope;
        private readonly FakeHandsFreePhone _phone = new FakeHandsFreePhone();
        private readonly HandsFreeConnection _handsFree;

        public HandsFreeTests()
        {
            _scope = new ClockScope(_clock);
            _handsFree = new HandsFreeConnection(_phone);
            Pump.Until(_handsFree, () => _handsFree.ConnectionStatus == GridPhoneStatus.Connected);
        }

        public void Dispose()
        {
            _handsFree.Dispose();
            _scope.Dispose();
        }

        [Fact]
        public void ACallIsDialledAndHungUp()
        {
            Assert.Equal(PhoneState.OnHook, _handsFree.PhoneState);

            _handsFree.MakeCall("07700900123");
            Pump.Until(_handsFree, () => _handsFree.PhoneState == PhoneState.OutgoingCall);
            // The number reaches the phone unchanged; the command list below shows it was sent as
            // ATD with a trailing semicolon.
            Assert.Equal("07700900123", _phone.Dialled);

            _handsFree.EndCall();
            Pump.Until(_handsFree, () => _handsFree.PhoneState == PhoneState.OnHook);
            Pump.For(_handsFree, 10); // the phone refuses the second hang-up (ATH): that error ends the procedure

            Assert.Equal(GridPhoneStatus.Connected, _handsFree.ConnectionStatus);
            // Pins the whole exchange in order: the setup commands sent while connecting, then the
            // dial, then AT+CHUP followed by ATH for the hang-up.
            Assert.Equal(new[] { "AT+BRSF=741", "AT+BAC=1", "AT+CIND=?", "AT+CIND?", "AT+CMER=3,0,0,1", "AT+CMEE=1", "AT+CCWA=1", "AT+CLIP=1", "ATD07700900123;", "AT+CHUP", "ATH" }, _phone.Commands);
        }

        [Fact]
        public void AHangUpThePhoneAnswersWithAPlainErrorKeepsTheLinkUp()
        {
            // Here the fake answers ATH with a plain ERROR, and the test checks that this answer
            // doesn't drop the link.
            _phone.Unknown = "ATH";
            _phone.Ring("+447700900456");
            Pump.Until(_handsFree, () => _handsFree.PhoneState == PhoneState.IncomingCall);

            _handsFree.EndCall();
            Pump.Until(_handsFree, () => _handsFree.PhoneState == PhoneState.OnHook);
            Pump.For(_handsFree, 10);

            Assert.Equal(GridPhoneStatus.Connected, _handsFree.ConnectionStatus);
        }

        [Fact]
        public void AnIncomingCallIsAnnouncedWithItsNumberAndAnswered()
        {
            var callers = new List<string>();
            // Each announced call adds its number here, so callers[0] is the first caller.
            _handsFree.IncomingCallNotification += (s, e) => callers.Add(e.PhoneNumber);

            _phone.Ring("+447700900456");
            Pump.Until(_handsFree, () => callers.Any());
            Assert.Equal(PhoneState.IncomingCall, _handsFree.PhoneState);
            Assert.Equal("+447700900456", callers[0]);

            _handsFree.AnswerCall();
            Pump.Until(_handsFree, () => _handsFree.PhoneState == PhoneState.OffHook);
            Assert.Contains("ATA", _phone.Commands);
        }

        [Fact]
        public void AKeepAliveOnAnIdlePhoneKeepsTheLinkUp()
        {
            _handsFree.KeepAlive();
            Pump.For(_handsFree, 10);

            // On an idle phone the keep-alive goes out as AT+CLCC, and the link stays Connected
            // afterwards.
            Assert.Contains("AT+CLCC", _phone.Commands);
            Assert.Equal(GridPhoneStatus.Connected, _handsFree.ConnectionStatus);
        }

        [Fact]
        public void CallControlIsRefusedInTheWrongPhoneState()
        {
            // Both calls are made while the phone is OnHook, so neither ATA nor AT+CHUP may reach
            // the phone.
            _handsFree.AnswerCall();
            _handsFree.EndCall();
            Pump.For(_handsFree, 1);

            Assert.DoesNotContain(_phone.Commands, c => c == "ATA" || c == "AT+CHUP");
        }

        [Fact]
        public void AtResponsesAreParsedIntoTheirValues()
        {
            Assert.True(HandsFreeProtocol.TryParseCIEVResponse("+CIEV: 3,1", out var indicator, out var value));
            Assert.Equal((3, 1), (indicator, value));
            // The +CIEV parser rejects any other response, such as +CIND.
            Assert.False(HandsFreeProtocol.TryParseCIEVResponse("+CIND: 1,0", out _, out _));
            Assert.Equal(AudioGatewayFeatures.ThreeWayCalling | AudioGatewayFeatures.CodecNegotiation, HandsFreeProtocol.TryParseBRSFResponse("+BRSF: 513"));
            Assert.Equal(CodecType.mSBC, HandsFreeProtocol.TryParseBCSResponse("+BCS: 2"));
            // The quoted number is taken from +CLIP and the trailing type field is dropped; the
            // +CLCC parser takes the quoted number from the sixth field.
            Assert.Equal("+447700900456", HandsFreeProtocol.TryParseCLIPResponse("+CLIP: \"+447700900456\",145"));
            Assert.Equal("07700900123", HandsFreeProtocol.TryParseNumberFromCLCCResponse("+CLCC: 1,1,4,0,0,\"07700900123\",129"));
            // The +CIND=? answer gives indicator names in their listed order with ranges such as
            // (0-3) dropped; the +CIND? answer gives the values in that same order.
            Assert.Equal(new[] { "call", "callsetup", "battchg" }, HandsFreeProtocol.TryParseCINDMapResponse("+CIND: (\"call\",(0,1)),(\"callsetup\",(0-3)),(\"battchg\",(0-5))"));
            Assert.Equal(new[] { 0, 2, 5 }, HandsFreeProtocol.TryParseCINDValuesResponse("+CIND: 0,2,5"));
        }

        [Fact]
        public void ALineSplitAcrossReadsIsKeptUntilItsEndArrives()
        {
            // The buffer ends mid-line. The blank line between the two CRLFs yields no command,
            // and "+CIEV: 2," is kept until its CRLF arrives.
            var buffer = new StringBuilder("\r\nOK\r\n\r\n+CIEV: 2,");

            Assert.Equal(new[] { "OK" }, ATCommandBuffer.ParseATCommands(buffer).Select(c => c.Command));
            buffer.Append("1\r\n");
            Assert.Equal(new[] { "+CIEV: 2,1" }, ATCommandBuffer.ParseATCommands(buffer).Select(c => c.Command));
            // Parsing removes every complete line it returns, so nothing is left once the split
            // line has been completed.
            Assert.Equal(0, buffer.Length);
        }

        [Fact]
        public void IndicatorChangesSetThePhoneState()
        {
            var states = new List<PhoneState>();
            // Indicators are numbered from 1, so +CIEV: 2 refers to call and +CIEV: 3 to
            // callsetup.
            var map = new IndicatorStatusMap(new[] { "service", "call", "callsetup" }, new[] { 1, 0, 0 }, states.Add);
            var commands = new List<ATCommand> { new ATCommand("+CIEV: 3,1"), new ATCommand("+CIEV: 2,1"), new ATCommand("+CIEV: 3,0"), new ATCommand("+CIEV: 2,0") };
            // Process is called until it returns false, so every queued event is handled.
            while (map.Process(_phone, commands)) { }

            // Five states come from four events. The first OnHook comes from the initial values;
            // callsetup 1 then gives IncomingCall, call 1 gives OffHook, callsetup 0 with call
            // still 1 stays OffHook, and call 0 returns to OnHook.
            Assert.Equal(new[] { PhoneState.OnHook, PhoneState.IncomingCall, PhoneState.OffHook, PhoneState.OffHook, PhoneState.OnHook }, states);
        }

        [Fact]
        public void AnIndicatorWeDoNotKnowKeepsThePlacesOfThoseAfterIt()
        {
            var states = new List<PhoneState>();
            // "message" is one of 27.007's general indicators, which some phones list
            var map = new IndicatorStatusMap(new[] { "service", "message", "call", "callsetup" }, new[] { 1, 0, 0, 0 }, states.Add);
            // With "message" in place 2, index 3 now means call, so +CIEV: 3,1 gives OffHook
            // rather than IncomingCall.
            map.Process(_phone, new List<ATCommand> { new ATCommand("+CIEV: 3,1") });

            Assert.Equal(PhoneState.OffHook, states.Last());
        }
    }
}
