/*
 * Converts Grid2 users built with Grid2Archive into Grid3 grid sets and back, and checks what
 * survives: licence keys and whether the set is encrypted, grid names, captions, jump and voice
 * commands, command expansions, picture names and typed text. The constructor registers the
 * services that conversion reads from the process-wide container. A callback told whether the set
 * will be encrypted creates a MemoryArchiveFolder for the converted set. Results are checked by
 * reopening a GridSet or a Grid2 User on those folders.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3;
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid2.IO;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Tests.PlugIns;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.IO.Memory;
using SyreVan.Services;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Storage.Tests.Conversion
{
    public class Grid2ConversionTests
    {
        public Grid2ConversionTests()
        {
            // xUnit builds a new instance for each test, so these registrations run before every
            // test.
            Catalogue.Register();
            var services = ServiceContainer.GlobalInstance;
            services.AddService<IPlatformSettings>(new TestPlatform());
            services.AddService<IContentEncrypter>(new ContentEncrypter());
            // The symbol library service reads from a fresh, randomly named temp path, and every
            // licence key it checks is reported invalid.
            var noLibraries = new ZipFilesArchiveCollection(null, Path.Combine(Path.GetTempPath(), "no-libraries-" + Path.GetRandomFileName()), new[] { ".symbols" });
            services.AddService<ISymbolLibraryService>(new ArchiveSymbolLibraryService(noLibraries, key => new Licence(LicenceStates.Invalid, 0)));
        }

        /// <summary>
        /// The archive stream is read as a Grid2 user folder, and the callback gives "utf-8" as the
        /// text encoding for every language.
        /// </summary>
        private static User OpenGrid2User(Grid2Archive archive) => new User(new SensoryArchiveFolder("Alex", archive.ToStream()), language => "utf-8");

        [Fact]
        public void AGrid2UserBecomesALicenceKeyedGridSetAndGoesBack()
        {
            var archive = new Grid2Archive()
                .AddGrid("Start", "LK-2024", @"<cell x=""1"" y=""1""><caption>Drinks</caption><commands><command><id>jump.to</id><parameter index=""1"">Drinks</parameter></command></commands></cell>")
                .AddGrid("Drinks", "LK-2024", @"<cell x=""2"" y=""1""><caption>Tea</caption></cell>");

            // The set is kept in memory: written to a file it would be encrypted, which the program's content encrypter refuses here.
            MemoryArchiveFolder converted = null;
            using (var user = OpenGrid2User(archive))
            {
                // The folder callback records the name; because the grids carry a licence key, the
                // set is encrypted and gets the .gridsetx name.
                StorageContainerPersister.Save(Grid2ToGrid3Converter.Convert(user, encrypted => converted = new MemoryArchiveFolder(encrypted ? "Alex.gridsetx" : "Alex.gridset"),
                    p => { }, g => new TextProcessor(), out _));
            }
            Assert.Equal("Alex.gridsetx", converted.Name);

            var grid2Folder = new MemoryArchiveFolder("Alex");
            using (converted)
            {
                // Reopening from the saved folder checks what was written, not the in-memory
                // objects.
                var gridSet = new GridSet(converted);
                Assert.Equal("LK-2024", gridSet.Settings.LicenceKey);
                Assert.Equal(new[] { "Drinks", "Start" }, gridSet.GridNames.OrderBy(n => n));
                var drinksCell = gridSet.Grids["Start"].Grid.Cells.Single();
                Assert.Equal("Drinks", drinksCell.Content.CaptionAndImage.Caption);
                var jump = drinksCell.Content.Commands.Single();
                Assert.Same(JumpToGridCommandDefinition.Instance, jump.CommandDefinition);
                Assert.Equal("Drinks", JumpToGridCommandDefinition.GetGridName(jump.Parameters));

                // Converting back writes Grid2 files into grid2Folder with default speech and
                // voice settings, and Save must run before that folder is reread.
                var back = Grid2ToGrid3Converter.ConvertBack(gridSet, new SpeechSettings(), new VoiceSettings(), grid2Folder, p => { }, language => "utf-8");
                StorageContainerPersister.Save(back);
            }

            using var reread = new User(grid2Folder, language => "utf-8");
            Assert.Equal(new[] { "Drinks", "Start" }, reread.GridNames.OrderBy(n => n));
            var start = reread.Grids["Start"].GridDocument.Grid;
            Assert.Equal("LK-2024", start.LicenceKey);
            var cell = start.Cells.Single();
            Assert.Equal("Drinks", cell.Caption);
            // The jump keeps its Grid2 ID and its target grid in parameter 1.
            Assert.Equal(("jump.to", "Drinks"), (cell.Commands.Single().Id, cell.Commands.Single().Parameters[1].Value));
        }

        [Theory]
        [InlineData("LK-1,LK-1,LK-2", "LK-1", "Alex.gridsetx")]
        [InlineData(",,LK-2", null, "Alex.gridset")]
        public void TheGridSetTakesTheLicenceKeyMostGridsCarry(string gridKeys, string licenceKey, string fileName)
        {
            // Each comma-separated key goes to its own grid. With LK-1, LK-1, LK-2 the set takes
            // LK-1 and is encrypted. With two empty keys and LK-2 the empty keys are the majority,
            // so the set has no key and a plain .gridset name.
            var archive = new Grid2Archive();
            var keys = gridKeys.Split(',');
            for (int i = 0; i < keys.Length; i++)
            {
                archive.AddGrid("Grid " + i, keys[i], @"<cell x=""1"" y=""1""><caption>Hello</caption></cell>");
            }

            string created = null;
            using var user = OpenGrid2User(archive);
            using var gridSet = Grid2ToGrid3Converter.Convert(user, encrypted =>
            {
                created = encrypted ? "Alex.gridsetx" : "Alex.gridset";
                return new MemoryArchiveFolder(created);
            }, p => { }, g => new TextProcessor(), out _);

            Assert.Equal(licenceKey, gridSet.Settings.LicenceKey);
            Assert.Equal(fileName, created);
        }

        [Fact]
        public void AUserWithAnEmptyPhraseLinkFileConverts()
        {
            // The phrase link file exists but is empty, and conversion must still produce the grid
            // and its caption.
            var archive = new Grid2Archive().AddGrid("Start", string.Empty, @"<cell x=""1"" y=""1""><caption>Hello</caption></cell>")
                .Add(@"User\Dictionary\Phrase Linking.xml", string.Empty);
            using var user = OpenGrid2User(archive);
            using var gridSet = Grid2ToGrid3Converter.Convert(user, encrypted => new MemoryArchiveFolder("Alex.gridset"), p => { }, g => new TextProcessor(), out _);

            Assert.Equal("Hello", gridSet.Grids["Start"].Grid.Cells.Single().Content.CaptionAndImage.Caption);
        }

        [Fact]
        public void PictureNamesOfALicenceKeyedGridComeBackInAnyScript()
        {
            const string Symbol = "[widgit]напитки/чай.emf";
            using var folder = new MemoryArchiveFolder("Alex.gridsetx");
            // Built directly as a Grid3 set with one 2-by-2 grid, given a licence key, then saved
            // and reopened before converting back, so a symbol reference in non-Latin script must
            // come back unchanged.
            var gridSet = GridSet.Create(folder, "ru-RU", 2, 2);
            gridSet.Settings.LicenceKey = "LK-2024";
            gridSet.Grids[0].Grid.Cells.Add(new Grid3.Grids.Cell { Content = { CaptionAndImage = new Grid3.Grids.CaptionAndImageCellContent("Чай", "Чай", new Grid3.Grids.GridImage { SymbolReference = Symbol }) } });
            StorageContainerPersister.Save(gridSet);
            gridSet = new GridSet(folder);

            var grid2Folder = new MemoryArchiveFolder("Alex");
            StorageContainerPersister.Save(Grid2ToGrid3Converter.ConvertBack(gridSet, new SpeechSettings(), new VoiceSettings(), grid2Folder, p => { }, language => "utf-8"));

            using var reread = new User(grid2Folder, language => "utf-8");
            var cell = reread.Grids[gridSet.Grids[0].Name].GridDocument.Grid.Cells.Single();
            Assert.Equal(Symbol, cell.Image.SymbolReference);
        }

        [Fact]
        public void AChangeVoiceCommandBecomesAChangeToTheInstalledVoiceOfThatName()
        {
            var services = ServiceContainer.GlobalInstance;
            // The container registers itself as IServiceProvider, and the sound import service
            // lists installed voices as id and display-name pairs.
            services.AddService<IServiceProvider>(services);
            services.AddService<ISoundImportService>(new SoundImportService(() => new[] { ("SAPI5:en-GB", "English - English (United Kingdom)"), ("SAPI5:fr-FR", "French - French (France)") }));

            var archive = new Grid2Archive().AddGrid("Start", string.Empty,
                @"<cell x=""1"" y=""1""><caption>French</caption><commands><command><id>primaryspeech.voice</id><parameter index=""1"">French - French (France)</parameter></command></commands></cell>");
            using var user = OpenGrid2User(archive);
            using var gridSet = Grid2ToGrid3Converter.Convert(user, encrypted => new MemoryArchiveFolder("Alex.gridset"), p => { }, g => new TextProcessor(), out _);

            // The Grid2 command names the voice by its display name, and conversion turns it into
            // the change-voice command carrying the id paired with that name.
            var command = gridSet.Grids["Start"].Grid.Cells.Single().Content.Commands.Single();
            Assert.Same(ChangePublicVoiceCommandDefinition.Instance, command.CommandDefinition);
            Assert.Equal("SAPI5:fr-FR", ChangeVoiceCommandDefinitionBase.GetVoice(command.Parameters));
        }

        /// <summary>
        /// Converts a one-cell Start grid holding the given command XML and returns that cell's
        /// Grid3 commands.
        /// </summary>
        private static Grid3.Common.CommandCollection ConvertCellCommands(string commands)
        {
            var archive = new Grid2Archive().AddGrid("Start", string.Empty, $@"<cell x=""1"" y=""1""><caption>Go</caption><commands>{commands}</commands></cell>");
            using var user = OpenGrid2User(archive);
            using var gridSet = Grid2ToGrid3Converter.Convert(user, encrypted => new MemoryArchiveFolder("Alex.gridset"), p => { }, g => new TextProcessor(), out _);
            return gridSet.Grids["Start"].Grid.Cells.Single().Content.Commands;
        }

        [Theory]
        [InlineData("<command><id>action.play</id></command>", "MusicVideo.Play")]
        [InlineData(@"<command><id>mouse.radar</id><parameter index=""1"">1</parameter><parameter index=""2"">1</parameter><parameter index=""3"">90</parameter></command>",
            "ComputerControl.AlignMouse ComputerControl.SetMouseAngle ComputerControl.StartRotationWithDirection ComputerControl.GlideMouse")]
        public void AGrid2CommandBecomesItsGrid3Commands(string commands, string ids)
        {
            // IDs are joined in order, so a Grid2 command that expands to several Grid3 commands
            // must produce them in this sequence; the mouse radar command becomes four.
            Assert.Equal(ids, string.Join(" ", ConvertCellCommands(commands).Select(c => c.Id)));
        }

        [Fact]
        public void TextInBracketsIsTypedAsWritten()
        {
            var command = ConvertCellCommands(@"<command><id>type</id><parameter index=""1"">(hello)</parameter></command>").Single();
            // The brackets are part of the typed text, not markup to strip.
            Assert.Equal("(hello)", GrammarCommandDefinition.GetText(command.Parameters).Text);
        }
    }
}
