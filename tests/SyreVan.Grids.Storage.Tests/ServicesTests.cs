/*
 * Tests three services. Telemetry is sent only after the user opts in, which is checked through
 * the lines a RecordingLogger collects. Notifications are kept per instance, except the
 * application-wide ones. Error codes carry their messages and categories.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Keeps the quoted name from each line that starts with Telemetry event '…' and drops
        /// every other line. For example, a line starting Telemetry event 'Switch' yields Switch.
        /// </summary>
        private static List<string> SentEvents(RecordingLogger log) =>
            log.Lines.Select(l => Regex.Match(l, "^Telemetry event '([^']*)'")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();

        [Fact]
        public void TelemetryIsSentOnlyWhileTheUserHasOptedIn()
        {
            var log = new RecordingLogger();
            // Telemetry is observed only through this logger in the global service container.
            ServiceContainer.GlobalInstance.AddService<ILogger>(log);
            var optIns = new List<bool>();
            // Each opt-in choice passed to optIns.Add is appended to the list in order, which the
            // final assertion reads.
            var telemetry = new GridTelemetryService(new TelemetryClient(), optIns.Add, null, "3.1", new GridPhoneTelemetryService());

            telemetry.OpenUserSession("user-1", "user-0", "alex@example.org");
            telemetry.AggregateActivityEvent("Switch");
            telemetry.CloseUserSession();
            // Before any opt-in, no event is logged at all, not even the session start and end.
            Assert.Empty(SentEvents(log));

            telemetry.ConfirmTelemetryOptInViewed(true);
            telemetry.OpenUserSession("user-1", "user-0", "alex@example.org");
            telemetry.AggregateActivityEvent("Switch");
            telemetry.TrackExplorerTelemetryEvent();
            telemetry.CloseUserSession();
            // The aggregated activity comes out as ActivitySession only when the session closes,
            // after the explorer event, even though it was recorded first.
            Assert.Equal(new[] { "UserSession.Start", "OpenGridExplorer", "ActivitySession", "UserSession.End" }, SentEvents(log));
            Assert.Contains(log.Lines, l => l.Contains("'UserSession.Start'") && l.Contains("InitialTelemetryVersion") && l.Contains("IsMemberOfStaff"));

            log.Lines.Clear();
            // After opting out, only the opt-out choice itself is sent. The new session's start
            // and the explorer event are not.
            telemetry.ConfirmTelemetryOptInViewed(false);
            telemetry.TrackTelemetryOptInChoice(false);
            telemetry.OpenUserSession("user-1", "user-0", "alex@example.org");
            telemetry.TrackExplorerTelemetryEvent();
            Assert.Equal(new[] { "Telemetry Opt In False" }, SentEvents(log));
            Assert.Equal(new[] { true, false }, optIns);
        }

        [Fact]
        public void NotificationsAreKeptPerUserExceptTheApplicationWideOnes()
        {
            // SyncFailed set on one instance is not visible on the other, while ConnectionTimeout
            // is. The finally block clears the shared entry so it does not carry over into other
            // tests.
            using var first = new Notifications();
            using var second = new Notifications();
            try
            {
                first[NotificationType.SyncFailed] = "Sync failed";
                first[NotificationType.LargeGridSet, "Food"] = "Food is large";
                first[NotificationType.LargeGridSet, "Games"] = "Games is large";
                first[NotificationType.ConnectionTimeout] = "Timed out";

                Assert.Null(second[NotificationType.SyncFailed]);
                Assert.Equal("Timed out", second[NotificationType.ConnectionTimeout]);
                // The two LargeGridSet entries are keyed by grid set name and count separately, so
                // there are four entries in all.
                Assert.Equal(4, first.NotificationsCount);

                // Removing by type drops both LargeGridSet entries, and the remaining ones keep
                // the order they were added in.
                first.Remove(NotificationType.LargeGridSet);
                Assert.Equal(new[] { NotificationType.SyncFailed, NotificationType.ConnectionTimeout }, first.Select(n => n.Key.Type));
            }
            finally
            {
                first[NotificationType.ConnectionTimeout] = null;
            }
        }

        [Fact]
        public void ErrorCodesCarryTheirTextAndCategory()
        {
            // The message is the code's text with the argument filled in.
            var error = new Grid3Exception(Grid3ErrorCode.OnlineGridsUserAlreadyExistsOnThisComputer, "alex");
            Assert.Equal("This account is already signed in on this device as 'alex'.", error.Message);
            Assert.Equal(Grid3ErrorCategory.UnexpectedError, Grid3ErrorCode.OnlineGridsUnknownError.GetCategory());
            Assert.Equal(Grid3ErrorCategory.UnexpectedErrorAsInformation, Grid3ErrorCode.ReportCrashUnknownError.GetCategory());
            Assert.Equal(Grid3ErrorCategory.Other, Grid3ErrorCode.RemoteEditingNoGrid3Licence.GetCategory());
        }
    }
}
