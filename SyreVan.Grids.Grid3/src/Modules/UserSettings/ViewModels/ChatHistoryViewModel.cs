/*
 * Shows a language's saved chat messages, lets the user search them, remove one or all, and toggle
 * message learning and location storage. Removals are only staged. RemoveCommand and ClearCommand
 * record ids per language in `_removedMessages`, or a whole language in `_clearAllMessages`.
 * Search hides the staged ids from the repository results, and OnSave applies the deletions to
 * each locale's user phrase repository and then empties both collections. Searches run on a
 * background task and feed ResultPanel, and ClearCommand is re-enabled only after results have
 * been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Framework.Data;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.Controls;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using System.Threading.Tasks;
using SyreVan.Text.Phrases;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	public class ChatHistoryViewModel : SettingsWindowLanguageTabViewModelBase
	{
		#region Construction

		/// <summary>
		/// Backing store read and written by LearnPhrases and StorePhraseLocationData.
		/// </summary>
		private readonly DictionarySettings _dictionarySettings;


		public override string Name => CasingHelper.GetOperatingSystemCase(StringTranslator.T("Chat history", "Language Settings"));

		public override bool CanScroll => false;

		public string RemoveLabel => StringTranslator.T("Remove", "Language Settings");

		private ICommand _removeCommand;
		public ICommand RemoveCommand
		{
			get
			{
				if(_removeCommand == null)
				{
					_removeCommand = new DelegateCommand(() =>
					{
						// Stages the selected message's id under the current language, creating
						// that language's set on first use. It then re-runs the search so the
						// message drops out of the list.
						if(!_removedMessages.ContainsKey(Parent.Languages.Selected.Language))
						{
							_removedMessages.Add(Parent.Languages.Selected.Language, new HashSet<long>());
						}
						_removedMessages[Parent.Languages.Selected.Language].Add(((SearchResultViewModel<Phrase>)SelectedItem).Model.Id);
						Search(true);
					}, () => HasSelectedItem).WithNotifier(this, AddDisposable, x => x.HasSelectedItem);
				}
				return _removeCommand;
			}
		}

		public string ClearLabel => StringTranslator.T("Remove All", "Language Settings");

		private RelayCommand _clearCommand;
		public RelayCommand ClearCommand
		{
			get
			{
				if(_clearCommand == null)
				{
					// Created disabled; each Search disables it and re-enables it once non-empty
					// results are shown. The prompt counts Items.Count, the messages currently
					// listed, and defaults to No.
					_clearCommand = new RelayCommand(async () =>
					{
						if(await MessageBoxUtility.ShowAsync(StringTranslator.GetPlural(StringTranslator.T("Are you sure you want to remove {0} messages from your chat history?", "Language Settings"), Items.Count), StringTranslator.T("Remove All", "Language Settings"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) == PlatformMessageBoxResult.Yes)
						{
							// Stays disabled until the next search completes and re-enables it
							// from its results.
							ClearCommand.IsEnabled = false;
							// With search text present, only the listed matches are staged by id
							// and the search text is then cleared. Without search text, the whole
							// language is staged and Search will show nothing for it.
							if(SearchBar.HasSearchText)
							{
								if(!_removedMessages.ContainsKey(Parent.Languages.Selected.Language))
								{
									_removedMessages.Add(Parent.Languages.Selected.Language, new HashSet<long>());
								}
								foreach(var model in Items)
								{
									_removedMessages[Parent.Languages.Selected.Language].Add(((SearchResultViewModel<Phrase>)model).Model.Id);
								}
								SearchBar.ClearCommand.Execute(null);
							}
							else
							{
								_clearAllMessages.Add(Parent.Languages.Selected.Language);
								Search(true);
							}
						}
					}) { IsEnabled = false };
				}
				return _clearCommand;
			}
		}
		/// <summary>
		/// Phrase ids staged for deletion, keyed by the selected language string and applied in
		/// OnSave.
		/// </summary>
		private readonly Dictionary<string, HashSet<long>> _removedMessages;
		/// <summary>
		/// Languages whose entire history is staged for deletion; Search returns early for these
		/// before loading anything.
		/// </summary>
		private readonly HashSet<string> _clearAllMessages;

		public ChatHistoryViewModel(DictionarySettings dictionarySettings, SettingsWindowViewModelBase parent)
			: base(parent)
		{
			_dictionarySettings = dictionarySettings;

			_removedMessages = new Dictionary<string, HashSet<long>>();
			_clearAllMessages = new HashSet<string>();
			SearchBar = new SearchBarViewModel(this, true, string.Empty, false);
		}

		/// <summary>
		/// Does not call the base handler; it only reloads the list for the newly selected
		/// language.
		/// </summary>
		protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
		{
			Search(true);
		}

		public string LearnPhrasesLabel => StringTranslator.T("Learn chat messages", "Language Settings");

		public bool LearnPhrases
		{
			get
			{
				return _dictionarySettings.LearnPhrases;
			}
			set
			{
				_dictionarySettings.LearnPhrases = value;
				// Enabling learning starts the geolocation service only if location storage is
				// already on. StorePhraseLocationData starts it itself when switched on.
				if(value && StorePhraseLocationData)
				{
					ServiceContainer.GlobalInstance.GetService<IGeoLocationService>().StartService();
				}
				NotifyOfPropertyChange(nameof(LearnPhrases));
			}
		}

		public string StorePhraseLocationDataLabel => StringTranslator.T("Store location with chat messages", "Language Settings");

		public bool StorePhraseLocationData
		{
			get
			{
				return _dictionarySettings.StorePhraseLocationData;
			}
			set
			{
				_dictionarySettings.StorePhraseLocationData = value;
				if(value)
				{
					ServiceContainer.GlobalInstance.GetService<IGeoLocationService>().StartService();
				}
				NotifyOfPropertyChange(nameof(StorePhraseLocationData));
			}
		}

		#endregion

		#region Functionality
		public override void OnSave()
		{
			// Single-message deletions run before whole-language clears. A language in both
			// collections has its staged ids deleted first, then all its phrases.
			foreach(var removedMessagesForLocale in _removedMessages)
			{
				foreach(var id in removedMessagesForLocale.Value)
				{
					GridApp.GetUserPhraseRepository(GridApp.Locales[removedMessagesForLocale.Key]).DeletePhrase(id);
				}
			}
			_removedMessages.Clear();

			foreach(var locale in _clearAllMessages)
			{
				GridApp.GetUserPhraseRepository(GridApp.Locales[locale]).DeleteAllPhrases();
			}
			_clearAllMessages.Clear();
		}

		protected override void Search(CancellationToken cancellationToken)
		{
			ClearCommand.IsEnabled = false;
			var language = Parent.Languages.Selected.Language;
			// A language staged for full removal returns before ResultPanel.IsLoading is set, so
			// no results are added for it.
			if(_clearAllMessages != null && _clearAllMessages.Contains(language))
			{
				return;
			}
			ResultPanel.IsLoading = true;
			// The search text and a copy of the staged ids are taken here, before the background
			// task starts. The task then filters against this snapshot rather than the dictionary
			// that the commands keep changing.
			var searchText = SearchBar == null ? string.Empty : SearchBar.SearchText;
			var removedMessages = _removedMessages != null && _removedMessages.ContainsKey(language) ? new HashSet<long>(_removedMessages[language]) : new HashSet<long>();
			Task.Run(() =>
			{
				var results = GridApp.GetUserPhraseRepository(GridApp.Locales[language]).FindPhrases(searchText, cancellationToken).Where(p => !removedMessages.Contains(p.Id)).ToList();
				// Only a finished empty search sets NoSearchResults; a cancelled one leaves it
				// alone.
				if(!cancellationToken.IsCancellationRequested && results.Count == 0)
				{
					NoSearchResults = true;
				}
				ResultPanel.Add(cancellationToken, results, p => new SearchResultViewModel<Phrase>(p.Text, model: p), hideIfEmpty: false, showTransition: false, onComplete: () =>
				  {
				  // Runs on the UI thread after the panel has added the results, enabling Remove
				  // All only when there was at least one.
				  InvokeOnUIThread(() => ClearCommand.IsEnabled = results.Any());
				  });
			}).ContinueWith(t =>
		  {
			  // Reached only when the background task faults; the failure is logged and the empty
			  // state shown.
			  Logger.Instance.Error($"ChatHistory FindPhrases failed {t.Exception}");
			  NoSearchResults = true;
		  }, TaskContinuationOptions.OnlyOnFaulted);
		}
		#endregion

	}
}
