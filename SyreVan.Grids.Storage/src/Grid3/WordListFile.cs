/*
 * Represents a word list archive whose single stored file is wordlist.xml, loaded as a
 * WordListInstance. The constructor reads that file from the archive folder through an
 * ExternalFileLoader and stores it through the WordListInstance property, which goes through the
 * base container's SetFile. CreateFileKeys tells the base container that this key is the only file
 * it manages.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3
{
    public class WordListFile : StorageContainerBase
    {
        public static IEnumerable<FileExtensionInfo> FileExtensions
        {
            // A single ".wordlist" entry is returned, with a translated description.
            get =>
            [
                new FileExtensionInfo(".wordlist", StringTranslator.T("Word List Files", "Word List Editor"))
            ];
        }

        public bool MarkedForDeletion { get; set; }

        private static readonly IStorageContainerKey WordListKey = new SerializableFileKey<WordListInstance>("wordlist.xml");

        public WordListFile(SyreVan.IO.IArchiveFolder archiveFolder) : base(archiveFolder)
        {
            ExternalFileLoader fileLoader = new ExternalFileLoader(() => base.ArchiveFolder, false);

            // The loaded object is cast to WordListInstance because the key is typed for that
            // class. Assigning it through the property registers it with the container under the
            // same key.
            this.WordListInstance = (WordListInstance)WordListFile.WordListKey.LoadFile(fileLoader, false);
        }

        protected override IEnumerable<IStorageContainerKey> CreateFileKeys()
        {
            yield return WordListKey;
        }

        public WordListInstance WordListInstance
        {
            // Reads and writes both go through WordListKey, so they always refer to the one
            // wordlist.xml entry.
            get => this.GetFile<WordListInstance>(WordListKey);
            set => this.SetFile<WordListInstance>(WordListKey, value);
        }
    }
}
