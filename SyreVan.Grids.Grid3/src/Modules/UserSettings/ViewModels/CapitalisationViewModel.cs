/*
 * Edits a language's list of words that keep a fixed capitalisation, using the shared
 * text-replacement editor. The user types only the word; the entry's key is derived from it.
 * `_dictionary` follows the selected language's Capitalisations so that Word can derive that key.
 * It is set in OnSelectedLanguageChanged before the base handler runs.
 */
using System;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Grid3.Framework.Util;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	public class CapitalisationViewModel : TextReplacementViewModel
	{
		#region Construction

		private CaseInsensitiveTextReplacementDictionary _dictionary;

		/// <summary>
		/// Word shows Replacement, and setting it rewrites both Replacement and Text. The view
		/// therefore needs only one input box, which is why TextWatermark is never supported.
		/// </summary>
		public string Word
		{
			get
			{
				return Replacement;
			}
			set
			{
				Replacement = value;
				// The key is whatever the selected language's capitalisation dictionary returns
				// from NormaliseKey for the typed word.
				Text = _dictionary.NormaliseKey(value);
				NotifyOfPropertyChange(nameof(Word));
			}
		}

		protected override void Add(object param)
		{
			base.Add(param);
			// Clears both the word and its derived key once the entry is added.
			Word = string.Empty;
		}

		public override string Name => StringTranslator.T("Capitalisation", "Language Settings");

		public override string AddCommandText => StringTranslator.T("Add Word", "Language Settings");

		public override string RemoveCommandText => StringTranslator.T("Remove Word", "Language Settings");

		public override string TextWatermark => throw new NotSupportedException();

		public override string ReplacementWatermark => StringTranslator.T("Word", "Language Settings");

		public CapitalisationViewModel(SettingsWindowViewModelBase parent)
			: base(parent, l => l.Capitalisations)
		{
		}
		#endregion

		protected override bool IsAddCommandEnabled()
		{
			// Adding is allowed only when lowercasing the word in the selected language's culture
			// changes it. For example, "Paris" passes, but "paris" is refused because it is
			// already lowercase.
			return base.IsAddCommandEnabled() && LocaleNotFoundException.GetSafeCultureInfo(Parent.Languages.Selected.Language).TextInfo.ToLower(Replacement) != Replacement;
		}

		protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
		{
			// Assigned before the base handler runs, so `_dictionary` already matches the new
			// language while it does.
			_dictionary = e.Capitalisations;
			base.OnSelectedLanguageChanged(sender, e);
		}
	}
}
