/*
 * Runs message banking in the grid viewer: it creates the category and recordings sources and
 * remembers the last selected category. Each selection is pushed to every source and lights the
 * indicator of the matching category cell. The repository is looked up again on every use from the
 * current grid set's language. Record captures up to a minute of audio for the writing-area text,
 * saves it as an MP3 in the user's archive folder and registers it in the repository.
 */
using System;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Media;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Framework.Visibility;
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Services;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Services;
using SyreVan.Text.MessageBanking;
using SyreVan.Translation;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

public class MessageBankingPlugIn : PlugInBase
{
    /// <summary>
    /// The empty string is the root of the category tree, and Record refreshes the listing only
    /// when the root is showing.
    /// </summary>
    private string _lastSelectedCategory = string.Empty;
    
    public static string StartRecordingFailedMessage => StringTranslator.T("Recording failed.", "Sound Browser Window");
    public MessageBankingPlugIn(MessageBankingPlugInDefinition definition, GridViewer gridViewer) : base(definition, gridViewer)
    {
    }
    
    /// <summary>
    /// Evaluated on every access, so each use goes through the GridApp locale and repository
    /// lookups.
    /// </summary>
    private IMessageBankRepository MessageBankRepository => GridApp.GetUserMessageBankRepository(GridApp.Locales[GridApp.CurrentGridSet.Settings.Language]);

    /// <summary>
    /// Re-shows the last category if it is still an exact tag, otherwise the root, without toggling
    /// or changing page. Example: with only "Food - Fruit" stored, a remembered "Food" is not an
    /// exact tag, so the view falls back to the root.
    /// </summary>
    protected override void OnUserSettingsChanged()
    {
        var category = _lastSelectedCategory;
        if (!MessageBankRepository.GetAllCategoryTags(CancellationToken.None).Contains(_lastSelectedCategory))
        {
            category = string.Empty;
        }
        OnAutoContentSelected(category, false);
    }

    /// <summary>
    /// If the indicator for this category is already on, the selection moves to the parent, and
    /// goToFirstPage becomes false because the category changed. Example: selecting a lit "Food -
    /// Fruit" shows "Food" on the same page, while a fresh selection returns to the first page.
    /// </summary>
    public void OnAutoContentSelected(string currentCategory, bool toggleSelection = true)
    {
        var category = currentCategory;
        if (toggleSelection)
        {
            category = (GridViewer.GetIndicatorStatus(CreateIndicatorKey(currentCategory)) == IndicatorStatus.On) ? 
                MessageBankingCategoriesAutoContentSource.GetParentCategory(currentCategory) : currentCategory;
        }
        SelectCategory(category, currentCategory == category);
    }
    
    public void SelectCategory(string category, bool goToFirstPage = true)
    {
        // Stored before the sources update, so OnUserSettingsChanged and Record see the new value.
        _lastSelectedCategory = category;
        foreach (var autoContentSource in _autoContentSources.Values.Cast<MessageBankingAutoContentSource>())
        {
            // The recordings source is always sent true, whatever the caller asked. Only the
            // categories source honours goToFirstPage.
            autoContentSource.SetItems(MessageBankRepository, category, autoContentSource is MessageBankingRecordingsAutoContentSource | goToFirstPage);
        }
        // Lights the cell whose command carries exactly this category, as matched by
        // CreateIndicatorKey.
        GridViewer.SetIndicatorStatus(CreateIndicatorKey(category), IndicatorStatus.On);
    }

    /// <summary>
    /// The key compares the given category with the category parameter read from each command of
    /// this definition.
    /// </summary>
    public static IndicatorStateKey CreateIndicatorKey(string category)
    {
        return new CommandDefinitionIndicatorStateKey<string>(
            MessageBankingAutoContentCommandDefinition.Instance, 
            c => MessageBankingAutoContentCommandDefinition.GetCategory(c.Parameters), 
            category,
            MessageBankingAutoContentCommandDefinition.Instance);
    }

    /// <summary>
    /// Unknown type strings give null.
    /// </summary>
    protected override AutoContentSource CreateAutoContentSource(string autoContentType)
    {
        switch (autoContentType)
        {
            case "MessageBanking":
                return new MessageBankingCategoriesAutoContentSource(MessageBankRepository);
            case "MessageBanking.Recordings":
                return new MessageBankingRecordingsAutoContentSource(GridViewer, MessageBankRepository);
        }
        return null;
    }

    internal void Record(CancellationToken cancellationToken, CommandDefinition command)
    {
        var currentLanguage = GridViewer.GridSet.Locale;
        var text = GridViewer.CurrentWorkspacePlugIn.CloneSelectedText(AddToWordListUnit.Word)?.Text;
        // With blank text, a notification is shown and no recording starts.
        if (string.IsNullOrWhiteSpace(text))
        {
            Notification.Enqueue(StringTranslator.T("Your recording wasn't started - the writing area is blank.", "Grid Viewer"), command.GetSymbols().First(), command.Category.DefaultColour, currentLanguage.Settings, null);   
            return;
        }
        var soundRecorder = ServiceProvider.CreateService<ISoundRecorder>();
        // Blocks on the asynchronous start. If it fails, the method notifies and returns before
        // any cleanup.
        if (!soundRecorder.StartRecordingAsync().Result)
        {
            Notification.Enqueue(StartRecordingFailedMessage, command.GetSymbols().First(), command.Category.DefaultColour, currentLanguage.Settings, null);
            return;
        }
        // Waits up to 60000 ms, or less if the token is cancelled, so cancellation is what ends a
        // recording before the one-minute cap.
        cancellationToken.WaitHandle.WaitOne(60000);
        var fileData = soundRecorder.StopRecordingAsync().Result;
        // When stopping yields no data, nothing is saved, but the recording is still deleted
        // below.
        if (fileData != null)
        {
            using (var archiveFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.Resource, GridApp.User, currentLanguage.Name))
            {
                // Converts the audio to MP3 tagged with the text, using the default category flag.
                fileData = ServiceProvider.CreateService<ISoundImportService>().GetMp3(fileData, MessageBankToGrid3Converter.CreateTags(text, defaultCategory: true));
                // The name comes from the text with invalid characters removed. It is made unique
                // against existing entry names, compared without their extensions.
                var entryName = CollectionHelper.GetUniqueItemName(FileData.RemoveInvalidChars(text).Trim(), false, archiveFolder.GetEntries(false), x => System.IO.Path.GetFileNameWithoutExtension(x.Name)) + ".mp3";
                using (var stream = fileData.GetStream())
                {
                    archiveFolder.WriteEntry(stream, entryName);
                }

                // Reads the written entry back so its tags can be parsed and the recording
                // registered.
                MessageBankRepository.CreateOrUpdateRecording(MessageBankTagging.TryParse(archiveFolder.GetEntry(entryName)));
                // Refreshes only when the root listing is showing, keeping the current page.
                if (_lastSelectedCategory == string.Empty)
                {
                    SelectCategory(_lastSelectedCategory, false);
                }
            }
        }
        // Reached after both the saved and the no-data paths.
        soundRecorder.DeleteRecording(); 
    }
}
