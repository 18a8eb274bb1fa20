using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.Controls.ViewModels
{
	/// <summary>
	/// Provides view model for a document.
	/// </summary>
	public class DocumentViewModel : SymbolTextViewModelBase
	{
        internal DocumentViewModel(Document document,
                                   SymbolTextBlockViewModel parent) : base(document, parent)
        {

        }
    }
}
