/*
 * Represents a quoted message inside an email body. Opening it first asks the parent
 * EmailBodyViewModel to open with this quote, then returns what the base Open produces.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
	public class EmailQuoteViewModel : MessageViewModelBase
	{
		#region Fields

		private readonly EmailBodyViewModel _parent;

		#endregion Fields

		#region Properties

		public MessageViewModelBase Parent { get { return _parent; } }

		/// <summary>
		/// Builds a new LibrarySymbol on every read.
		/// </summary>
		public ISymbol OpenSymbol { get { return new LibrarySymbol("[GRID3X]chevron_next.wmf"); } }

		#endregion Properties

		#region Constructors

		public EmailQuoteViewModel(EmailBodyViewModel parent, Message message, string language, TextProcessor textProcessor)
			: base(message, language, textProcessor)
		{
			_parent = parent;
		}

		#endregion Constructors

		#region Overrides

		/// <summary>
		/// The parent is opened before the base Open runs, so the parent view is shown first.
		/// </summary>
		internal override MessageLiveCellContentViewModelBase Open()
		{
			// Open parent
			_parent.Open(this);
			return base.Open();
		}

		#endregion Overrides
	}
}
