/*
 * Builds a two-level category tree for the command browser: a caption-bearing root with one child
 * node per category. CreateRoot derives the children from command thumbnails and
 * CreateJavaScriptRoot from accessible-app grid sets; both link each child to the root as its
 * parent. Disposing the root disposes every child first.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Properties;
using SyreVan.Grids.Grid3.Modules.Windows.Command.Properties;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Translation;


namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels {
	public class CommandCategoryResultViewModel : CategoryResultViewModelBase, IHasCategoryName {
		/// <summary>
		/// Child nodes report their root's name; the root itself has no parent and yields an empty
		/// string.
		/// </summary>
		public string CategoryName {
			get {
				return Parent == null ? string.Empty : Parent.DisplayName;
			}
		}
		/// <summary>
		/// Falls back to 0 for the parentless root.
		/// </summary>
		public int CategorySortOrder {
			get {
				return Parent == null ? 0 : Parent.SortOrder;
			}
		}

		private CommandCategoryResultViewModel()
			: base() {

			if(PlatformUtility.PlatformType == PlatformType.WPF) {
				SetCaption(StringTranslator.T("Browse by category", "Command Categories"));
			}

			// The root takes the largest possible sort order.
			SortOrder = int.MaxValue;
		}

		private CommandCategoryResultViewModel(CommandCategory category, CommandCategoryResultViewModel parent)
			: base(category.DisplayName, category.ID, category.ID, category.SortOrder, "[GRID3X]" + category.Symbol, parent) {
			// Fill and border both take the category's default colour.
			Background = Border = category.DefaultColour;
		}

		public static CommandCategoryResultViewModel CreateRoot(IEnumerable<CommandDefinitionThumbnailViewModel> commands) {
			// Each thumbnail's category is lifted to its top-level category when one exists, so
			// subcategories collapse into their parent; Distinct keeps ToDictionary from meeting a
			// duplicate key.
			var categories = commands.Select(c => c.Parent.Parent ?? c.Parent).Distinct().Where(c => c.IsDisplayedInBrowser).ToDictionary(c => c, c => c);
			var root = new CommandCategoryResultViewModel();
			// Child order follows CommandCategories.All rather than input order, and categories
			// absent from that list are dropped.
			root.Model.AddRange(CommandCategories.All.Where(c => categories.ContainsKey(c)).Select(c => new CommandCategoryResultViewModel(c, root)));
			return root;
		}


		public static CommandCategoryResultViewModel CreateJavaScriptRoot(IEnumerable<AccessibleAppsGridSet> gridSets) {
			var root = new CommandCategoryResultViewModel();
			// Each grid set becomes a new category in input order, with no browser-visibility
			// filtering.
			root.Model.AddRange(gridSets.Select(gs => new CommandCategoryResultViewModel(new CommandCategory(gs.Id, gs.GridSetName, gs.BackgroundColor, gs.Symbol, true), root)));
			return root;
		}

		protected override void OnDispose() {
			// The cast holds because both factories add only CommandCategoryResultViewModel
			// children.
			foreach (var item in Model) {
				((CommandCategoryResultViewModel)item).Dispose();
			}
			base.OnDispose();
		}
	}
}
