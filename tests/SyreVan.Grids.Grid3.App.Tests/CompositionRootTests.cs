/*
 * Tests that CompositionRoot, given a data folder, a DesktopLogger writing to a StringWriter and a
 * HeadlessDispatcher, registers its logger, its dispatcher and a crash handler in its service
 * container on Start. Start returns false and logs an error when the folder is null, empty or
 * absent. Each root is disposed by its using block.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SyreVan.CrashReporting;
using SyreVan.Logging;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Tests
{
    public class CompositionRootTests
    {
        [Fact]
        public void StartRegistersItsServicesAndLogsTheDataFolder()
        {
            var log = new StringWriter();
            var folder = Directory.CreateTempSubdirectory().FullName;
            using (var root = new CompositionRoot(folder, new DesktopLogger(log), new HeadlessDispatcher()))
            {
                Assert.True(root.Start());
                Assert.Same(root.Logger, root.Services.GetService<ILogger>());
                var dispatcher = root.Services.GetService<IDispatcher>();
                // The lambda runs through the dispatcher and reports whether it is then on the UI
                // thread; true shows the registered dispatcher treats its own call as the UI
                // thread.
                Assert.True(dispatcher.InvokeOnUIThread(() => dispatcher.CurrentlyOnUIThread));
                Assert.Contains($"Started from data folder '{folder}'", log.ToString());
            }
        }

        [Fact]
        public async Task TheCrashHookWritesItsReportIntoTheDataFolder()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            using (var root = new CompositionRoot(folder, new DesktopLogger(new StringWriter()), new HeadlessDispatcher()))
            {
                Assert.True(root.Start());
                await root.Services.GetService<IUnhandledExceptionHandler>().OnUnhandledException(new InvalidOperationException("boom"));

                // Assert.Single fails when CrashReports holds no report or more than one, so the
                // single call must write exactly one file.
                var report = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(folder, "CrashReports"))));
                Assert.Contains("Application: SyreVan.Grids.Grid3.App", report);
                Assert.Contains("System.InvalidOperationException: boom", report);
            }
        }

        /// <summary>
        /// Null, empty and a path that doesn't exist all have to make Start return false; the test
        /// fails if Start or Dispose throws.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("/no/such/folder")]
        public void AMissingDataFolderIsReportedNotThrown(string folder)
        {
            var log = new StringWriter();
            using (var root = new CompositionRoot(folder, new DesktopLogger(log), new HeadlessDispatcher()))
            {
                Assert.False(root.Start());
                Assert.Contains("ERROR", log.ToString());
            }
        }
    }
}
