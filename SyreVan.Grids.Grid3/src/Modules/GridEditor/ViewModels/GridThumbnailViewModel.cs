/*
 * Presents a grid container as a search-result item captioned with its name and tied to a grid set
 * view model. It can optionally report double-clicks to a callback. Its image is loaded from
 * thumbnail storage and can be read back as a stream.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

using System.IO;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
	public class GridThumbnailViewModel : SearchResultViewModel<GridContainer>
	{
		#region Public Properties

		public GridSetViewModel GridSet { get; }

		public bool HasGroupName => Model.HasGroupName();

		[DependsOn(nameof(Caption))]
		public override string GroupName => Model.ExtractGroupName();

		public string AutomationId => Model.Name;
		#endregion Public Properties

		#region Constructor
		public GridThumbnailViewModel(GridContainer gridContainer, GridSetViewModel parent, Action<GridThumbnailViewModel> onActivate = null)
			: base(gridContainer.Name, null, gridContainer)
		{
			GridSet = parent;
			// The double-click handler is attached only when a callback is given, and it hands
			// this view model to that callback.
			if (onActivate != null)
			{
				ItemDoubleClicked += (s, _) =>
				{
					onActivate?.Invoke(this);
				};
			}
		}

		#endregion Constructor

		#region Public methods

		public void UpdateThumbnail(GridThumbnailInfo info = null)
		{
			// Storage info, when given, is tried first. A null info or a null load falls back to
			// loading from the model, and if both give null the current image is kept.
			var newThumbnail = (info != null ? GridThumbnailStorage.LoadThumbnail(info) : null) ?? GridThumbnailStorage.LoadThumbnail(Model);
			if (newThumbnail != null)
			{
				ImageSymbol = newThumbnail;
			}
		}

		public Stream GetImageStream()
		{
			return (ImageSymbol as DataSymbol)?.GetStream();
		}

		public static GridThumbnailViewModel LoadThumbnail(GridThumbnailViewModel viewModel)
		{
			viewModel.UpdateThumbnail();

			return viewModel;
		}
		#endregion Public methods
	}
}
