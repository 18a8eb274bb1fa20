/*
 * Runs the Dropbox synchronisation on a SyncMachine, which gives local and remote folders, a test
 * user and a sync manager. Each test lays out files, starts the sync, changes one side, and uses
 * SyncMachine.WaitUntil with a description until the other side matches. The tests cover upload
 * and download, deletes both ways, a keyed grid set that stays in Dropbox, the loss of the remote
 * folder, and the grid sets info file. The theory tests the filter that decides which paths are
 * synchronised at all.
 */
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;

namespace SyreVan.Grids.Storage.Tests.Sync
{
    public class DropboxSyncTests
    {
        [Fact]
        public void ALocalGridSetIsUploadedAndARemoteOneComesDown()
        {
            using var machine = new SyncMachine();
            Directory.CreateDirectory(machine.Local("Grid Sets"));
            // The grid set is written before the sync starts, so it is handled by the first pass
            // rather than as a change.
            File.WriteAllBytes(machine.Local("Grid Sets/Food.gridset"), SyncMachine.CreateGridSet("Food.gridset"));

            using (var manager = machine.StartSync())
            {
                SyncMachine.WaitUntil(() => SyncMachine.SameFile(machine.Local("Grid Sets/Food.gridset"), machine.Remote("Grid Sets/Food.gridset")), "the local grid set is in Dropbox");

                File.WriteAllBytes(machine.Remote("Grid Sets/Drinks.gridset"), SyncMachine.CreateGridSet("Drinks.gridset"));
                SyncMachine.WaitUntil(() => SyncMachine.SameFile(machine.Remote("Grid Sets/Drinks.gridset"), machine.Local("Grid Sets/Drinks.gridset")), "the remote grid set is on this device");
                // State is asserted only once the manager is idle, since the second file can
                // arrive while it is still working.
                SyncMachine.WaitUntil(() => !manager.IsSynchronising, "the sync is idle");

                Assert.False(manager.IsFaulted);
                Assert.True(manager.HasSynchronised);
                Assert.Equal(new[] { "Drinks.gridset", "Food.gridset" }, Directory.GetFiles(machine.Local("Grid Sets")).Select(Path.GetFileName).OrderBy(n => n));
                // A Saves count above zero shows the sync saved the test user's data at least
                // once.
                Assert.True(machine.User.Saves > 0);
            }
        }

        [Fact]
        public void DeletesGoBothWays()
        {
            using var machine = new SyncMachine();
            Directory.CreateDirectory(machine.Local("Grid Sets"));
            File.WriteAllBytes(machine.Local("Grid Sets/Food.gridset"), SyncMachine.CreateGridSet("Food.gridset"));
            File.WriteAllBytes(machine.Local("Grid Sets/Drinks.gridset"), SyncMachine.CreateGridSet("Drinks.gridset"));

            using var manager = machine.StartSync();
            SyncMachine.WaitUntil(() => File.Exists(machine.Remote("Grid Sets/Food.gridset")) && File.Exists(machine.Remote("Grid Sets/Drinks.gridset")), "both grid sets are in Dropbox");

            File.Delete(machine.Local("Grid Sets/Food.gridset"));
            // The local delete is announced through LocalFiles as well as made on disk. The remote
            // delete below is not announced, so the sync has to notice it by itself.
            machine.LocalFiles.RaiseLocalFileDeleted(Path.Combine("Grid Sets", "Food.gridset"));
            SyncMachine.WaitUntil(() => !File.Exists(machine.Remote("Grid Sets/Food.gridset")), "the grid set deleted here is deleted in Dropbox");

            File.Delete(machine.Remote("Grid Sets/Drinks.gridset"));
            SyncMachine.WaitUntil(() => !File.Exists(machine.Local("Grid Sets/Drinks.gridset")), "the grid set deleted in Dropbox is deleted here");
            Assert.False(manager.IsFaulted);
        }

        [Fact]
        public void AKeyedGridSetThisComputerCannotOpenStaysInDropboxAfterALocalChange()
        {
            using var machine = new SyncMachine();
            Directory.CreateDirectory(machine.Remote("Grid Sets"));
            // A .gridsetx already in Dropbox at the start never comes down to this device. An
            // unrelated local delete must not remove it from Dropbox either.
            File.WriteAllBytes(machine.Remote("Grid Sets/Keyed.gridsetx"), SyncMachine.CreateGridSet("Keyed.gridsetx"));
            Directory.CreateDirectory(machine.Local("Grid Sets"));
            File.WriteAllBytes(machine.Local("Grid Sets/Food.gridset"), SyncMachine.CreateGridSet("Food.gridset"));

            using var manager = machine.StartSync();
            SyncMachine.WaitUntil(() => File.Exists(machine.Remote("Grid Sets/Food.gridset")) && !manager.IsSynchronising, "the sync is idle");

            File.Delete(machine.Local("Grid Sets/Food.gridset"));
            machine.LocalFiles.RaiseLocalFileDeleted(Path.Combine("Grid Sets", "Food.gridset"));
            // Waiting for idle as well as for the missing file means any later step of the same
            // sync has finished before the keyed file is checked.
            SyncMachine.WaitUntil(() => !File.Exists(machine.Remote("Grid Sets/Food.gridset")) && !manager.IsSynchronising, "the local delete reached Dropbox");

            Assert.True(File.Exists(machine.Remote("Grid Sets/Keyed.gridsetx")));
            Assert.False(File.Exists(machine.Local("Grid Sets/Keyed.gridsetx")));
            Assert.False(manager.IsFaulted);
        }

        [Fact]
        public void DeletingTheRemoteGridSetsFolderStopsTheSyncAndKeepsTheLocalGridSets()
        {
            using var machine = new SyncMachine();
            Directory.CreateDirectory(machine.Local("Grid Sets"));
            File.WriteAllBytes(machine.Local("Grid Sets/Food.gridset"), SyncMachine.CreateGridSet("Food.gridset"));

            using var manager = machine.StartSync();
            SyncMachine.WaitUntil(() => File.Exists(machine.Remote("Grid Sets/Food.gridset")), "the grid set is in Dropbox");

            // Removing the whole remote folder makes the manager fault. It also raises a
            // SyncFailed notification for the user, and the local grid sets stay.
            Directory.Delete(machine.Remote("Grid Sets"), true);
            SyncMachine.WaitUntil(() => manager.IsFaulted, "the sync has failed");

            Assert.NotNull(machine.User.Notifications[NotificationType.SyncFailed]);
            Assert.True(File.Exists(machine.Local("Grid Sets/Food.gridset")));
        }

        [Fact]
        public void TheGridSetsInfoFileInDropboxIsKeptWhateverItsCase()
        {
            using var machine = new SyncMachine();
            Directory.CreateDirectory(machine.Remote("Grid Sets"));
            // The info file is stored here in all lower case, and it must still be in Dropbox
            // after the sync.
            File.WriteAllText(machine.Remote("Grid Sets/gridsetsinfo.info"), "<FolderItem />");
            File.WriteAllBytes(machine.Remote("Grid Sets/Drinks.gridset"), SyncMachine.CreateGridSet("Drinks.gridset"));

            using var manager = machine.StartSync();
            SyncMachine.WaitUntil(() => File.Exists(machine.Local("Grid Sets/Drinks.gridset")) && !manager.IsSynchronising, "the sync is idle");

            Assert.True(File.Exists(machine.Remote("Grid Sets/gridsetsinfo.info")));
        }

        /// <summary>
        /// Cases: files directly under Grid Sets, with any extension case, are included for either
        /// user type. Subfolders and the root are excluded. An .mp3 recording is included only for
        /// a local user, and a .wav never is.
        /// </summary>
        [Theory]
        [InlineData("Grid Sets/Food.gridset", UserType.LocalUser, true)]
        [InlineData("Grid Sets/Food.GRIDSETX", UserType.RemoteEditingUser, true)]
        [InlineData("Grid Sets/GridSetsInfo.info", UserType.RemoteEditingUser, true)]
        [InlineData("Grid Sets/Old/Food.gridset", UserType.LocalUser, false)]
        [InlineData("Food.gridset", UserType.LocalUser, false)]
        [InlineData("en-GB/Message Banking/recordings/hello.mp3", UserType.LocalUser, true)]
        [InlineData("en-GB/Message Banking/recordings/hello.mp3", UserType.RemoteEditingUser, false)]
        [InlineData("en-GB/Message Banking/recordings/hello.wav", UserType.LocalUser, false)]
        public void OnlyGridSetsInTheGridSetsFolderAndALocalUsersRecordingsAreSynchronised(string path, UserType userType, bool included)
        {
            // A test user made on its own, with no sync, is enough for the filter, which reads
            // only the path and the user type.
            var user = new SyncMachine.TestUser("User");
            user.Accounts.UserType = userType;

            Assert.Equal(included, SyncFileFilter.Include(path, user));
        }
    }
}
