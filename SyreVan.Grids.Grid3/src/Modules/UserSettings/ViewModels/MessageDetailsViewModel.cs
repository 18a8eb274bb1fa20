/*
 * Provides the edit page for one message-bank recording, covering its full text, cell label,
 * language and category tags. The constructor copies these values from the recording and builds a
 * category list from every tag used in the cached repository for the current language. The
 * FullText setter checks for duplicate transcripts and drives IsOKEnabled. On confirm,
 * BrowserItemChosen writes a tagged mp3 through AddMp3File, queues file actions on the parent and
 * updates its cached repository. Closing can be refused when there are unsaved changes; otherwise
 * it removes a temp source file and copies the selected results to the previous page.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using SyreVan.Collections.Generic;
	using SyreVan.ComponentModel;
	using SyreVan.Extensions;
	using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
	using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;
	using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
	using SyreVan.Grids.Storage;
	using SyreVan.Grids.Storage.Common;
	using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
	using SyreVan.Grids.Storage.Grid3.Explorer;
	using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
	using SyreVan.Grids.Storage.PlugIns.Speech;
	using SyreVan.Grids.Storage.Services;
	using SyreVan.IO;
	using IOPath = System.IO.Path;
	using SyreVan.Text;
	using SyreVan.Text.MessageBanking;
	using SyreVan.Translation;
	using SyreVan.Grids.Grid3.Framework.UI;

	public class MessageDetailsViewModel : BrowserTabViewModelBase
	{
		/// <summary>
		/// Every category view model built here is given this collection. Its Model values become
		/// the saved tags, and any change to it refreshes AllCategoriesText.
		/// </summary>
		private BulkChangeObservableCollection<SelectableTreeCategoryViewModel<string>> _selectedCategories;
		private bool _isNew;
		private FolderSource _sourceFolder;
		private readonly RecordingStreamItem _recordingItem;
		private MessageBankRecordingsViewModel _parent;
		private string _fullText;
		private bool _isOKEnabled;
		private string _language;
		private bool _ghostLabel;
		private string _label;
		private string _newCategoryName;
		private ICommand _addCategoryCommand;
		/// <summary>
		/// Captured in the constructor, so that temp deletion and the language-move cleanup use the
		/// file name the edit started from.
		/// </summary>
		private readonly string _existingMp3FileName;
		/// <summary>
		/// May be null. When it is set, it receives this page's selected results on close.
		/// </summary>
		private readonly MessageBankRecordingBrowserViewModel _previousPage;

		public string Duration { get; }

		public ListenAudioViewModel ListenViewModel { get; }

		public ObservableCollection<string> Languages { get; }

		public bool ShowLanguages => this._parent.Parent.Languages.HasMultiple;

		public string OriginalLanguage => this._parent.Parent.Languages.SelectedLanguage;

		public RecordingStreamItem RecordingItem => this._recordingItem;

		public override string Name => StringTranslator.T("Edit message", "Language Settings");

		public string FullTextLabel => StringTranslator.T("Full text", "Language Settings");

		public string CellLabelLabel => StringTranslator.T("Label for cell", "Language Settings");

		public string LanguageLabel => StringTranslator.T("_Language", "General");

		public string DurationLabel => StringTranslator.T("Duration", "Language Settings");

		public string CategoriesTitle => StringTranslator.T("Categories", "Language Settings");

		public string NewCategoryTitle => StringTranslator.T("Add new category", "Language Settings");

		public string NewCategoryLabel => StringTranslator.T("Category name", "Language Settings");

		public string CategoriesSubTitle => StringTranslator.T("Select where this message shows when your message bank is displayed in grids.", "Language Settings");

		public string AllCategoriesText => string.Join(", ", this._selectedCategories.OfType<SelectableTreeCategoryViewModel<string>>().Select(c => c.Caption));

		public MessageDetailsViewModel(BrowserWindowViewModelBase window, RecordingStreamItem item, MessageBankRecordingsViewModel parent,
			MessageBankRecordingBrowserViewModel previousPage, FolderSource folderSource, bool isNew) : base(window)
		{
			_previousPage = previousPage;
			this._parent = parent;
			this._recordingItem = item;
			this._isNew = isNew;
			this._sourceFolder = folderSource;
			this._selectedCategories = new BulkChangeObservableCollection<SelectableTreeCategoryViewModel<string>>();
			// Registered as a disposable handler, so the subscription can be removed together with
			// this view model.
			this.AddDisposableEventHandler(h => this._selectedCategories.CollectionChanged += h, h => this._selectedCategories.CollectionChanged -= h, (sender, e) => base.NotifyOfPropertyChange(() => this.AllCategoriesText));
			// Language must be set before FullText and before the category query, because both
			// read the cached repository for this.Language.
			this.Language = this.OriginalLanguage;
			// While _label is still null, a blank stored label turns GhostLabel on, so the label
			// then mirrors the full text.
			this.Label = this._recordingItem.Item.Label;
			this.FullText = this._recordingItem.Item.Transcript;
			// GetSourceFolder reads _sourceFolder and _parent, so both must already be assigned at
			// this point.
			this.Duration = GetFormattedMp3Duration(_recordingItem);
			this._existingMp3FileName = this._recordingItem.Item.Mp3FileName;
			// The lambdas defer reading the folder, item and voice until playback asks for them.
			this.ListenViewModel = new ListenAudioViewModel(() => this.GetSourceFolder(), () => this._recordingItem, () => this._parent.Parent.Languages.Selected.PublicVoice);
			this.Languages = new ObservableCollection<string>(this._parent.Parent.Languages.Languages.Select(l => l.Language));
			var selected = this._recordingItem.Item.CategoryTags.ToList();
			// A new recording with no tags starts with the empty-string category selected.
			if (isNew && selected.Count == 0)
			{
				selected.Add(string.Empty);
			}
			// Combines every tag used by any cached recording in this language with this item's
			// tags and the empty category, then removes duplicates. Each tag becomes a view model
			// that is selected if the item already carries it.
			var notSelected = this._parent.CachedRepository
				.GetCachedRepository(this.Language)
				.Values
				.SelectMany(m => m.Item.CategoryTags)
				.Concat(selected)
				.Concat(new[] { string.Empty })
				.Distinct()
				.Select(c => new SelectableTreeCategoryViewModel<string>(
					MessageBankRecordingsViewModel.GetCaptionForCategory(c), null, c, this._selectedCategories)
				{
					IsSelected = selected.Contains(c)
				})
				.ToArray();
			// The empty category sorts first (key 2), then selected tags (1), then the rest (0),
			// each group alphabetical. For example, tags "", "Bye" and "Food" with only "Food"
			// selected give the order "", "Food", "Bye".
			this.ResultPanel.Results.AddRange(notSelected
				.OrderByDescending(c => c.Model == string.Empty ? 2 : (c.IsSelected ? 1 : 0))
				.ThenBy(c => c.Model), false);
		}

		/// <summary>
		/// A Temp source reads from the shared temporary vocalization folder. Any other source uses
		/// the user's access-message folder for the original language, not the edited one.
		/// </summary>
		private IArchiveFolder GetSourceFolder()
		{
			if (_sourceFolder == FolderSource.Temp)
			{
				return GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.MessageVocalizationTemp);
			}

			return GridApp.DataStore.GetArchiveCollectionFolder(
				ArchiveLanguageContentType.AccessMessages,
				GridApp.User,
				this.OriginalLanguage);
		}

		public string FullText
		{
			get
			{
				return this._fullText;
			}
			set
			{
				this._fullText = value;
				base.NotifyOfPropertyChange(() => this.FullText);
				// Matching is on trimmed text, ignoring case. An existing recording may keep its
				// own transcript: editing "Hello" to " hello " stays enabled. Any other match
				// among the current language's cached transcripts disables OK.
				var fullTextTrimmed = this.FullText.Trim();
				if (this._isNew || !string.Equals(fullTextTrimmed, this._recordingItem.Item.Transcript, StringComparison.OrdinalIgnoreCase))
				{
					if (this._parent.CachedRepository.GetCachedRepository(this.Language).Select(x => x.Value.Item.Transcript).Contains(fullTextTrimmed, StringComparer.OrdinalIgnoreCase))
					{
						this.Form.SetStatusValidation(StringTranslator.T("This transcript already exists.", "Language Settings"));
						this._isOKEnabled = false;
					}
					else
					{
						this.Form.ResetStatus();
						this._isOKEnabled = true;
					}
				}
				else
				{
					this.Form.ResetStatus();
					this._isOKEnabled = true;
				}
				base.NotifyOfPropertyChange(() => this.IsOKEnabled);
			}
		}

		public override bool IsOKEnabled => this._isOKEnabled;

		public string Language
		{
			get
			{
				return this._language;
			}
			set
			{
				this._language = value;
				base.NotifyOfPropertyChange(() => this.Language);
			}
		}

		public bool GhostLabel
		{
			get
			{
				return this._ghostLabel;
			}
			set
			{
				this._ghostLabel = value;
				base.NotifyOfPropertyChange(() => this.GhostLabel);
			}
		}

		[DependsOn("FullText")]
		public string Label
		{
			get
			{
				// While ghosted, Label shows FullText, but _label, which is the value that gets
				// saved, is left unchanged.
				if (this.GhostLabel)
				{
					return this.FullText;
				}
				return this._label;
			}
			set
			{
				// Ghosting turns on only when nothing has been stored yet and the value is blank.
				// Setting "" first gives ghost on with _label "". A second "" then gives ghost
				// off, because _label is no longer null.
				this.GhostLabel = this._label == null && string.IsNullOrWhiteSpace(value);
				this._label = value;
				base.NotifyOfPropertyChange(() => this.Label);
			}
		}

		public string NewCategoryName
		{
			get
			{
				return this._newCategoryName;
			}
			set
			{
				this._newCategoryName = value;
				base.NotifyOfPropertyChange(() => this.NewCategoryName);
			}
		}

		public ICommand AddCategoryCommand
		{
			get
			{
				// Created once on first access and reused after that.
				return this._addCategoryCommand ?? (this._addCategoryCommand = new RelayCommand(async () => await this.AddCategory()));
			}
		}

		private async Task AddCategory()
		{
			if (string.IsNullOrWhiteSpace(this.NewCategoryName))
			{
				return;
			}

			// remove category name splitter from new category name
			this.NewCategoryName = string.Concat(this.NewCategoryName.Split(MessageBankTagging.CategoryTagDelimiter, StringSplitOptions.None));

			// The new name is compared with the displayed captions, not with stored tag values,
			// ignoring case under the current culture.
			if (this.Items.Any(c =>
				String.Compare(c.Caption, this.NewCategoryName, StringComparison.CurrentCultureIgnoreCase) == 0))
			{
				await MessageBoxUtility.ShowAsync(String.Format(StringTranslator.T("The category {0} already exists.", "Language Settings"), this.NewCategoryName));
				return;
			}

			// The cleaned name serves as both caption and tag, and the category is selected
			// straight away.
			this.Items.Add(new SelectableTreeCategoryViewModel<string>(this.NewCategoryName, null, this.NewCategoryName, this._selectedCategories) { IsSelected = true });
			this.NewCategoryName = string.Empty;
		}

		/// <summary>
		/// Uses the in-memory sound stream if there is one, otherwise the source folder entry.
		/// Returns null when neither exists, and in that case nothing is queued and the cache is
		/// left alone.
		/// </summary>
		private FileData AddMp3File(IDictionary<string, List<string>> tagsDictionary, string Language, string newMp3FileName)
		{
			FileData fileData = null;
			if (this._recordingItem.SoundStream != null)
			{
				fileData = CreateMp3FileData(tagsDictionary, this._recordingItem.SoundStream, newMp3FileName);
			}
			else
			{
				using (var sourceFolder = GetSourceFolder())
				{
					var sourceMp3 = sourceFolder.GetEntry(this._recordingItem.Item.Mp3FileName);
					if (sourceMp3 != null)
					{
						using (var sourceStream = sourceMp3.Read())
						{
							fileData = CreateMp3FileData(tagsDictionary, sourceStream, newMp3FileName);
						}
						// The temp entry is deleted only after its read stream has been closed by
						// the using block above.
						if (_sourceFolder == FolderSource.Temp)
						{
							sourceMp3.Delete();
						}
					}
				}
			}

			if (fileData != null)
			{
				var addMp3 = new AddFileAction(Language, fileData);
				this._parent.AddToActionQueue(addMp3);
				if (!_isNew)
				{
					// For an existing recording, the old cache entry for the target language is
					// removed before the new one is added.
					this._parent.CachedRepository.RemoveRecording(Language, this._recordingItem.Item.Mp3FileName);
				}
				this._parent.CachedRepository.AddRecording(Language, MessageBankTagging.TryParse(fileData), fileData);
			}

			return fileData;
		}

		/// <summary>
		/// Wraps the stream as FileData under the target name and lets the sound import service
		/// produce the mp3 with the given tags.
		/// </summary>
		private static FileData CreateMp3FileData(IDictionary<string, List<string>> tagsDictionary,
			System.IO.Stream existingStream, string fileName)
		{
			var soundImportService = ServiceProvider.CreateService<ISoundImportService>();
			return soundImportService.GetMp3(FileData.FromStream(fileName, existingStream), tagsDictionary);
		}

		/// <summary>
		/// Formats the length as minutes and seconds. For example, 125.7 s gives "2 minutes " plus
		/// floor(125.7 % 60) = 5, so "5 seconds". Under one minute, only seconds are shown. Returns
		/// "Unknown" when no duration is found, and logs and returns null on any exception.
		/// </summary>
		private string GetFormattedMp3Duration(RecordingStreamItem item)
		{
			try
			{
				TimeSpan? duration = null;
				if (item.SoundStream != null)
				{
					var soundImportService = ServiceProvider.CreateService<ISoundImportService>();
					duration = soundImportService.GetMp3Duration(item.SoundStream);
				}
				else
				{
					using (var sourceFolder = this.GetSourceFolder())
					{
						var folderPath = sourceFolder.FullName;
						var fullName = IOPath.Combine(folderPath, item.Item.Mp3FileName);
						var soundImportService = ServiceProvider.CreateService<ISoundImportService>();
						duration = soundImportService.GetMp3Duration(fullName);
					}
				}

				if (!duration.HasValue)
				{
					return StringTranslator.T("Unknown", "Language Settings");
				}

				var textDuration = String.Empty;
				if (duration.Value.TotalMinutes >= 1)
				{
					textDuration += StringTranslator.GetPlural(StringTranslator.T("{0} minutes ", "Language Settings"), (int)Math.Floor(duration.Value.TotalMinutes));
				}

				textDuration += StringTranslator.GetPlural(StringTranslator.T("{0} seconds", "Language Settings"), (int)Math.Floor(duration.Value.TotalSeconds % 60));

				return textDuration;
			}
			catch (Exception ex)
			{
				Logger.Instance.Error($"Failed to get formatted mp3 duration for {item.Item.Mp3FileName}, {ex}");
				return null;
			}
		}

		public override async Task<bool> RequestCloseWindow()
		{
			// Confirmation is requested only when there are changes and the dialog has no result
			// yet. If the user refuses, the method returns false before any file is deleted.
			var mustDisposeMp3 = this.HasChanges() && this.Window.DialogResult == null;
			if (mustDisposeMp3)
			{
				mustDisposeMp3 = !await this.CanCloseDespiteUnsavedChanges();
			}
			if (mustDisposeMp3)
			{
				return false;
			}

			// Delete the temp file
			if (_sourceFolder == FolderSource.Temp)
			{
				using (var sourceFolder = this.GetSourceFolder())
				{
					var sourceEntry = sourceFolder.GetEntry(this._existingMp3FileName);
					if (sourceEntry != null)
					{
						sourceEntry.Delete();
					}
				}
			}
			if (_previousPage != null)
			{
				foreach (var result in this.ResultPanel.SelectedResults)
				{
					_previousPage.ResultPanel.SelectedResults.Add(result);
				}
			}
			return await base.RequestCloseWindow();
		}

		private bool HasChanges()
		{
			// Temp recordings always count as changed. Otherwise the full text, the stored label
			// (not the ghost text) and the sorted tags are compared with the original, so
			// reordering tags alone is not a change.
			return this._sourceFolder != FolderSource.Temp
				? this.FullText != this._recordingItem.Item.Transcript
				|| this._label != this._recordingItem.Item.Label
				|| !this._selectedCategories.OfType<SelectableTreeCategoryViewModel<string>>().Select(c => c.Model)
					.OrderBy(c => c)
					.SequenceEqual(this._recordingItem.Item.CategoryTags.OrderBy(c => c))
				: true;
		}

		/// <summary>
		/// The target folder belongs to the edited language. A new recording gets a name built from
		/// its full text with invalid characters removed, made unique against the folder's entry
		/// names without extension, plus ".mp3". An existing recording keeps its starting name.
		/// </summary>
		internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
		{
			var groups = this._selectedCategories.OfType<SelectableTreeCategoryViewModel<string>>().Select(c => c.Model);
			var tagsDictionary = MessageBankToGrid3Converter.CreateTags(this.FullText, this._label, groups, false);

			FileData mp3File;
			var mp3FileName = this._existingMp3FileName;
			using (var targetFolder = GridApp.DataStore.GetArchiveCollectionFolder(
				ArchiveLanguageContentType.AccessMessages,
				GridApp.User,
				this.Language))
			{
				if (this._isNew)
				{
					mp3FileName = CollectionHelper.GetUniqueItemName(
											FileData.RemoveInvalidChars(this._fullText),
											false,
											targetFolder.GetEntries(false),
											x => IOPath.GetFileNameWithoutExtension(x.Name)) + ".mp3";
				}

				mp3File = this.AddMp3File(tagsDictionary, this.Language, mp3FileName);
			}

			var item = new RecordingItem(this.FullText, mp3FileName, groups, this._label);
			// This selected result is what RequestCloseWindow later copies to the previous page.
			this.ResultPanel.SelectedResults.Add(new SearchResultViewModel<RecordingItem>(item.Transcript, null, item));

			// If the recording moved to another language and an mp3 was written, the old file is
			// queued for removal from the original language and dropped from its cache.
			if (mp3File != null && this.OriginalLanguage != this.Language)
			{
				this._parent.AddToActionQueue(new RemoveFileAction(this.OriginalLanguage, this._existingMp3FileName));
				this._parent.CachedRepository.RemoveRecording(this.OriginalLanguage, this._existingMp3FileName);
			}
			return base.BrowserItemChosen(result);
		}
	}
}
