/*
 * Storage container over an archive folder that exposes a single AccessorySettings file. The file
 * is read in the constructor and then held through the base class's file map under one key.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class AccessorySettingsInfo : StorageContainerBase
    {
        /// <summary>
        /// Files already saved under this exact name are found only while the string stays
        /// unchanged.
        /// </summary>
        private static readonly IStorageContainerKey SettingsKey =
            new SerializableFileKey<AccessorySettings>("acessorysettings.xml");

        public AccessorySettingsInfo(IArchiveFolder archiveFolder) : base(archiveFolder)
        {
            // The lambda reads ArchiveFolder only when the loader runs, not when the loader is
            // created.
            var fileLoader = new ExternalFileLoader(() => ArchiveFolder, false);
            Settings = (AccessorySettings)SettingsKey.LoadFile(fileLoader, true);
        }

        protected override IEnumerable<IStorageContainerKey> CreateFileKeys()
        {
            yield return SettingsKey;
        }

        public AccessorySettings Settings
        {
            // Reads and writes go through the base class under SettingsKey, the only key
            // CreateFileKeys reports.
            get => GetFile<AccessorySettings>(SettingsKey);
            set => SetFile(SettingsKey, value);
        }
    }
}
