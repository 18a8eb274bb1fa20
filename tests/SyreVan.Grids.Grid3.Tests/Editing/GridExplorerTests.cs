using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridExplorerTests
    {
        private const string Settings = "<GridSetSettings><StartGrid>Start</StartGrid>{0}</GridSetSettings>";
        private const string Grid = "<Grid><ColumnDefinitions><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /></RowDefinitions><Cells /></Grid>";

        [Fact]
        public async Task TheExplorerListsTheUsersGridSetsAndDeletesOne()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Spare", string.Format(Settings, ""), ("Start", Grid));
            await GridApp.SetCurrentGridSetAsync();
            using var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Explorer);
            var explorer = Assert.IsAssignableFrom<GridExplorerViewModelBase>(window.ActiveView);

            GridSetItemViewModel[] items = null;
            for (int i = 0; i < 100 && (items == null || items.Length < 2); i++)
            {
                await Task.Delay(50);
                items = explorer.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().ToArray();
            }
            Assert.Contains(items, g => g.Name == "Sample");
            var spare = Assert.Single(items, g => g.Name == "Spare");
            Assert.Equal("Start", spare.GridSetSettings.StartGrid);

            explorer.DeleteGridSet(spare);
            Assert.False(File.Exists(Path.Combine(ProgramFixture.GridSetsFolder, "Spare.gridset")));
            Assert.DoesNotContain(GridApp.UserGridSets.GetGridSets(), g => g.DisplayName == "Spare");
        }

        [Fact]
        public void AGridSetKeyedToAProductLicenceIsRefused()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Keyed", string.Format(Settings, "<LicenceKey>SOMEPRODUCT</LicenceKey>"), ("Start", Grid));

            Assert.Throws<GridSetLicenceException>(() => GridApp.UserGridSets.OpenGridSet(new GridSetItem("Keyed.gridset")));
        }

        [Fact]
        public async Task OpeningALicenceKeyedGridSetFromTheExplorerLeavesNoGridSetOpen()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Keyed2", string.Format(Settings, "<LicenceKey>SOMEPRODUCT</LicenceKey>"), ("Start", Grid));
            await GridApp.SetCurrentGridSetAsync();
            using var item = new GridSetItemViewModel(new GridSetItem("Keyed2.gridset"));

            await item.OnActivated();

            Assert.Null(GridApp.CurrentGridSet);
            Assert.Contains("is not activated on this computer", ProgramFixture.Log.ToString());
        }
    }
}
