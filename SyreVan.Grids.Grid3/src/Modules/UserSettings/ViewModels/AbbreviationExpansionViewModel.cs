/*
 * Provides the settings tab for a user language's abbreviations. It reuses the text-replacement
 * editor from its base class and supplies translated labels for the tab, the add and remove
 * buttons and the two input fields.
 */
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	public class AbbreviationExpansionViewModel : TextReplacementViewModel
	{
		#region Construction

		public override string Name => StringTranslator.T("Abbreviations", "Language Settings");

		public override string AddCommandText => StringTranslator.T("Add Abbreviation", "Language Settings");

		public override string RemoveCommandText => StringTranslator.T("Remove Abbreviation", "Language Settings");

		public override string TextWatermark => StringTranslator.T("Abbreviation", "Language Settings");

		public override string ReplacementWatermark => StringTranslator.T("Expansion", "Language Settings");

		/// <summary>
		/// The lambda tells the shared editor which list to edit on whichever language is selected.
		/// </summary>
		public AbbreviationExpansionViewModel(SettingsWindowViewModelBase parent)
			: base(parent, l => l.AbbreviationExpansions)
		{
		}
		#endregion
	}
}
