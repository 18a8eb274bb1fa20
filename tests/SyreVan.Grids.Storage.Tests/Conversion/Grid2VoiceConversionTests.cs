using System;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3;
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid2.IO;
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
    public class Grid2VoiceConversionTests
    {
        [Fact]
        public void AChangeVoiceCommandBecomesAChangeToTheInstalledVoiceOfThatName()
        {
            Catalogue.Register();
            var services = ServiceContainer.GlobalInstance;
            services.AddService<IServiceProvider>(services);
            services.AddService<IPlatformSettings>(new TestPlatform());
            var noLibraries = new ZipFilesArchiveCollection(null, Path.Combine(Path.GetTempPath(), "no-libraries-" + Path.GetRandomFileName()), new[] { ".symbols" });
            services.AddService<ISymbolLibraryService>(new ArchiveSymbolLibraryService(noLibraries, key => new Licence(LicenceStates.Invalid, 0)));
            services.AddService<ISoundImportService>(new SoundImportService(() => new[] { ("SAPI5:en-GB", "English - English (United Kingdom)"), ("SAPI5:fr-FR", "French - French (France)") }));

            var archive = new Grid2Archive().AddGrid("Start", string.Empty,
                @"<cell x=""1"" y=""1""><caption>French</caption><commands><command><id>primaryspeech.voice</id><parameter index=""1"">French - French (France)</parameter></command></commands></cell>");
            using var user = new User(new SensoryArchiveFolder("Alex", archive.ToStream()), language => "utf-8");
            using var gridSet = Grid2ToGrid3Converter.Convert(user, encrypted => new MemoryArchiveFolder("Alex.gridset"), p => { }, g => new TextProcessor(), out _);

            var command = gridSet.Grids["Start"].Grid.Cells.Single().Content.Commands.Single();
            Assert.Same(ChangePublicVoiceCommandDefinition.Instance, command.CommandDefinition);
            Assert.Equal("SAPI5:fr-FR", ChangeVoiceCommandDefinitionBase.GetVoice(command.Parameters));
        }
    }
}
