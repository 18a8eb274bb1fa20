/*
 * Extends a name–value pair with an optional image string, which defaults to null and can be
 * changed later.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
	using SyreVan.ComponentModel;

	public class NameImageValueViewModel<T> : NameValueViewModel<T>
	{
		public string Image { get; set; }

		public NameImageValueViewModel() : base()
		{
		}

		public NameImageValueViewModel(T value, string name, string image = null) : base(value, name)
		{
			this.Image = image;
		}
	}
}
