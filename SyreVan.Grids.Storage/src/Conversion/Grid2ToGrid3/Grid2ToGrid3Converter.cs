/*
 * Converts a user's grid set from the older storage model to the newer one, and back again. The
 * forward path first loads every grid to choose a licence key. It then builds the new set's
 * styles, settings, metadata, auto-replacements and picture list, and converts the grids one at a
 * time, reporting progress from 4 up to 100. A shared converter context carries the source user,
 * the target set and the picture search service into the per-grid converters. The backward path
 * builds the old user object from the set's styles, auto-replacements, settings and thumbnail,
 * then converts each grid by position.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SpeechSettings = SyreVan.Grids.Storage.Grid3.UserSettings.SpeechSettings;
using VoiceSettings = SyreVan.Grids.Storage.Grid3.UserLanguageSettings.VoiceSettings;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.AutoReplacements;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Styles;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.PhraseLinking;
using SyreVan.Grids.Storage.Grid2.Styles;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing;
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3
{
    public static class Grid2ToGrid3Converter
    {
        /// <summary>
        /// Delegates to the full overload and discards the converted picture list.
        /// </summary>
        public static GridSet Convert(User g2User, Func<bool, IArchiveFolder> createArchiveFolder,
                                      Action<double> reportProgress,
                                      Func<GridSet, TextProcessor> createTextProcessor)
        {
            return Convert(g2User, createArchiveFolder, reportProgress, createTextProcessor,
                           out var _);
        }

        public static GridSet Convert(User g2User, Func<bool, IArchiveFolder> createArchiveFolder,
                                      Action<double> reportProgress,
                                      Func<GridSet, TextProcessor> createTextProcessor,
                                      out  TextAndSymbol[] myPictures)
        {
            reportProgress(4);
            // This has to run before the archive folder is created, because whether the key is
            // empty decides the flag passed to createArchiveFolder.
            var licenceKey = GetLicenceKey(g2User);

            //We may need a list below so let's get it from Lazy Load now
            var workspaceDictionary = new Grid2WorkspaceDictionary(g2User);
            // The flag is true when any workspace entry uses SymbolChat, and it changes how styles
            // and settings are converted below.
            var any = workspaceDictionary.Any(s => s.Value.Workspace == Grid2.UserSettings.Workspace.SymbolChat);

            reportProgress(8);

            //Create a new document
            var g3 = new GridSet(createArchiveFolder(!string.IsNullOrEmpty(licenceKey)));
            g3.CellStyles = StyleDataConverter.Convert(g2User.CellStyles, g2User.UserSettings.Workspace.General.Font, any);
            reportProgress(12);

            GridSetSettingsConverter.Convert(g3.Settings, g2User.UserSettings, any);
            reportProgress(16);

            //Convert metadata
            g3.Name = g2User.Name;
            // The thumbnail is copied only when it exists and has content; otherwise the new set
            // keeps its default thumbnail.
            if (g2User.Thumbnail != null && g2User.Thumbnail.HasContent) g3.Settings.Thumbnail.SetFromSymbol(new DataSymbol(g2User.Thumbnail.Data, g2User.Thumbnail.FileExtension));
            reportProgress(20);
            // The text processor is built from g3 after its styles and settings are set, and it
            // supplies the picture search service for the context.
            var tokeniser = createTextProcessor(g3);
            var context = new GridConverterContext(g2User, g3, tokeniser.PictureSearchService);
            g3.AutoReplacements = AutoReplacementDocumentConverter.Convert(g2User.AutoReplace, g2User.PhraseLinking, tokeniser, context);
            // The same converted list goes to the caller and to the context, so the grid
            // converters below can look pictures up in it.
            myPictures = context.MyPictures = MyPicturesConverter.Convert(g2User.MyPictureSearch, context);

            reportProgress(24);

            // Only these two exact, case-sensitive language names switch grids to right-to-left.
            var isRTL = g2User.UserSettings.Startup.Language == "Hebrew" || g2User.UserSettings.Startup.Language == "Arabic";

            //Convert each grid
            var gridNames = FilterGrid2GridNames(g2User.GridNames);
            for (int i = 0; i < gridNames.Count; i++)
            {
                try
                {
                    var g2Grid = g2User.Grids[gridNames[i]];
                    var g3Grid = GridContainerConverter.Convert(context, g2Grid, workspaceDictionary, isRTL);
                    g3.Grids.Add(g3Grid);

                    g2User.Grids.EnsureGridNotLoaded(gridNames[i]);
                    // This maps grid i into the 24 to 100 range. For example, with 4 grids, i = 2
                    // reports 24 + 76 * 2 / 4 = 62, and the last grid reports 81 before the final
                    // 100.
                    reportProgress(24d + 76d * i / gridNames.Count);
                }
                catch (Exception e)
                {
                    // A grid that fails is logged and skipped while the loop goes on, so the
                    // result can hold fewer grids than the source.
                    Logger.Instance.ErrorFormat("Error converting command: {0}", e);
                }
            }

            g3.Settings.LicenceKey = licenceKey;

            reportProgress(100);
            return g3;
        }

        private static string GetLicenceKey(User g2User)
        {
            var gridNames = FilterGrid2GridNames(g2User.GridNames);
            for (var i = 0; i < gridNames.Count; i++)
            {
                // Indexing each grid by name makes the collection load it, so the grouping below
                // sees a key for every ordinary grid.
                _ = g2User.Grids[gridNames[i]];
            }

            // This picks the most common key across grids. For example, keys A, B, A give A. Ties
            // go to the key that appears first, because OrderByDescending is stable. It returns
            // null when there are no grids.
            return g2User.Grids.GroupBy(x => x.GridDocument.Grid.LicenceKey).OrderByDescending(x => x.Count()).Select(x => x.Key).FirstOrDefault();
        }

        private static IList<string> FilterGrid2GridNames(IEnumerable<string> gridNames)
        {
            //This filters out the special Really-Useful-Cells and New Grid grids
            return gridNames.Where(x => x != "_Really Useful Cells").Where(x => x != "_New Grid").ToList();
        }

        public static User ConvertBack(GridSet g3GridSet, SpeechSettings g3SpeechSettings, VoiceSettings g3VoiceSettings, IArchiveFolder destinationFolder, Action<double> reportProgress, Func<string, string> getCultureEncodingName)
        {
            // The thumbnail set here is replaced below whenever the source thumbnail file is not
            // null.
            var g2user = new User(destinationFolder, getCultureEncodingName)
                {
                    CellStyles = StyleDataConverter.ConvertBack(g3GridSet.CellStyles, ThemeInfo.ForTheme(g3GridSet.Settings.Appearance.Theme)),
                    AutoReplace = AutoReplacementDocumentConverter.ConvertBack(g3GridSet.AutoReplacements, out var phraseLinking),
                    PhraseLinking = phraseLinking,
                    GridNames = g3GridSet.GridNames,
                    UserSettings = GridSetSettingsConverter.ConvertBack(g3GridSet.Settings, g3SpeechSettings, g3VoiceSettings, g3GridSet.CellStyles.Styles),
                    Name = g3GridSet.Name,
                    Thumbnail = FileDataConverter.ConvertBack(g3GridSet.Settings.Thumbnail.File, null)
                };

            var g2Thumbnail = g3GridSet.Settings.Thumbnail.File;
            if (g2Thumbnail != null)
            {
                // The image data is re-encoded with the set's thumbnail background applied before
                // it is stored.
                g2user.Thumbnail = FileData.FromBytes(g2Thumbnail.FileName, ServiceProvider.CreateService<IImageSourceService>().SetBackground(g3GridSet.Settings.ThumbnailBackground, g2Thumbnail.Data), false);
            }

            var gridNames = g3GridSet.GridNames.ToList();
            for (int i = 0; i < gridNames.Count; i++)
            {
                // Grids are taken by position, so this assumes Grids lines up in order and count
                // with GridNames.
                var g3 = g3GridSet.Grids[i];
                //Convert each grid
                var g2 = GridContainerConverter.ConvertBack(g2user, g3GridSet, g3);
                g2user.Grids.Add(g2); //Duplicate may error!
                // Progress runs from 0 towards 100. For example, with 5 grids the last one reports
                // 80, and then 100 follows.
                reportProgress(100d * i / gridNames.Count);
            }

            reportProgress(100);

            return g2user;
        }
    }
}
