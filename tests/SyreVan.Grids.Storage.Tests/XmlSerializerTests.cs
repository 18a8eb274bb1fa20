/*
 * Checks the custom XML serialization of storage types. User settings loaded from and saved back
 * to an in-memory archive folder must keep nodes the type does not know and the external file they
 * refer to. The serializer from CustomXmlSerializerCache must round-trip values, leave defaults
 * out and read enum names leniently. Each test builds its XML as text, runs a load, save or
 * serialize, and parses the result with XElement to check it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.EyeGaze.Device;
using SyreVan.IO;
using SyreVan.IO.Memory;

namespace SyreVan.Grids.Storage.Tests
{
    public class XmlSerializerTests
    {
        /// <summary>
        /// ASCII bytes of a fixed sentence; only their equality after loading matters.
        /// </summary>
        private static readonly byte[] Photo = Encoding.ASCII.GetBytes("photo of the user");

        /// <summary>
        /// Reads a whole folder entry as text. Disposing the reader also closes the entry stream
        /// before the method returns.
        /// </summary>
        private static string ReadText(IArchiveFolder folder, string name)
        {
            using var reader = new StreamReader(folder.GetEntry(name).Read());
            return reader.ReadToEnd();
        }

        [Fact]
        public void SettingsKeepTheirUnknownNodesAndExternalFileThroughLoadAndSave()
        {
            using var folder = new MemoryArchiveFolder("User");
            // FutureFlag and FutureSetting are not UserSettings members, so they exercise the
            // keeping of unknown nodes. The Thumbnail value goes with the thumbnail.png entry
            // written next.
            folder.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes(
                "<UserSettings xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" FutureFlag=\"on\">" +
                "<Name>Alex</Name><Thumbnail>.png</Thumbnail><FutureSetting><Level>3</Level></FutureSetting></UserSettings>")), "UserSettings.xml");
            folder.WriteEntry(new MemoryStream(Photo), "thumbnail.png");

            // CreateOrLoad takes a factory for the folder and here loads the existing entry.
            var settings = SerializableUnknownNodesBase<UserSettings>.CreateOrLoad(() => folder, "UserSettings.xml");
            Assert.Equal("Alex", settings.Name);
            // The thumbnail is not loaded yet when first checked, but Data still returns the bytes
            // of thumbnail.png.
            Assert.False(settings.Thumbnail.IsLoaded);
            Assert.Equal(Photo, settings.Thumbnail.Data);
            // A fresh load counts as unchanged. Setting Name turns HasChanged on, while
            // GetOriginal still returns the loaded value.
            Assert.False(((IStorageSaveable)settings).HasChanged);

            settings.Name = "Alex B";
            Assert.True(((IStorageSaveable)settings).HasChanged);
            Assert.Equal("Alex", settings.GetOriginal().Name);
            // Saving writes back into the same folder entry, which is then parsed again.
            StorageContainerPersister.Save(settings);

            var saved = XElement.Parse(ReadText(folder, "UserSettings.xml"));
            Assert.Equal("Alex B", saved.Element("Name").Value);
            // The unknown attribute and the nested unknown element are both written back with
            // their values.
            Assert.Equal("on", saved.Attribute("FutureFlag").Value);
            Assert.Equal("3", saved.Element("FutureSetting").Element("Level").Value);
            // A second load from the saved folder still finds the thumbnail bytes.
            Assert.Equal(Photo, SerializableUnknownNodesBase<UserSettings>.CreateOrLoad(() => folder, "UserSettings.xml").Thumbnail.Data);
        }

        [Fact]
        public void SettingsWithAnotherNamespaceDeclarationLoadAndSaveBack()
        {
            using var folder = new MemoryArchiveFolder("User");
            // Adds an xsd namespace declaration beside xsi. The load must accept it, and the save
            // must still read back.
            folder.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes(
                "<UserSettings xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Name>Alex</Name></UserSettings>")), "UserSettings.xml");

            var settings = SerializableUnknownNodesBase<UserSettings>.CreateOrLoad(() => folder, "UserSettings.xml");
            Assert.Equal("Alex", settings.Name);
            settings.Name = "Alex B";
            StorageContainerPersister.Save(settings);
            Assert.Equal("Alex B", SerializableUnknownNodesBase<UserSettings>.CreateOrLoad(() => folder, "UserSettings.xml").Name);
        }

        [Fact]
        public void ValuesRoundTripAndDefaultsAreLeftOut()
        {
            // Y and ColumnSpan are left at their defaults, which read back as 0 and 1, so the
            // output can be checked for leaving them out.
            var cell = new Cell
            {
                X = 2,
                Visibility = CellVisibility.Hidden,
                Content = { CaptionAndImage = new CaptionAndImageCellContent(" two words ", "two", new GridImage()), Style = null },
            };
            var serializer = CustomXmlSerializerCache.GetSerializer(typeof(Cell));
            var text = new StringBuilder();
            serializer.Serialize(text, cell);

            var xml = XElement.Parse(text.ToString());
            // Members left at their default value produce no attribute at all.
            Assert.Null(xml.Attribute("Y"));
            Assert.Null(xml.Attribute("ColumnSpan"));
            // The caption is written in a CDATA section, which keeps its surrounding spaces.
            Assert.Contains("<![CDATA[ two words ]]>", text.ToString());
            var read = serializer.Deserialize<Cell>(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString())), (ExternalFileLoader)null);
            // X and Visibility come back as set. Y and ColumnSpan come back as 0 and 1 even though
            // the XML does not contain them.
            Assert.Equal((2, 0, 1, CellVisibility.Hidden), (read.X, read.Y, read.ColumnSpan, read.Visibility));
            Assert.Equal(" two words ", read.Content.CaptionAndImage.Caption);
            Assert.Equal("two", read.Content.CaptionAndImage.AudioDescription);
            Assert.Null(read.Content.Style);
        }

        [Fact]
        public void AnUnknownEnumNameReadsAsTheFirstMember()
        {
            // Shimmering is not a CellVisibility name; reading it does not throw and yields
            // Visible.
            var xml = "<Cell xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Visibility>Shimmering</Visibility></Cell>";
            var read = CustomXmlSerializerCache.GetSerializer(typeof(Cell)).Deserialize<Cell>(new MemoryStream(Encoding.UTF8.GetBytes(xml)), (ExternalFileLoader)null);
            Assert.Equal(CellVisibility.Visible, read.Visibility);
        }

        [Fact]
        public void AnEnumValueWithAliasesIsWrittenByItsFirstNameAndReadByAnyName()
        {
            var serializer = CustomXmlSerializerCache.GetSerializer(typeof(EyeGazeAccessMethod));
            var text = new StringBuilder();
            // Max, SuperSmooth and Ultra all name one smoothing value. Writing Max produces
            // SuperSmooth, and a document edited to say Ultra reads back as that same value.
            serializer.Serialize(text, new EyeGazeAccessMethod { Smoothing = EyeGazeSmoothing.Max });
            Assert.Equal("SuperSmooth", XElement.Parse(text.ToString()).Element("Smoothing").Value);

            var xml = text.ToString().Replace(">SuperSmooth<", ">Ultra<");
            var read = serializer.Deserialize<EyeGazeAccessMethod>(new MemoryStream(Encoding.UTF8.GetBytes(xml)), (ExternalFileLoader)null);
            Assert.Equal(EyeGazeSmoothing.SuperSmooth, read.Smoothing);
        }
    }
}
