/*
 * Stores chat messages as a plain text file with one message per line. CreateOrLoad reads and
 * decodes the file, or returns an empty document named after the requested file when nothing is
 * stored. FromDocument turns each line into a message and then calls PopulateOriginalFileData, and
 * Serialize joins the messages back together with new lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.ChatMessages
{
    public class ChatMessagesDocument : StorageSerializableSaveableBase
    {
        public List<string> Messages { get; set; }

        public static ChatMessagesDocument CreateOrLoad(SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer, string fileName, string encodingWebName)
        {
            // Load the document from a local file if it exists.
            FileData wordListDictionaryDocumentFile = localStorageSaveableDataSerializer.LoadFile(fileName);

            if (wordListDictionaryDocumentFile != null)
            {
                // Decoding uses the encoding named by its web name, and the file name comes from
                // the loaded data.
                return ChatMessagesDocument.FromDocument(Encoding.GetEncoding(encodingWebName).GetString(wordListDictionaryDocumentFile.Data, 0, wordListDictionaryDocumentFile.Data.Length), wordListDictionaryDocumentFile.FileName, localStorageSaveableDataSerializer);
            }

            return new ChatMessagesDocument { FileName = fileName };
        }

        public static ChatMessagesDocument FromDocument(string doc, string fileName, LocalStorageSaveableDataSerializer dataSerializer)
        {
            ChatMessagesDocument chatMessagesDocument = new ChatMessagesDocument();

            // Splitting on CR and LF and dropping empty entries means blank lines are not kept as
            // messages. Each remaining line is stored exactly as written.
            foreach (string value in doc.Split(new [] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                chatMessagesDocument.Messages.Add(value);
            }

            return PopulateOriginalFileData(chatMessagesDocument, doc, fileName, dataSerializer);
        }

        public override string Serialize()
        {
            // A message that contains a line break would come back as two messages when the file
            // is read again.
            return string.Join(Environment.NewLine, Messages);
        }

        public ChatMessagesDocument()
        {
            Messages = new List<string>();
        }
    }
}
