/*
 * Tests the GridPhone connection lifecycle and its retry timing. A real GridPhoneController is run
 * with no reachable phone, while PhoneServices and ConnectionInfo are checked directly under a
 * VirtualClock installed through ClockScope. Lines captured by CapturingLogger are how the tests
 * watch the controller's background thread, both its connection attempts and its exit.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using SyreVan.GridPhone.Framework;

namespace SyreVan.GridPhone.Tests
{
    public class ConnectionTests
    {
        private static readonly BluetoothAddress Phone = BluetoothAddress.Parse("00:1A:7D:DA:71:13");
        private static readonly BluetoothAddress OtherPhone = BluetoothAddress.Parse("00:1A:7D:DA:71:14");

        // No Bluetooth radio here: the phone thread cannot reach the phone, so Connect reports failure
        // once its time is up and the link ends disconnected.
        [Fact]
        public async Task ConnectReportsFailureAtItsTimeoutWhenThePhoneCannotBeReached()
        {
            using var log = new CapturingLogger();
            using var controller = new GridPhoneController(new TestSettings());
            var watch = Stopwatch.StartNew();

            Assert.False(await controller.Connect(Phone, TimeSpan.FromSeconds(1)));

            // Checks that Connect waited for about its full timeout instead of failing at once;
            // the 0.1 s slack allows for timing variation.
            Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(0.9));
            await controller.Disconnect(TimeSpan.FromSeconds(5));
            // The status and address change on the phone thread, so the test polls for up to 5 s
            // instead of reading them once.
            Assert.True(SpinWait.SpinUntil(() => controller.ConnectionStatus == GridPhoneStatus.Disconnected && controller.Address == null, TimeSpan.FromSeconds(5)));
            Assert.Contains(log.Lines, l => l.Level == "WARN" && l.Message == "GridPhone connection timed out");
            Assert.True(SpinWait.SpinUntil(() => ThreadHasExited(log), TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void AnUnreachablePhoneIsTriedAgainAfter10s30s1m2m5mThenEvery10m()
        {
            var clock = new VirtualClock();
            using var scope = new ClockScope(clock);
            using var log = new CapturingLogger();
            var start = clock.Now;
            // Setting an address in the settings makes the controller start its attempts without
            // any Connect call. Disposing the controller ends its thread, and the test waits for
            // that through the exit log line.
            using (new GridPhoneController(new TestSettings { Address = Phone }))
            {
                Assert.True(SpinWait.SpinUntil(() => Attempts(log).Length >= 8, TimeSpan.FromSeconds(20)));
            }
            Assert.True(SpinWait.SpinUntil(() => ThreadHasExited(log), TimeSpan.FromSeconds(5)));

            // Attempt times are the timestamps of the logged exception lines, taken relative to
            // the virtual clock's start; only the first eight are compared.
            var attempts = Attempts(log).Take(8).Select(t => (t - start).TotalSeconds).ToArray();
            // The gaps are 10, 30, 60, 120, 300, 600 and 600 s: 0+10=10, +30=40, +60=100,
            // +120=220, +300=520, +600=1120, +600=1720.
            Assert.Equal(new double[] { 0, 10, 40, 100, 220, 520, 1120, 1720 }, attempts);
        }

        private static bool ThreadHasExited(CapturingLogger log) => log.Lines.Any(l => l.Message == "Exiting G3 Grid Phone thread");

        /// <summary>
        /// Each failed attempt logs an ERROR line starting "G3 Grid Phone exception", so those
        /// lines mark the attempts.
        /// </summary>
        private static DateTime[] Attempts(CapturingLogger log) =>
            log.Lines.Where(l => l.Level == "ERROR" && l.Message.StartsWith("G3 Grid Phone exception")).Select(l => l.Time).ToArray();

        [Fact]
        public void KeepAliveFallsDueOnlyAfterTenIdleMinutes()
        {
            var clock = new VirtualClock();
            using var scope = new ClockScope(clock);
            var services = new PhoneServices();

            // With nothing sent yet, a keep-alive is due at once for an idle service but not for
            // one that is in use.
            Assert.True(services.ShouldSendKeepAliveMessage(GridPhoneServices.Messaging, inUse: false));
            Assert.False(services.ShouldSendKeepAliveMessage(GridPhoneServices.Messaging, inUse: true));
            clock.Advance(TimeSpan.FromMinutes(9));
            // Nine minutes after the earlier checks a keep-alive is not yet due; at 10.5 minutes
            // it is.
            Assert.False(services.ShouldSendKeepAliveMessage(GridPhoneServices.Messaging, inUse: false));
            clock.Advance(TimeSpan.FromMinutes(1.5));
            Assert.True(services.ShouldSendKeepAliveMessage(GridPhoneServices.Messaging, inUse: false));
        }

        [Fact]
        public void EachServiceBacksOffOnItsOwnAndAnotherPhoneStartsAfresh()
        {
            var clock = new VirtualClock();
            using var scope = new ClockScope(clock);
            var services = new PhoneServices();

            // The first attempt for a service is allowed at once and a second one straight after
            // is refused, while Messaging keeps its own schedule.
            Assert.True(services.CanAttemptConnection(GridPhoneServices.Phonebook, Phone));
            Assert.False(services.CanAttemptConnection(GridPhoneServices.Phonebook, Phone));
            Assert.True(services.CanAttemptConnection(GridPhoneServices.Messaging, Phone));
            clock.Advance(TimeSpan.FromSeconds(10));
            Assert.True(services.CanAttemptConnection(GridPhoneServices.Phonebook, Phone));
            clock.Advance(TimeSpan.FromSeconds(20));
            // The second Phonebook attempt at 10 s sets the next wait to 30 s, so at 30 s, only 20
            // s later, the attempt is still refused.
            Assert.False(services.CanAttemptConnection(GridPhoneServices.Phonebook, Phone));

            Assert.True(services.CanAttemptConnection(GridPhoneServices.Phonebook, OtherPhone));
        }

        [Fact]
        public void ACancelledWaitForTheNextAttemptDoesNotLetTheConnectionGoAhead()
        {
            using var scope = new ClockScope(new VirtualClock());
            var info = new ConnectionInfo();

            // The first wait returns true straight away. An already cancelled token makes the
            // later wait return false instead of letting the attempt go ahead.
            Assert.True(info.WaitForNextConnectionAttempt());
            Assert.False(info.WaitForNextConnectionAttempt(true, new CancellationToken(true)));
        }
    }
}
