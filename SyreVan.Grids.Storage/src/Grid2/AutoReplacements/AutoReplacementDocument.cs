/*
 * Stores a list of text auto-replacement pairs as a plain text file with one
 * "original=replacement" pair per line. CreateOrLoad reads the file through the serializer,
 * decodes it with the given encoding and passes the text to FromDocument, which parses the lines
 * and then calls PopulateOriginalFileData. Serialize writes the pairs back out in the same line
 * format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.AutoReplacements
{
    public class AutoReplacement
    {
        public string Original { get; set; }
        public string Replacement { get; set; }
    }

    public class AutoReplacementDocument : StorageSerializableSaveableBase
    {
        public List<AutoReplacement> AutoReplacements { get; set; }

        public static AutoReplacementDocument CreateOrLoad(SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string fileName, string encodingWebName)
        {
            // Load the document from a local file if it exists.
            FileData wordListDictionaryDocumentFile = localStorageSaveableDataSerializer.LoadFile(fileName);

            // A null result means there is no stored file, so a new empty document is made that
            // keeps the requested file name.
            if (wordListDictionaryDocumentFile != null)
            {
                // The encoding is looked up by its web name, for example "utf-8". The file name is
                // taken from the loaded data, not from the argument.
                return AutoReplacementDocument.FromDocument(Encoding.GetEncoding(encodingWebName).GetString(wordListDictionaryDocumentFile.Data, 0, wordListDictionaryDocumentFile.Data.Length), wordListDictionaryDocumentFile.FileName, localStorageSaveableDataSerializer);
            }

            return new AutoReplacementDocument { FileName = fileName };
        }

        public static AutoReplacementDocument FromDocument(string doc, string fileName, LocalStorageSaveableDataSerializer dataSerializer)
        {
            AutoReplacementDocument autoReplacementDocument = new AutoReplacementDocument();

            // Splitting on both CR and LF and dropping empty entries keeps CRLF endings and blank
            // lines from producing entries.
            foreach (string value in doc.Split(new [] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] strArray = value.Split('=');

                // Only lines with exactly one '=' are kept. "teh=the" gives Original "teh" and
                // Replacement "the", while "a=b=c" or a line with no '=' is skipped. Nothing is
                // trimmed, so spaces around '=' stay in the values.
                if (strArray.Length == 2)
                {
                    autoReplacementDocument.AutoReplacements.Add(new AutoReplacement { Original = strArray[0], Replacement = strArray[1] });
                }
            }

            return PopulateOriginalFileData(autoReplacementDocument, doc, fileName, dataSerializer);
        }

        public override string Serialize()
        {
            return string.Join(Environment.NewLine, AutoReplacements.Select(r => r.Original + "=" + r.Replacement));
        }

        /// <summary>
        /// The list is created here, so FromDocument can add to it straight away.
        /// </summary>
        public AutoReplacementDocument()
        {
            AutoReplacements = new List<AutoReplacement>();
        }
    }
}
