/*
 * Gathers one named grid's stored pieces under the user's Grids folder and lists them back for
 * saving. The constructor opens a child serializer for the grid's own folder. It then loads the
 * grid document, phrases, word list and thumbnail from that folder; the first three loaders fall
 * back to a fresh object when no stored file is found. GetFiles then lazily yields the saveable
 * items in a fixed order: document, background image, cell files, thumbnail, phrases, word list,
 * and the word list's image files.
 */
using System.Collections.Generic;
using System.IO;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class GridContainer
    {
        private readonly LocalStorageSaveableDataSerializer _dataSerializer;

        public GridContainer(User user, string gridName)
        {
            Name = gridName;
            // The loads below all go through this child serializer, so they pass bare file names
            // rather than paths.
            _dataSerializer = user.DataSerializer.CreateChildSerializerFolder(Path.Combine("Grids", gridName));
            GridDocument = GridDocument.CreateOrLoad(_dataSerializer, "grid.xml");
            Phrases = Phrases.CreateOrLoad(_dataSerializer, "phrases.xml");
            WordList = WordList.CreateOrLoad(_dataSerializer, "wordlist.xml", "wordlist");
            // LoadFile can return null, so Thumbnail may be null; GetFiles skips it in that case.
            Thumbnail = _dataSerializer.LoadFile("thumbnail.jpg");
        }

        public string Name { get; set; }
        public GridDocument GridDocument { get; set; }
        public Phrases Phrases { get; set; }
        public WordList WordList { get; set; }

        public FileData Thumbnail { get; set; }

        public IEnumerable<IStorageSaveable> GetFiles()
        {
            yield return GridDocument;

            // The background image is written as gridback plus its own extension, for example
            // gridback.png when FileExtension is .png.
            if (GridDocument.Grid.BackgroundImage != null)
                yield return FileData
                    .FromBytes(Path.Combine("Grids", Name, "gridback" + GridDocument.Grid.BackgroundImage.FileExtension),
                        GridDocument.Grid.BackgroundImage.Data);

            foreach (var cell in GridDocument.Grid.Cells){
                // Each cell supplies its own files, using the grid name and the same data
                // serializer that loaded the grid.
                foreach (var file in cell.GetFiles(Name, cell, _dataSerializer))
                {
                    yield return file;
                }
            }

            if (Thumbnail != null) yield return FileData.FromBytes(Path.Combine("Grids", Name, "thumbnail.jpg"), Thumbnail.Data);
            // FileName is only reassigned when enumeration reaches this point, because GetFiles is
            // lazy. It becomes a path relative to the user folder, for example Grids, Home and
            // phrases.xml combined for a grid named Home.
            Phrases.FileName = Path.Combine("Grids", Name, "phrases.xml");
            yield return Phrases;
            WordList.FileName = Path.Combine("Grids", Name, "wordlist.xml");
            yield return WordList;
            // An empty prefix is passed, so word list images keep their own file names inside the
            // grid folder.
            foreach (var file in WordList.GetFiles(Path.Combine("Grids", Name), string.Empty)){
                yield return file;
            }
        }
    }
}
