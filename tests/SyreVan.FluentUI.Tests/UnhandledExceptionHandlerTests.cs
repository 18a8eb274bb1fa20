/*
 * Checks that UnhandledExceptionHandler writes a crash report through CrashReportingService, and
 * that a report it cannot write only ends up in the log. Test parallelization is switched off for
 * the whole assembly because the second test replaces the logger held by
 * ServiceContainer.GlobalInstance, which any other running test would share.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SyreVan.CrashReporting;
using SyreVan.FluentUI.CrashReporting;
using SyreVan.Logging;
using SyreVan.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyreVan.FluentUI.Tests
{
    public class UnhandledExceptionHandlerTests
    {
        /// <summary>
        /// Throws and catches for real, so the returned exception has a stack trace that names this
        /// method. It also wraps an IOException as its inner exception, so the report must show
        /// both exceptions.
        /// </summary>
        private static Exception Thrown()
        {
            try
            {
                try
                {
                    throw new IOException("disk gone");
                }
                catch (Exception inner)
                {
                    throw new InvalidOperationException("saving failed", inner);
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        [Fact]
        public async Task AnUnhandledExceptionIsReportedUnderTheApplicationsName()
        {
            // The "reports" folder does not exist yet; finding exactly one file in it afterwards
            // shows that the service creates the folder.
            var folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, "reports");
            IUnhandledExceptionHandler handler = new UnhandledExceptionHandler("Test App", new CrashReportingService(folder));

            await handler.OnUnhandledException(Thrown());

            var report = File.ReadAllText(Assert.Single(Directory.GetFiles(folder)));
            Assert.Contains("Application: Test App", report);
            Assert.Contains("System.InvalidOperationException: saving failed", report);
            Assert.Contains("System.IO.IOException: disk gone", report);
            Assert.Contains(nameof(Thrown), report);
        }

        [Fact]
        public async Task AReportThatCannotBeWrittenIsLoggedNotThrown()
        {
            // A plain file sits where the report folder should be, so creating the folder and
            // writing the report both fail.
            var blocked = Path.Combine(Directory.CreateTempSubdirectory().FullName, "file");
            File.WriteAllText(blocked, "not a folder");
            var log = new StringWriter();
            ServiceContainer.GlobalInstance.AddService<ILogger>(new DesktopLogger(log));
            try
            {
                await new UnhandledExceptionHandler("Test App", new CrashReportingService(blocked)).OnUnhandledException(Thrown());
            }
            finally
            {
                // Puts the global logger back to null even if the call throws, so later tests
                // don't write into this StringWriter.
                ServiceContainer.GlobalInstance.AddService<ILogger>((ILogger)null);
            }

            Assert.Contains("Unhandled exception - System.InvalidOperationException: saving failed", log.ToString());
            Assert.Contains("Failed to report the unhandled exception - System.IO.IOException", log.ToString());
        }
    }
}
