/*
 * Holds a word list as an ordered list of items, each with text, an image, media and a flag, and
 * saves it as XML. CreateOrLoad treats a missing, empty or unloadable file as an empty list that
 * keeps the requested name and data serializer. Item pictures are loaded through a child
 * serializer created with the stub and a hyphen. GetFiles returns the file-backed images so they
 * can be saved beside the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class WordList : StorageSerializableSaveableBase
    {
        public WordList()
        {
            Items = new List<WordListItem>();
        }

        public WordList(IEnumerable<WordListItem> items)
        {
            // The items are copied into a new list, so later changes to the source collection do
            // not affect this list.
            Items = new List<WordListItem>(items);
        }

        public List<WordListItem> Items { get; private set; }

        public override bool HasContent
        {
            // An empty list reports no content.
            get { return Items.Count > 0; }
        }
                    
        public IEnumerable<IStorageSaveable> GetFiles(string folderName, string fileNamePrefix)
        {
            foreach (var wordListItem in Items)
            {
                // Only file-backed images are returned; symbol references and empty images yield
                // nothing. The path is the folder, then the prefix joined to the image's own name;
                // for example, folder Grids/Home, an empty prefix and pic.png give
                // Grids/Home/pic.png.
                if (wordListItem.Image.Source == GridImageSource.File)
                    yield return FileData.FromBytes(
                        Path.Combine(folderName, fileNamePrefix + wordListItem.Image.File.FileName),
                        wordListItem.Image.File.Data);
            }
        }

        public static WordList CreateOrLoad(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer,
            string fileName, string fileNameStub)
        {
            var file = localStorageSaveableDataSerializer.LoadFile(fileName);
            // A zero-length file is treated like a missing one.
            if (file != null && file.Data.Length > 0)
                try {
                    using (var stream = new MemoryStream(file.Data)) {
                        return FromXDocument(localStorageSaveableDataSerializer, XDocument.Load(stream), file.FileName,
                            fileNameStub);
                    }
                } catch (Exception e) {
                    // Only the exception message is logged, not the full exception.
                    Logger.Instance.WarnFormat("Failed to load Grid 2 word list: {0}", e.Message);
                }

            // Unlike the loaded path, the data serializer is set directly here.
            return new WordList { FileName = fileName, DataSerializer = localStorageSaveableDataSerializer };
        }

        public static WordList FromXDocument(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer,
            XDocument doc,
            string fileName, string fileNameStub)
        {
            // With the stub wordlist, as GridContainer passes, item images are read through a
            // child serializer created with wordlist-.
            var serializer =
                new WordListSerializer(localStorageSaveableDataSerializer.CreateChildSerializer(fileNameStub + "-"));
            var wordList = serializer.Deserialize(doc);

            return PopulateOriginalFileData(wordList, doc.ToString(), fileName, localStorageSaveableDataSerializer);
        }

        public override string Serialize()
        {
            var doc = new XDocument(new WordListSerializer().Serialize(this));
            return doc.ToString();
        }
    }

    public class WordListItem : StorageSerializableBase
    {
        /// <summary>
        /// Items built by this constructor start with an empty GridImage, so Image.Source is
        /// NoPicture rather than Image being null, and GetFiles can read Source directly.
        /// </summary>
        public WordListItem()
        {
            Image = new GridImage();
        }

        public string Text { get; set; }
        public GridImage Image { get; set; }
        public string Media { get; set; }
        public bool SyntheticSpeechAndMedia { get; set; }
    }
}
