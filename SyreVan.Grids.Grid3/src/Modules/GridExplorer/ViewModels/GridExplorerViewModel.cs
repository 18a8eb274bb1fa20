using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
	/// <summary>
	/// The Grid Explorer that the program's window opens: the user's grid sets by page and folder, with its menu.
	/// </summary>
	public class GridExplorerViewModel : GridExplorerViewModelBase
	{
		public GridExplorerViewModel(GridWindowViewModelBase window)
		{
			ScreenPointRenderer = new ScreenPointRenderer();
			ExplorerMenu = AddDisposable(new GridExplorerMenuViewModel(this, window, ScreenPointRenderer, () => InputManager));
		}

		public ScreenPointRenderer ScreenPointRenderer { get; }

		public override GridExplorerMenuViewModelBase ExplorerMenu { get; }
	}

	public class GridExplorerMenuViewModel : GridExplorerMenuViewModelBase
	{
		public GridExplorerMenuViewModel(GridExplorerViewModelBase parent, GridWindowViewModelBase window,
			ScreenPointRenderer screenPointRenderer, System.Func<SyreVan.Grids.Input.InputManager> getInputManager)
			: base(parent, window, screenPointRenderer, getInputManager)
		{
		}
	}
}
