/*
 * Drives the voices window end to end against the program fixture's voice server, which turns down
 * the provider's requests. The tests cover four things: choosing a voice from the settings window,
 * listing voices when nothing listens at the provider's address, refusing an unlicensed or failed
 * install, and listing a voice whose files sit in the voice cache. The server's request list is
 * shared and keeps growing, so each test counts it first and looks only at the requests made after
 * that count. Anything a test changes in shared state is put back in a finally block: the user's
 * voice, the provider's address or the cache files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Services;
using TonicStandard;
using TonicStandard.Tests;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class VoicesTests
    {
        /// <summary>The requests the voice server has had so far.</summary>
        private static List<(string Path, string Form)> Requests(RefusingVoiceServer server)
        {
            // Copies the list while holding the lock on it, so callers enumerate a snapshot rather
            // than the live list the server adds to.
            lock (server.Requests)
                return server.Requests.ToList();
        }

        [Fact]
        public async Task TheVoicesWindowListsTheComputersVoicesAndTheOneChosenBecomesTheUsersVoice()
        {
            var server = Editing.ProgramFixture.VoiceServer;
            // Requests made before this count came from earlier tests and are skipped when
            // checking below.
            var requests = Requests(server).Count;
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.OpenUserSettingsCommand.Execute(null);
            var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
            var speech = settings.Tabs.Items.OfType<SpeechViewModel>().Single();
            // The first entry is treated as the public voice; opening its configuration is what
            // fills Settings.Voice with the current choice.
            var publicVoice = speech.Voices[0];
            publicVoice.ConfigureVoiceCommand.Execute(null);
            var before = publicVoice.Settings.Voice;

            // Run off the test's thread so the test can go on to find the voices window this opens
            // and press OK; the task is awaited only after OK.
            var changing = Task.Run(() => publicVoice.Settings.ChangeVoiceCommand.Execute(null));
            var voices = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is VoiceTabViewModel);
            var tab = (VoiceTabViewModel)voices.Tabs.CurrentPage;
            // The result list is only complete once the attempt to reach the shop has ended, shown
            // by CanAccessShop turning false.
            await ProgramWindows.WaitUntilAsync(() => !tab.CanAccessShop, "the shop was not tried");
            var listed = tab.ResultPanel.Results.OfType<VoiceResultViewModel>().ToList();
            Assert.NotEmpty(listed);
            // With the provider refusing, every listed voice is one already installed on the
            // computer.
            Assert.All(listed, v => Assert.Equal(VoiceInstallState.Installed, v.InstallState));
            Assert.Contains(Requests(server).Skip(requests), r => r.Path == "/api/sdkCheck"); // the provider's voices were asked for, and refused

            // Choosing a voice different from the current one lets the check after OK tell that
            // the choice took effect; if before is null, any listed voice qualifies.
            var other = listed.First(v => v.Id != before?.Id);
            // Saved so the finally block can restore the user's voice whatever the assertions do.
            var usersVoice = GridApp.User.Settings.Languages.First().PublicVoice.Id;
            try
            {
                tab.SelectedItem = other;
                voices.OkCommand.Execute(null);
                await changing;
                Assert.Equal(other.Id, publicVoice.Settings.Voice.Id);
                // Closed without OK: the window puts the user's settings back when it is disposed.
                await ProgramWindows.CloseAndWaitForDisposeAsync(settings);
            }
            finally
            {
                // The other tests speak with the user's voice, which needs no licence.
                GridApp.User.Settings.Languages.First().PublicVoice.Id = usersVoice;
            }
        }
    
        [Fact]
        public async Task WhereTheProvidersHostRefusesTheConnectionTheVoicesWindowListsTheComputersVoices()
        {
            // The value is discarded; the line is only there for the effect of reading the
            // fixture's Root before anything else runs.
            _ = Editing.ProgramFixture.Root;
            var serving = MelmeDexVoiceManager.ServerAddress;
            // Port 0 lets the system pick a free loopback port, so the address built from it is
            // one where a connection is refused once the listener stops.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            MelmeDexVoiceManager.ServerAddress = $"http://127.0.0.1:{((System.Net.IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop(); // nothing listens there now
            try
            {
                using var window = new SingleTabBrowserWindowViewModel(w => new VoiceTabViewModel(w, GridApp.User.Settings.Languages.First(), GridApp.User.Settings.Languages.First().PublicVoice, "en-GB"));
                var tab = (VoiceTabViewModel)window.Tabs.CurrentPage;
                await ProgramWindows.WaitUntilAsync(() => !tab.CanAccessShop, "the shop was not tried");
                // The log line shows the refused connection was treated as the provider listing no
                // voices, not as an error that empties the window.
                Assert.Contains("The voice provider lists no voices (no connection)", Editing.ProgramFixture.Log.ToString());
                Assert.NotEmpty(tab.ResultPanel.Results.OfType<VoiceResultViewModel>());
            }
            finally
            {
                // Restored so later tests reach the fixture's voice server again.
                MelmeDexVoiceManager.ServerAddress = serving;
            }
        }

        [Fact]
        public async Task AProvidersVoiceIsNotDownloadedWhereItsServerRefusesAndAShopVoiceNotBoughtIsNotInstalled()
        {
            _ = Editing.ProgramFixture.Root;
            var server = Editing.ProgramFixture.VoiceServer;
            var requests = Requests(server).Count;
            // Built as unlicensed, not downloaded, and set to use the provider's download, so
            // installing it sends a request to the refusing server.
            var voice = new SpeechVoiceInfo(() => new Licence(LicenceStates.Unlicenced, 0))
            {
                Id = "SUVoice_en_GB_esme_MD", Version = 2, Name = "Esme", Language = "en-GB", UseSpeechProviderDownload = true, Status = DownloadStatus.NotDownloaded,
            };
            using (var result = new VoiceResultViewModel(voice))
            {
                Assert.Equal(VoiceInstallState.None, result.InstallState);
                // True means the install was started.
                Assert.True(result.BeginInstall(true));
                // Waits for both the refused request and the status falling back to NotDownloaded,
                // since the request alone does not show the download was given up.
                await ProgramWindows.WaitUntilAsync(() => Requests(server).Skip(requests).Any(r => r.Path == "/api/sdkCheck") && voice.Status == DownloadStatus.NotDownloaded, "the refused download was not given up");
                Assert.DoesNotContain(ServiceContainer.GlobalInstance.GetService<IVoiceManager>().DownloadedVoices(), v => v.Id == voice.Id);
            }

            using var window = new SingleTabBrowserWindowViewModel(w => new VoiceTabViewModel(w, GridApp.User.Settings.Languages.First(), GridApp.User.Settings.Languages.First().PublicVoice, "en-GB"));
            var tab = (VoiceTabViewModel)window.Tabs.CurrentPage;
            var shopVoice = new Shop.Shared.VoiceInfo { Name = "Shop voice", Language = "en-GB", ProductKey = "SHOPVOICE_EN_GB" };
            // The shop voice's file path is in the temp folder, and the product licence manager
            // holds no licence for it.
            using var bought = new VoiceResultViewModel(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SHOPVOICE_EN_GB.voice"), shopVoice,
                ServiceContainer.GlobalInstance.GetService<Framework.Licencing.IProductLicenceManager>(), VoicePurchaseType.Purchase);
            Assert.False(bought.IsLicenced);
            tab.InstallCommand.Execute(bought);
            // Answering the message box lets the install command finish; its text is the reason
            // given for stopping.
            var box = await ProgramWindows.AnswerAsync(Framework.UI.PlatformMessageBoxResult.OK);
            Assert.Contains("not licensed", box.Message);
            Assert.Equal(VoiceInstallState.None, bought.InstallState);
            // The failed install must not leave the voice marked for selection afterwards.
            Assert.False(bought.ShouldSelectAfterInstall);
        }

        /// <summary>
        /// A provider's voice where the voice manager downloads it (the loopback server refuses every download, so the test puts
        /// the files a download leaves there) is installed for the voice manager and listed by the speech engine.
        /// </summary>
        [Fact]
        public void AProvidersVoiceDownloadedByTheVoiceManagerIsListedByTheSpeechEngine()
        {
            _ = Editing.ProgramFixture.Root;
            // The folder is the one the speech engine's voice cache reads from.
            var folder = new SyreVan.Speech.SpeechEngines.MelmeDex.VoiceCache().Path;
            var files = new[] { Path.Combine(folder, "SUVoice_en_GB_harry_v2.model"), Path.Combine(folder, "SUVoice_en_GB_harry_v2.info") };
            // The model and info files are named with the id plus a version suffix, while the Id
            // inside the info is the bare id that the voice manager and engine report.
            File.WriteAllText(files[0], "version=2\nlanguage=en-gb\ngender=male\n");
            File.WriteAllText(files[1], "{\"Id\":\"SUVoice_en_GB_harry\",\"Version\":2,\"Name\":\"Harry\",\"Locale\":\"en-GB\",\"Gender\":\"Male\"}");
            var speech = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            try
            {
                Assert.Contains(ServiceContainer.GlobalInstance.GetService<IVoiceManager>().DownloadedVoices(), v => v.Id == "SUVoice_en_GB_harry");
                speech.RefreshVoices();
                // The speech service lists the voice under the bare id with the engine's prefix in
                // front, and only after RefreshVoices.
                Assert.Contains(speech.Voices, v => v.Id == "MELMEDEX:SUVoice_en_GB_harry");
            }
            finally
            {
                // Deleting the files and refreshing again keeps the voice out of later tests'
                // voice lists.
                Array.ForEach(files, File.Delete);
                speech.RefreshVoices();
            }
        }
    }
}
