/*
 * Exercises the Online Grids client against an in-process test server. Each test gets a fresh
 * server whose address replaces the API host, signs a member up when it needs one, and checks what
 * the client gets back. One test each covers publishing a grid set, category lookups under
 * cancellation and concurrency, the refusal of licences and purchases, and a wrong password.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences;
using SyreVan.IO.Memory;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Tests.Sync
{
    public sealed class OnlineGridsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own server, and
        /// Dispose shuts it down.
        /// </summary>
        private readonly OnlineGridsServer _server = new OnlineGridsServer();

        /// <summary>
        /// Static and shared by every test; the same device description is used for sign-up and for
        /// every client.
        /// </summary>
        private static readonly OnlineGridsDevice Device = new OnlineGridsDevice
        {
            DisplayName = "Desk", UniqueId = "pc-1", DeviceType = DeviceType.Windows, Locale = "en-GB",
            AppName = "Grid 3", AppVersion = "3.0", OsName = "Linux", OsVersion = "6"
        };

        public OnlineGridsTests()
        {
            // ApiHostOverride is static, so every connector call in the process goes to this
            // test's server until another test instance sets it again.
            OnlineGridsConnector.ApiHostOverride = _server.Address;
            ServiceContainer.GlobalInstance.AddService<IErrorHandling>(new ErrorHandling());
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Creates the member on the server first, then returns a client using the same email and
        /// password. Tests that need a refused login build their own client.
        /// </summary>
        private async Task<OnlineGridsClient> SignUp()
        {
            await OnlineGridsConnector.CreateMemberAsync(Device, "alex@example.org", "secret", "Alex", "en-GB", "en-GB", null, false, CancellationToken.None);
            return new OnlineGridsClient(Device, "alex@example.org", "secret", null);
        }

        [Fact]
        public async Task AMemberPublishesAGridSetAndItsFilesReachTheService()
        {
            var client = await SignUp();
            Assert.Equal("Alex", (await client.GetMemberAsync(CancellationToken.None)).DisplayName);

            using var gridSet = new MemoryArchiveFolder("Food");
            gridSet.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("<GridSetSettings/>")), "settings.xml");
            gridSet.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes("<Grid/>")), Path.Combine("Grids", "Start", "grid.xml"));
            // The publisher is given this hash function, and the test server keeps uploaded
            // content keyed by the resulting MD5, which the last assertion uses to read the grid
            // file back.
            Func<Stream, byte[]> md5 = s => MD5.HashData(s);

            // The manifest is built from the folder's two entries before UpdateAsync uploads them;
            // the progress callback does nothing.
            var manifest = Publisher.CreateModuleManifest(client, null, "Food", gridSet, md5);
            await Publisher.UpdateAsync(client, manifest, gridSet, md5, p => { }, CancellationToken.None);

            var module = (await client.GetModulesAsync(CancellationToken.None)).Single();
            Assert.Equal("Food", module.Key);
            Assert.Equal(2, module.Files.Count);
            Assert.All(module.Files, f => Assert.True(f.Uploaded));
            Assert.Equal("<Grid/>", Encoding.UTF8.GetString(_server.Files[module.Files.Single(f => f.RelativePath.EndsWith("grid.xml")).MD5]));
        }

        [Fact]
        public void CancelledAndConcurrentCategorySearchesAllGetTheCategories()
        {
            var client = new OnlineGridsClient(Device, "alex@example.org", "secret", null);
            // The languages come from fresh GUIDs, so no earlier lookup can have cached their
            // categories.
            var languages = Enumerable.Range(0, 64).Select(i => "race-" + Guid.NewGuid()).ToArray();
            var release = new TaskCompletionSource();
            // The server holds every categories reply until release completes, so all lookups
            // below overlap with requests still in flight.
            _server.CategoriesHeldUntil = release.Task;

            // Searches typed over by the next keystroke: cancelled while their languages' categories are on their way.
            foreach (var language in languages)
                Assert.ThrowsAny<OperationCanceledException>(() => OnlineGridsCategoryCache.GetCategories(client, language, new CancellationToken(true)));

            // Eight dedicated threads each walk all 64 languages, starting at offsets 0, 8, …, 56
            // and wrapping round. Every language is asked for by all eight at once, in a different
            // order on each thread.
            var searches = Enumerable.Range(0, 8).Select(s => Task.Factory.StartNew(
                () => languages.Skip(s * 8).Concat(languages.Take(s * 8)).Select(l => OnlineGridsCategoryCache.GetCategories(client, l).Count()).ToList(),
                TaskCreationOptions.LongRunning)).ToArray();
            // Released only after the searches have started, so they pile up on the held replies.
            release.SetResult();

            // Each count must equal the number of distinct CategoryType values; Distinct counts
            // enum values, not names. Reading Result blocks until each search has finished.
            Assert.All(searches.SelectMany(t => t.Result), n => Assert.Equal(Enum.GetValues<CategoryType>().Distinct().Count(), n));
        }

        [Fact]
        public async Task TheServiceGrantsNoLicenceAndNoPurchase()
        {
            var client = await SignUp();

            // The lease is refused. The Grid3Exception wraps an ApiException carrying the
            // service's own error code.
            var lease = await Assert.ThrowsAsync<Grid3Exception>(() => client.LeaseLicencesAsync(new[] { "LK-2024" }, CancellationToken.None));
            Assert.Equal(Grid3ErrorCode.OnlineGridsKnownError, lease.ErrorCode);
            Assert.Equal(ApiErrorCode.MemberLicenceNotActivated, ((ApiException)lease.InnerException).ErrorCode);
            await Assert.ThrowsAsync<Grid3Exception>(() => client.CreateLicencesAsync("COMPUTER-1", new[] { new OnlineGridsMemberLicence() }, CancellationToken.None));

            // With nothing purchased, the receipt comes back with Empty status instead of as an
            // error.
            var receipt = await client.GetOnlineGridsPurchaseReceipt(CancellationToken.None);
            Assert.Equal(PurchaseReceiptStatus.Empty, receipt.Status);
        }

        [Fact]
        public async Task AWrongPasswordIsRefusedAsALogonFailure()
        {
            await SignUp();
            // A second client for the same member, but with the wrong password.
            var client = new OnlineGridsClient(Device, "alex@example.org", "guess", null);

            // The refusal surfaces on the first call that needs the member, as a Grid3Exception
            // wrapping LogonFailed.
            var refused = await Assert.ThrowsAsync<Grid3Exception>(() => client.GetMemberAsync(CancellationToken.None));
            Assert.Equal(ApiErrorCode.LogonFailed, ((ApiException)refused.InnerException).ErrorCode);
        }
    }
}
