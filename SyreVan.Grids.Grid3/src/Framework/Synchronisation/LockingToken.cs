/*
 * Marks a user's data-store folder as in use by writing a lock file there. The file holds a
 * machine id, this process's id and a timestamp. OnUserChanging releases any token it holds, then
 * checks the new folder's lock. If the folder is free it writes the lock and keeps a token in the
 * static field. That token's background task rewrites the lock every two minutes and renews
 * network licences. Disposing the token stops the task and deletes the lock file. Other processes
 * treat the lock as stale after five minutes.
 */
using SyreVan.Services;
namespace SyreVan.Grids.Grid3.Framework.Synchronisation
{
    using Modules.GridExplorer.ViewModels;
    using SyreVan.ComponentModel;
    using IO;
    using SyreVan.Grids.Grid3.Framework.Licencing;
    using SyreVan.Grids.Grid3.Framework.Util;
    using Services;
    using SyreVan.Grids.Storage;
    using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public class LockingToken : DisposableBase
    {
        /// <summary>
        /// The refresh interval of two minutes is well inside this five-minute expiry, so a live
        /// holder's timestamp never looks stale.
        /// </summary>
        private static TimeSpan _expireTime = TimeSpan.FromMinutes(5);
        private static TimeSpan _refreshTime = TimeSpan.FromMinutes(2);
        private const string _fileName = "Grid3.lock";
        private static LockingToken _userLockingToken;
        /// <summary>
        /// Being a static Lazy, this id is fetched once for the life of the process. IsLocked
        /// compares it with the lock's second line to recognise its own lock.
        /// </summary>
        private static Lazy<string> Id = new Lazy<string>(() => ServiceContainer.GlobalInstance.GetService<IPlatformInformationService>().UniqueId);
        /// <summary>
        /// Because this is an expression-bodied property, each read builds a new Lazy. So the
        /// device id is fetched again every time it is used.
        /// </summary>
        private static Lazy<string> MachineName => new Lazy<string>(() => ServiceContainer.GlobalInstance.GetService<IPlatformInformationService>().CreateOnlineGridsDevice().UniqueId);

        /// <summary>
        /// This gives ".lock", the extension of the lock file name.
        /// </summary>
        public static string Extension => Path.GetExtension(_fileName);

        private LockingToken(string path)
        {
            AddDisposeAction(() => DeleteLock(path));

            // The source is disposed with the token and cancelled by a dispose action. That
            // cancellation is what ends the refresh loop below.
            var cancellationTokenSource = AddDisposable(new CancellationTokenSource());
            var cancellationToken = cancellationTokenSource.Token;
            AddDisposeAction(cancellationTokenSource.Cancel);

            Task.Run(() =>
            {
                try
                {
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        // On cancellation, Wait throws an AggregateException wrapping a
                        // TaskCanceledException. The catch below treats that as a normal stop.
                        Task.Delay(_refreshTime, cancellationToken).Wait();

                        if (!cancellationToken.IsCancellationRequested)
                        {
                            // Rewriting the lock updates its timestamp. The result of CreateLock
                            // is ignored, so a failed write is only logged.
                            CreateLock(path);

                            var productLicenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
                            productLicenceManager.RenewNetworkLicenses();
                        }
                    }
                }
                catch (AggregateException t)
                {
                    // Any other aggregated failure is logged and ends the loop, so the lock stops
                    // being refreshed.
                    if (!(t.InnerException is TaskCanceledException))
                    {
                        Logger.Instance.ErrorFormat("Locking token task ended - {0}", t);
                    }
                }
            }, cancellationToken);
        }

        public static bool IsLocked(string path)
        {
            string lockedBy = null;
            return IsLocked(path, ref lockedBy);
        }

        /// <summary>
        /// The first line of the lock sets lockedBy even when the method then reports the folder as
        /// unlocked. If reading fails, the method logs and tries once more. On the second failure
        /// it reports locked only for IOException or UnauthorizedAccessException. For example, a
        /// file access error on both attempts gives true, but a missing timestamp line makes
        /// DateTime.Parse throw on both attempts and gives false.
        /// </summary>
        public static bool IsLocked(string path, ref string lockedBy, bool retry = true)
        {
            try
            {
                using (var folder = GridApp.DataStore.GetFolder(path, false))
                {
                    var entry = folder.GetEntry(_fileName);
                    if (entry == null) return false;

                    using (var stream = entry.Read())
                    using (var streamReader = new StreamReader(stream))
                    {
                        lockedBy = streamReader.ReadLine();
                        if (string.Compare(streamReader.ReadLine(), Id.Value) == 0) return false;
                        var fileTime = DateTime.Parse(streamReader.ReadLine());
                        // The timestamp is written with DateTime.Now and parsed back in the
                        // current culture. A lock written six minutes ago exceeds the five-minute
                        // expiry and counts as free.
                        if (DateTime.Now - fileTime > _expireTime) return false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.ErrorFormat("Failed to read the state of a locking token {0}", e);
                return retry ? IsLocked(path, ref lockedBy, false) : e is IOException || e is UnauthorizedAccessException;
            }
            return true;
        }

        private static bool CreateLock(string path)
        {
            try
            {
                using (var folder = GridApp.DataStore.GetFolder(path, false, ArchiveMode.Write))  // Write mode required to ensure directory is created if it doesn't already exist
                using (var stream = folder.WriteEncryptedEntry(_fileName))
                using (var streamWriter = new StreamWriter(stream))
                {
                    streamWriter.WriteLine(MachineName.Value);
                    streamWriter.WriteLine(Id.Value);
                    streamWriter.WriteLine(DateTime.Now);
                    // The writer is flushed when the using blocks dispose after this return. If
                    // that flush throws, the catch below logs it and the method returns false.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Failed to create locking token at {0} - {1}", path, ex);
            }

            return false;
        }

        private static void DeleteLock(string path)
        {
            try
            {
                using (var folder = GridApp.DataStore.GetFolder(path, false, ArchiveMode.Write))
                {
                    var entry = folder.GetEntry(_fileName);
                    if (entry != null) entry.Delete(false);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.ErrorFormat("Failed to delete locking token - {0}", e);
            }
        }

        public static void UnlockUser()
        {
            if (_userLockingToken != null)
            {
                _userLockingToken.Dispose();
                _userLockingToken = null;
            }
        }

        /// <summary>
        /// An empty new folder path lets the change go ahead without taking any lock. A non-empty
        /// path that is held by another process, or whose lock cannot be written, cancels the
        /// change. The previous token has already been released by then.
        /// </summary>
        public static void OnUserChanging(object sender, UserChangingEventArgs args)
        {
            UnlockUser();

            var path = args.NewValue?.FolderPath;

            if (!string.IsNullOrEmpty(path) && !IsLocked(path) && CreateLock(path))
            {
                _userLockingToken = new LockingToken(path);
            }
            else
            {
                if (!string.IsNullOrEmpty(args.NewValue?.FolderPath))
                {
                    args.Cancel = true;
                }
            }
        }
    }
}
