/*
 * Round-trips the program's XML-backed settings, caches, word lists, styles, voice download
 * records and explorer pages. Most checks use SaveAndReload, which creates or loads a model from a
 * file in a MemoryArchiveFolder, applies a change, saves it through StorageContainerPersister and
 * loads a fresh instance from the same file, so the asserts only see what was written. Models that
 * do not fit that helper are saved through a small IStorageContainer wrapper, through SaveFiles,
 * or directly by the serializers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Dropbox.Api.Files;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.Grid3.VoiceProviderCache;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.IO.Memory;
using SyreVan.Speech;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Xml.Serialization;
using ComputerSettingsModel = SyreVan.Grids.Storage.Grid3.ComputerSettings.ComputerSettings;

namespace SyreVan.Grids.Storage.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Both CreateOrLoad calls get the same folder instance, so the second one reads what Save
        /// wrote to it.
        /// </summary>
        private static T SaveAndReload<T>(MemoryArchiveFolder folder, string fileName, Action<T> change) where T : SerializableUnknownNodesBase<T>, IStorageContainer, new()
        {
            var model = SerializableUnknownNodesBase<T>.CreateOrLoad(() => folder, fileName);
            change(model);
            StorageContainerPersister.Save(model);
            return SerializableUnknownNodesBase<T>.CreateOrLoad(() => folder, fileName);
        }

        [Fact]
        public void SettingsAndCachesAreSavedToTheirFilesAndReadBack()
        {
            using var folder = new MemoryArchiveFolder("User");

            var computer = SaveAndReload<ComputerSettingsModel>(folder, "ComputerSettings.xml", c =>
            {
                c.TelemetrySettings.IsTelemetryEnabled = true;
                c.GeneralSettings.PrinterName = "Office";
            });
            Assert.True(computer.TelemetrySettings.IsTelemetryEnabled);
            Assert.Equal("Office", computer.GeneralSettings.PrinterName);

            // The accounts hold credentials, remote file state and queued sync jobs, and the
            // queues must bring back each job as its concrete type.
            var accounts = SaveAndReload<Accounts>(folder, "Accounts.xml", a =>
            {
                a.OnlineGridsSettings.SetCredentials("alex@example.org", "secret", null);
                a.DropboxSettings.SetCredentials(null, null, "token");
                a.DropboxSettings.FileState.SetRemoteMetadata(new DropboxMetadata { Path = "Food.gridset", Rev = "r1", Bytes = 42 });
                a.DropboxSettings.RemoteQueue.Add(new UpdateRemoteFileJob(null, "Food.gridset", false, "r1", null) { UploadResponse = new UploadSessionCursor("session-1", 1024) });
                a.DropboxSettings.LocalQueue.Add(new DeleteLocalFileJob { Path = "Old.gridset" });
            });
            Assert.Equal("alex@example.org", accounts.OnlineGridsSettings.Email);
            Assert.True(accounts.DropboxSettings.HasCredentials);
            Assert.Equal("r1", accounts.DropboxSettings.FileState.GetRev("Food.gridset"));
            var upload = Assert.IsType<UpdateRemoteFileJob>(accounts.DropboxSettings.RemoteQueue.Single());
            // The cursor offset compares as an unsigned long, so the expected value is written
            // 1024UL.
            Assert.Equal(("session-1", 1024UL), (upload.UploadResponse.SessionId, upload.UploadResponse.Offset));
            Assert.Equal("Old.gridset", Assert.IsType<DeleteLocalFileJob>(accounts.DropboxSettings.LocalQueue.Single()).Path);

            // The contact's image bytes travel with the contact and come back unchanged.
            var contacts = SaveAndReload<ContactCache>(folder, "Contacts.xml", c =>
                c.Contacts.Add(new Contact("c1", "Sam", new DataSymbol(new byte[] { 1, 2, 3 }, ".png"), ContactAddressType.Phone, "+44 1234")));
            var contact = contacts.Contacts.Single();
            Assert.Equal(("Sam", ContactAddressType.Phone, "+44 1234"), (contact.DisplayName, contact.AddressType, contact.Address));
            Assert.Equal(new byte[] { 1, 2, 3 }, contact.Image.File.Data);

            // The message cache is saved through MessageCacheContainer, which gives Save the
            // cache's folder and files.
            var messages = SerializableUnknownNodesBase<MessageCache>.CreateOrLoad(() => folder, "Messages.xml");
            // The timestamp is UTC, and the message carries a file attachment and document
            // content.
            messages.Messages.Add(new Message("Sam", null, new DateTime(2024, 5, 1, 9, 30, 0, DateTimeKind.Utc), MessageStatus.Read, "m1",
                attachments: new[] { FileData.FromBytes("photo.jpg", new byte[] { 7, 8 }) }, content: DocumentController.CreateTextBase("See you at nine")));
            StorageContainerPersister.Save(new MessageCacheContainer(messages));
            var message = SerializableUnknownNodesBase<MessageCache>.CreateOrLoad(() => folder, "Messages.xml").Messages.Single();
            Assert.Equal(("Sam", MessageStatus.Read, "See you at nine"), (message.Sender, message.Status, message.PlainText));
            // The timestamp comes back equal to the one written, with its UTC kind.
            Assert.Equal(new DateTime(2024, 5, 1, 9, 30, 0, DateTimeKind.Utc), message.TimeStamp);
            Assert.Equal(new byte[] { 7, 8 }, message.Attachments.Single().File.Data);
        }

        [Fact]
        public void WordListsStylesVoiceDownloadsAndExplorerPagesRoundTrip()
        {
            using var archive = new MemoryArchiveFolder("Fruit.wordlist");
            // The word list is saved and then read by a new WordListFile over the same archive.
            var wordListFile = new WordListFile(archive);
            wordListFile.WordListInstance.WordList = new WordList(new[] { new WordListItem(DocumentController.CreateTextBase("apple")), new WordListItem(DocumentController.CreateTextBase("pear")) });
            StorageContainerPersister.Save(wordListFile);
            Assert.Equal(new[] { "apple", "pear" }, new WordListFile(archive).WordListInstance.WordList.Items.Select(i => i.Text.Text));

            var styles = StyleData.Create(archive, "styles.xml");
            styles.Styles.Add(new GridSetStyle { Key = "Warm", BackColour = SyreVan.Common.Color.FromRgb(250, 200, 100), FontSize = 18 });
            // Styles are written with SaveFiles, which is given a callback that saves each file
            // and a second callback that does nothing.
            StorageContainerPersister.SaveFiles(new[] { styles }, archive, true, s => s.Save(null), p => { });
            var style = SerializableUnknownNodesBase<StyleData>.CreateOrLoad(() => archive, "styles.xml").Styles.Single();
            // The green channel of the colour, 200, shows that the colour survived the round trip.
            Assert.Equal(("Warm", (byte)200, 18.0), (style.Key, style.BackColour.G, style.FontSize));

            var downloads = new VoiceProviderDownloads();
            downloads.DownloadedVoices.Add(new DownloadableVoicesInfo { Id = "v1", Name = "Ellie", Gender = VoiceGender.Female, Age = VoiceAge.Child, Version = 3 });
            var text = new StringBuilder();
            // The downloads are serialized to text and then read back from that text as UTF-8
            // bytes.
            CustomXmlSerializerCache.GetSerializer(typeof(VoiceProviderDownloads)).Serialize(text, downloads);
            var voice = CustomXmlSerializerUtility.Deserialize<VoiceProviderDownloads>(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()))).DownloadedVoices.Single();
            Assert.Equal(("Ellie", VoiceGender.Female, VoiceAge.Child, 3), (voice.Name, voice.Gender, voice.Age, voice.Version));

            var explorer = new FolderItem("Grid Sets");
            // The page holds a gridset, a folder, and a second gridset whose name differs from the
            // first only in case.
            explorer.Pages.Add(new ExplorerPage { new GridSetItem("Food.gridset"), new FolderItem("Games"), new GridSetItem("food.gridset") });
            var stream = new MemoryStream();
            SerializationHelper.Serialize(explorer, stream, false);
            // The stream is rewound so deserialization starts at the beginning of what was
            // written.
            stream.Position = 0;
            var page = SerializationHelper.Deserialize<FolderItem>(stream).Pages.Single();
            // The page comes back with two items; the gridset name that differs from the first
            // only in case is gone.
            Assert.Equal(new[] { "Food.gridset", "Games" }, page.Select(i => i.Name));
            // The folder keeps its FolderItem type after the round trip.
            Assert.IsType<FolderItem>(page[1]);
        }

        /// <summary>
        /// Exposes a MessageCache as an IStorageContainer for StorageContainerPersister.Save by
        /// forwarding its archive folder and its files.
        /// </summary>
        private sealed class MessageCacheContainer : IStorageContainer
        {
            private readonly MessageCache _cache;

            public MessageCacheContainer(MessageCache cache) => _cache = cache;

            public SyreVan.IO.IArchiveFolder ArchiveFolder => _cache.ArchiveFolder;

            public System.Collections.Generic.IEnumerable<IStorageSaveable> GetFiles() => _cache.GetFiles();
        }
    }
}
