/*
 * Loads the environment-control accessory archives into memory as AccessorySettingsInfo objects,
 * gives each a unique UID, and writes them back to the data store. The constructor reads every
 * named archive in the accessory settings collection, logging and skipping any that fail to open,
 * then runs EnsureUID over all loaded settings with one shared set so duplicates are found across
 * accessories. Accessories made by Create or CreateUnique exist only in a memory folder until
 * Save, which deletes the archives of accessories marked deleted and rewrites the rest under
 * cleaned, unique names. Dispose releases each accessory held.
 */
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.IO;
using SyreVan.IO.Memory;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public class AccessoryArchiveCollection : IDisposable
    {
        /// <summary>
        /// Backing collection: its names are read in the constructor, and Save deletes and reopens
        /// archives through it.
        /// </summary>
        private readonly IArchiveCollection _archiveCollection;

        /// <summary>
        /// Holds every loaded or created accessory, including ones marked deleted; only Save
        /// removes entries from it.
        /// </summary>
        private List<AccessorySettingsInfo> _accessories;

        /// <summary>
        /// allowSavingNewUIDs decides whether a UID assigned during loading is written back at once
        /// by calling Save.
        /// </summary>
        public AccessoryArchiveCollection(bool allowSavingNewUIDs)
        {
            _archiveCollection = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.EnvControlAccessorySettings);
            _accessories = new List<AccessorySettingsInfo>();
            foreach (string name in _archiveCollection.GetNames())
            {
                // A failure opening one archive is logged and that accessory is left out, so the
                // remaining archives still load.
                try
                {
                    _accessories.Add(new AccessorySettingsInfo(_archiveCollection.OpenArchive(name, ArchiveMode.Read)));
                }
                catch (Exception ex)
                {
                    Logger.Instance.ErrorFormat("Failed to open accessory {0}: {1}", name, ex);
                }
            }
            // Shared across the loop so EnsureUID can see UIDs already claimed by earlier
            // accessories; its boolean result is treated as whether it assigned a UID.
            HashSet<string> uniqueUIDs = new HashSet<string>();
            bool newUIDAssigned = false;
            foreach (AccessorySettingsInfo accessorySettingsInfo in _accessories)
            {
                if (accessorySettingsInfo.Settings.EnsureUID(uniqueUIDs))
                {
                    newUIDAssigned = true;
                }
            }
            // Saves only when a UID changed and the caller allows it, since Save rewrites every
            // accessory archive that is not marked deleted.
            if (allowSavingNewUIDs && newUIDAssigned)
            {
                Save();
            }
        }

        /// <summary>
        /// Hides accessories marked deleted and those with a null AccessoryDefinition, although
        /// _accessories still holds them.
        /// </summary>
        public IEnumerable<AccessorySettings> AccessorySettings => _accessories.Select(a => a.Settings).Where(a => !a.IsDeleted && a.AccessoryDefinition != null);

        public AccessorySettingsInfo CreateUnique(AccessoryActionCommandDefinition commandDefinition)
        {
            IEnumerable<string> existingAccessoryNames = AccessorySettings.Select(x => x.FriendlyName);
            string newAccessoryName = CollectionHelper.GetUniqueItemName(commandDefinition.DisplayName, false, existingAccessoryNames);
            TransmitterSettingsBase transmitter = GridApp.EnvironmentControlSettings.Transmitters.FirstOrDefault(t => t.IsEnabled);
            AccessorySettingsInfo accessorySettingsInfo = Create(commandDefinition, newAccessoryName);
            // Marks the new accessory as default only when no listed accessory for the same
            // command definition is already default.
            accessorySettingsInfo.Settings.IsDefault = !AccessorySettings.Any(a => a.AccessoryDefinition == commandDefinition && a.IsDefault);
            // Takes the type of the first enabled transmitter, falling back to the USB transmitter
            // when none is enabled.
            accessorySettingsInfo.Settings.Transmitter = (transmitter != null) ? transmitter.TransmitterType : TransmitterType.UsbTransmitter;
            return accessorySettingsInfo;
        }

        /// <summary>
        /// The name is not checked for uniqueness here, and the accessory lives only in a memory
        /// folder and in _accessories until Save writes it out.
        /// </summary>
        public AccessorySettingsInfo Create(AccessoryActionCommandDefinition accessoryDefinition, string name)
        {
            var newArchiveFolder = new MemoryArchiveFolder(name);
            var accessorySettingsInfo = new AccessorySettingsInfo(newArchiveFolder);
            accessorySettingsInfo.Settings.Type = accessoryDefinition.AccessoryType;
            accessorySettingsInfo.Settings.FriendlyName = name;
            _accessories.Add(accessorySettingsInfo);
            return accessorySettingsInfo;
        }

        public void Save()
        {
            List<string> savedAccessoryNames = new List<string>();
            // Iterates over a copy because deleted accessories are removed from _accessories
            // inside the loop.
            foreach (AccessorySettingsInfo accessorySettingsInfo in _accessories.ToList())
            {
                // Errors are caught per accessory, so a failure is logged and the remaining
                // accessories are still processed.
                try
                {
                    if (accessorySettingsInfo.Settings.IsDeleted)
                    {
                        accessorySettingsInfo.ArchiveFolder.Dispose();
                        _archiveCollection.DeleteArchive(accessorySettingsInfo.ArchiveFolder.Name);
                        _accessories.Remove(accessorySettingsInfo);
                    }
                    else
                    {
                        // The archive name is the friendly name with invalid file characters
                        // removed (a null name becomes empty first), then made unique among the
                        // names saved in this pass.
                        string newName = FileData.RemoveInvalidChars(accessorySettingsInfo.Settings.FriendlyName ?? String.Empty);
                        newName = CollectionHelper.GetUniqueItemName(newName, false, savedAccessoryNames);
                        savedAccessoryNames.Add(newName);
                        var remoteName = string.Concat(newName, ".remote");
                        // Writes the settings first into a new archive named with the .remote
                        // suffix in the remote-settings collection.
                        using (var folder = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.EnvControlAccessoryRemoteSettings).CreateArchive(remoteName))
                        {
                            StorageContainerPersister.Save(accessorySettingsInfo, null, false, folder);
                        }
                        // The current archive is closed before it is deleted from the settings
                        // collection.
                        accessorySettingsInfo.ArchiveFolder.Dispose();
                        _archiveCollection.DeleteArchive(accessorySettingsInfo.ArchiveFolder.Name);
                        // Copies the freshly written .remote entry into the accessory settings
                        // folder under the same name, using a write that retries.
                        using (var saveTo = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.EnvControlAccessorySettings))
                        {
                            using (var remoteFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.EnvControlAccessoryRemoteSettings))
                            using (var source = remoteFolder.GetEntry(remoteName)!.Read())
                            {
                                GridSetPersister.TryWriteEntryWithRetry(saveTo, remoteName, source);
                            }
                        }
                        // Reopens the accessory from its new archive name, so later saves and
                        // deletes act on that archive.
                        accessorySettingsInfo.ArchiveFolder = _archiveCollection.OpenArchive(remoteName, ArchiveMode.Read);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.ErrorFormat("Failed to save accessory {0}: {1}", accessorySettingsInfo.Settings.FriendlyName, ex);
                }
            }
        }

        public void Dispose()
        {
            foreach (AccessorySettingsInfo accessorySettingsInfo in _accessories)
            {
                accessorySettingsInfo.Dispose();
            }
        }
    }
}
