/*
 * Presents one command-browser thumbnail for a command definition or a special cell such as a live
 * cell, writing area or auto-content cell. Both public constructors feed a private one that
 * derives colours, size and description lines from the category and value. For live and
 * writing-area cells it fabricates a render view model and turns it into the thumbnail image
 * through the global ICommandDefinitionThumbnailFactory. AdditionalInfo and AdditionalImage branch
 * on the runtime type of Value. Clone copies a thumbnail into another category with a new sort
 * order, sharing the original's image and render model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Command.Properties;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.UI;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Drawing;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;


public class CommandDefinitionThumbnailViewModel : SearchResultViewModel<IPlatformImage>, IHasCategoryName {

	public int SortOrder { get; set; }

	/// <summary>
	/// Can be Command, ISpecialCellInfo or CellStyle
	/// </summary>
	public object Value { get; }

	/// <summary>
	/// The private setter lets Clone's object initializer move a copy into another category.
	/// </summary>
	public CommandCategory Parent { get; private set; }

	public IEnumerable<string> DisplayDescription { get; }

	public override bool ShowCaption {
		get {
			return false;
		}
	}

	public EditingOverlayViewModel EditingOverlay { get; }

	public Color TextColor {
		get;
	}

	public Color BorderColor {
		get;
	}

	public Color BackgroundColor { get; }

	public Color CategoryBackgroundColor {
		get;
	}

	public bool IsWorkspace { get; }
	public bool IsLiveCell { get; }

	public Size Size { get; }

	internal CellContentViewModel RenderViewModel { get; }

	public string CategoryName { get; set; }
	public int CategorySortOrder { get; set; }

	public string FullCaption {
		get {
			// For example, a caption "Clock" becomes "Clock auto content" with the untranslated
			// template.
			if (Value is AutoContentCell) {
				return string.Format(StringTranslator.T("{0} auto content", "Command Browser Window"), Caption);
			}
			return Caption;
		}
	}

	public Symbols.ISymbol AdditionalImage {
		get {
			// Special cells take their overlay image from their info, command definitions get a
			// fixed library symbol only when AdditionalInfo reports a Windows requirement, and
			// anything else has no extra image.
			if (Value is ISpecialCellInfo cellInfo)    // WorkspaceCell, LiveCell, AutoContentCell
			{
				return EditingOverlayViewModel.GetOverlayImage(cellInfo.Info);
			}
			else if ((Value is CommandDefinition) && !string.IsNullOrEmpty(AdditionalInfo)) {
				return new LibrarySymbol("[GRID3X]windows.wmf");
			} else {
				return null;
			}
		}
	}

	public string AdditionalInfo {
		get {
			// Only the two Windows-mode requirements produce a reason text; every other command
			// definition yields an empty string.
			if (Value is CommandDefinition) {
				CommandDefinition commandDefinition = (CommandDefinition)Value;
				if ((commandDefinition.Requirement == CommandRequirement.RequiresWindowsLineMode) ||
					(commandDefinition.Requirement == CommandRequirement.RequiresWindowsFullMode)) {
					return GridCommandHandlerBase.GetCantExecuteReason(commandDefinition.Requirement, commandDefinition.DisplayName);
				} else {
					return string.Empty;
				}
			} else if (Value is LiveCell cellInfo) {
				switch (cellInfo.Info.LiveCellType) {
					case LiveCellType.FunctionCell:
						return StringTranslator.T("This cell is automatically updated.", "Command Browser Window");
					case LiveCellType.NavigationCell:
						return StringTranslator.T("This cell displays a list of items.", "Command Browser Window");
					case LiveCellType.MediaCell:
						return StringTranslator.T("This cell displays multimedia content.", "Command Browser Window");
					default:
						// Reached for any live cell type other than the three listed.
						throw new NotImplementedException();
				}
			} else if (Value is AutoContentCell) {
				return StringTranslator.T("Auto content cells are automatically populated.", "Command Browser Window");
			} else if (Value is WorkspaceCell) {
				return StringTranslator.T("Writing area cells are used for composing messages.", "Colour Browser Window");
			}
			// Reached for any Value that is not one of the four types checked above.
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// gridSet is null on the command-definition path and is read only in the live-cell and
	/// writing-area branches.
	/// </summary>
	private CommandDefinitionThumbnailViewModel(string caption, ISymbol imageSymbol, object value, CommandCategory category, int sortOrder, string description, GridSetViewModel gridSet, PlatformFlowDirection flowDirection, EditingOverlayViewModel editingOverlay)
		: base(caption, imageSymbol, null, null) {


		Parent = category;
		SortOrder = sortOrder;
		CategorySortOrder = category.SortOrder;
		// Blank and whitespace-only lines are dropped; being a deferred Where query, the split is
		// re-filtered on each enumeration.
		DisplayDescription = description.Split('\n').Where(x => !string.IsNullOrWhiteSpace(x));
		EditingOverlay = editingOverlay;
		Value = value;

		var autoContent = value is AutoContentCell;
		// Auto-content cells invert the scheme: category-coloured text on white instead of white
		// text on the category colour.
		TextColor = autoContent ? category.DefaultColour : Colors.White;
		BackgroundColor = autoContent ? Colors.White : category.DefaultColour;
		CategoryBackgroundColor = category.DefaultColour;
		BorderColor = category.DefaultColour;
		// Special cells asking for a wide thumbnail get 214 by 68; all others are 100 by 68.
		Size = (value is ISpecialCellInfo cellInfo && cellInfo.Info.HasWideThumbnail) ? new Size(214, 68) : new Size(100, 68);

		// Live Cell	-> RenderViewModel initialized by parameters
		if (value is LiveCell liveCell) {
			// When the live cell asks for a symbolized preview, no render model is built,
			// IsLiveCell stays false and the image symbol is shown.
			if (!liveCell.Info.SymbolizeCommandPreview) {
				// Uses the "Default" style when the indexer returns a value for it, otherwise the
				// first style key of the grid set.
				var style = AddDisposable(new CellStyleContentViewModel(gridSet.GridSetStyles, gridSet.GridSetStyles["Default"] == null ? gridSet.GridSetStyles.First().Key : "Default"));
				RenderViewModel = AddDisposable(liveCell.ViewModelFabricator(null, new LiveCellFabricationParameters {
					Style = style,
					Language = gridSet.Settings.Language
				}));
				// The preview background is forced to the category colour.
				RenderViewModel.StyleContent.BackgroundColor = Parent.DefaultColour;
				IsLiveCell = true;
			}
		}
		// Writing Area	-> RenderViewModel initialized by parameters
		if (value is WorkspaceCell workspaceCell && workspaceCell.ViewModelFabricator != null) {
			var parameters = new WorkspaceFabricationParameters {
				Activation = gridSet.WritingAreaActivation,
				Language = gridSet.Settings.Language
			};
			RenderViewModel = AddDisposable(workspaceCell.ViewModelFabricator(null, parameters));
			IsWorkspace = true;
		}

		//if the special cell has any preview content (media or list), render it
		//and set this model to the image
		if (RenderViewModel != null) {
			// This runs last because Render receives this instance after its size, colours and
			// render model are set; the image is 50 high at the thumbnail's own width, and it
			// replaces the Model passed to the base as null.
			Model = ServiceContainer.GlobalInstance
				.GetService<ICommandDefinitionThumbnailFactory>()
				.Render(this, new Size(Size.Width, 50), flowDirection);
		}
	}

	/// <summary>
	/// Used to create thumbnails for command definitions
	/// </summary>
	public CommandDefinitionThumbnailViewModel(CommandDefinition commandDefinition, string language, PlatformFlowDirection flowDirection, string overrideDisplayName = null)
		: this(overrideDisplayName ?? commandDefinition.DisplayName, commandDefinition.GetSymbols(language).FirstOrDefault(), commandDefinition, commandDefinition.Category, commandDefinition.SortIndex, commandDefinition.DisplayDescription, null, flowDirection, null) {
	}

	/// <summary>
	/// Used to create thumbnails for plugins that implement ISpecialCellInfo
	/// </summary>
	public CommandDefinitionThumbnailViewModel(ISpecialCellInfo value, GridSetViewModel gridSet, PlatformFlowDirection flowDirection)
		: this(value.Info.DisplayName, value.Info.Image, value, value.Info.Category, value.Info.SortOrder, value.Info.LongDescription, gridSet, flowDirection, new EditingOverlayViewModel(value.Info, true)) {
	}

	/// <summary>
	/// Model, RenderViewModel and EditingOverlay are shared by reference with the source; Parent
	/// and the sort orders are left to Clone.
	/// </summary>
	private CommandDefinitionThumbnailViewModel(CommandDefinitionThumbnailViewModel copy)
		: base(copy.Caption, copy.ImageSymbol, copy.Model, copy.GroupName) {

		Value = copy.Value;
		DisplayDescription = copy.DisplayDescription;
		EditingOverlay = copy.EditingOverlay;
		IsLiveCell = copy.IsLiveCell;
		IsWorkspace = copy.IsWorkspace;
		RenderViewModel = copy.RenderViewModel;
		TextColor = copy.TextColor;
		BackgroundColor = copy.BackgroundColor;
		CategoryBackgroundColor = copy.CategoryBackgroundColor;
		BorderColor = copy.BorderColor;
		Size = copy.Size;
	}
	/// <summary>
	/// For example, cloning into a category with SortOrder 3 and passing 7 gives CategorySortOrder
	/// 3 and SortOrder 7.
	/// </summary>
	public CommandDefinitionThumbnailViewModel Clone(CommandCategory newCategory, int sortOrder) {
		return new CommandDefinitionThumbnailViewModel(this) {
			Parent = newCategory,
			CategorySortOrder = newCategory.SortOrder,
			SortOrder = sortOrder
		};
	}


}
