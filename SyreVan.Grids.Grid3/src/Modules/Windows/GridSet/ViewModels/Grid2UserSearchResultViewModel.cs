/*
 * Offers an older-format user as an importable grid set and, on import, converts it into a new
 * user grid set. Import opens the user through the archive delegate and runs the converter. The
 * converter creates the destination archive through a callback that also picks the file name. The
 * result is then saved with thumbnail and background, the old user's chat messages go into the
 * phrase history, and its named pictures go into the picture-search source of the grid set's
 * language. The destination archive is captured by that callback and disposed in a finally block,
 * after the older user has already been disposed.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3;
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid2.ChatMessages;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.IO;
using SyreVan.Services;
using System;
using System.Linq;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using User = SyreVan.Grids.Storage.Grid2.User;
    internal class Grid2UserSearchResultViewModel : GridSetResultViewModel
    {
        private readonly Func<IArchiveFolder> _openArchive;

        /// <summary>An older-format user (its name and thumbnail) offered as a grid set; <paramref name="openArchive"/> reopens its files for the import (none: the user's own folder).</summary>
        public Grid2UserSearchResultViewModel(Storage.Grid2.UserInfo userInfo, Func<IArchiveFolder> openArchive, string groupName)
            : base(userInfo.Name, ".gridset", null, null, userInfo.Thumbnail == null ? null : new DataSymbol(userInfo.Thumbnail.Data), groupName)
        {
            // With no delegate given, the user's own archive folder is used each time the import
            // runs.
            _openArchive = openArchive ?? (() => userInfo.ArchiveFolder);
        }

        /// <summary>
        /// Progress is split between conversion and saving. A converter report p is passed on as p
        /// * 0.6 and a save report as 60 + p * 0.4, so a report of 50 becomes 30 and 80
        /// respectively.
        /// </summary>
        public override void Import(Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder)
        {
            // Set only inside the converter's callback, so it stays null if conversion fails
            // before a destination is created.
            IArchiveFolder archive = null;

            try
            {
                using (User grid2User = new User(_openArchive(), ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetCultureEncodingName))
                {
                    // create the gridset on disk - apply symbols...
                    SyreVan.Grids.Storage.Grid3.GridSet grid3GridSet = Grid2ToGrid3Converter.Convert(grid2User, (encrypted) =>
                    {
                        string fileName = NewFileName;

                        // An encrypted source gets the .gridsetx extension, so "Home.gridset"
                        // becomes "Home.gridsetx", and the explorer placeholder is renamed to
                        // match.
                        if (encrypted)
                        {
                            fileName = System.IO.Path.ChangeExtension(fileName, ".gridsetx");
                            if (explorerPlaceholder != null)
                                ((ExplorerItem)explorerPlaceholder.Model).Name = fileName;
                        }

                        // Kept in the outer variable so the finally block can dispose it once
                        // saving and the history updates are done.
                        archive = GridApp.UserGridSets.CreateGridSet(fileName);
                        return archive;
                    }, (p) => progressCallback(p * 0.6), (g) =>
                    {
                        return TextUtility.ConfigureTextProcessor(new SyreVan.Text.TextProcessing.TextProcessor(), g, GridApp.Locales);
                    }, out Storage.Grid3.Common.TextAndSymbol[] myPictures);

                    // save as your own gridset, with a thumbnail and whatever else we've set
                    CustomiseAndSave(grid3GridSet, p => progressCallback(60 + p * 0.4));

                    // add any chat messages to the prediction history
                    AddChatMessageToHistory(grid2User, grid3GridSet);

                    // add any named pictures ('my pictures'), to the relevant storage for prediction
                    AddMyPictures(myPictures, grid3GridSet);
                }
            }
            finally
            {
                // Only non-null when the converter actually invoked the callback.
                if (archive != null)
                    archive.Dispose();
            }
        }


        /// <summary>
        /// Adds every message of every chat document to the user phrase repository of the grid
        /// set's language, using DateTime.MinValue as the time and a fresh SpaceTimeMarker from the
        /// factory. Nothing is added when that language is not among the loaded locales.
        /// </summary>
        private static void AddChatMessageToHistory(User grid2User, Storage.Grid3.GridSet grid3GridSet)
        {
            SyreVan.Text.Phrases.IPhraseRepository phraseRepository =
                GridApp.Locales.ContainsKey(grid3GridSet.Settings.Language) ?
                    GridApp.GetUserPhraseRepository(GridApp.Locales[grid3GridSet.Settings.Language])
                    : null;

            if (phraseRepository == null)
                return;

            foreach (ChatMessagesDocument d in grid2User.ChatMessages.Values)
            {
                foreach (string s in d.Messages)
                {
                    phraseRepository.FindOrCreatePhrases(SyreVan.Text.ObjectModel.TextBase.FromString(s),
                        DateTime.MinValue,
                        () => new SyreVan.Text.Phrases.SpaceTimeMarker());
                }
            }
        }

        /// <summary>
        /// Registers each picture that has non-empty text and a symbol in the language's
        /// my-pictures search source. Single() requires exactly one such source in the locale and
        /// throws otherwise; an unknown language skips the whole step.
        /// </summary>
        private static void AddMyPictures(Grids.Storage.Grid3.Common.TextAndSymbol[] myPictures, Storage.Grid3.GridSet grid3GridSet)
        {
            MyPicturesPictureSearchSource mp;
            if (GridApp.Locales.ContainsKey(grid3GridSet.Settings.Language) &&
                (mp = GridApp.Locales[grid3GridSet.Settings.Language].PictureSearch.AvailableSources.OfType<MyPicturesPictureSearchSource>().Single()) != null)
            {
                foreach (var myPicture in myPictures.Where(mp => !String.IsNullOrEmpty(mp.Text) && mp.Symbol != null))
                {
                    mp.AddEntry(myPicture.Text, myPicture.Symbol);
                }
            }
        }
    }
}
