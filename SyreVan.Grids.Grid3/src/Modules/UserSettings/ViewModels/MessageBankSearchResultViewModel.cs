/*
 * Presents a recording stream item as a search result whose text is its transcript and whose
 * caption is hidden. It also carries a duplicate flag and a sort order, both fixed at
 * construction.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;
	using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
	using SyreVan.Translation;

	public class MessageBankSearchResultViewModel : SearchResultViewModel<RecordingStreamItem>
	{
		public override bool ShowCaption => false;

		public bool IsDuplicate { get; }

		public int SortOrder { get; }

		public string DuplicateCaption => StringTranslator.T("Duplicate Transcript", "Language Settings");

		/// <summary>
		/// The transcript is passed as the result text and null as the second base argument.
		/// groupName defaults to null and sortOrder to 0.
		/// </summary>
		public MessageBankSearchResultViewModel(RecordingStreamItem model, bool isDuplicate, string groupName = null, int sortOrder = 0)
			:base(model.Item.Transcript, null, model, groupName)
		{
			this.IsDuplicate = isDuplicate;
			this.SortOrder = sortOrder;
		}
	}
}
