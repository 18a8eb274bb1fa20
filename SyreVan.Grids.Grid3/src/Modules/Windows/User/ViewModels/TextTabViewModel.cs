/*
 * Abstract browser tab that shows text supplied by a subclass and hides the OK button.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class TextTabViewModel : BrowserTabViewModelBase
	{
		public abstract string Text { get; }

		public class TextRange
		{
			public int Start { get; set; }
			public int Length { get; set; }
		}

		public TextTabViewModel(BrowserWindowViewModelBase window) : base(window) { }

		public override bool IsOKVisible => false;

		/// <summary>
		/// Returns a range covering only the first character when Text is non-empty, and null when
		/// Text is null or empty. Subclasses may override it.
		/// </summary>
		public virtual TextRange VisibleTextRange
		{
			get
			{
				if (string.IsNullOrEmpty(this.Text) == false)
				{
					return new TextRange()
					{
						Start = 0,
						Length = 1,
					};
				}

				return null;
			}
		}
	}
}
