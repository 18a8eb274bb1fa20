/*
 * Builds the view model for one grid cell's content by trying each special cell kind in turn and
 * falling back to a plain editable cell. The grid-level Create collects language, text processor,
 * style, auto-content commands, visibility and writing-area activation from the grid and passes
 * them to the detailed Create. That overload asks the auto-content, workspace and live-cell
 * builders in that order, and each returns null unless the model's ContentType is its own kind.
 * Definitions come from GridApp.PlugInDefinitions; a matched definition whose plug-in is
 * unavailable yields a placeholder instead of a working cell.
 */
using System;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.UI;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels
{
	public static class CellContentViewModelFactory
	{
		public static CellContentViewModel Create( IPlugInManager plugInManager, IGridViewModel grid, CellContentModel model )
		{
			return Create( grid.Language, model, grid.GridSet.TextProcessor, grid.GridSet.CreateStyleContent( model.Style ), grid.Model.Grid.GetUnfilteredAutoContentCommands(), plugInManager, grid.IsAutoContentVisible( model ), grid.GridSet.WritingAreaActivation );
		}

		/// <summary>
		/// The optional parameters let callers without a grid build content: with no commands list
		/// auto-content cells get an empty one, with no plug-in manager the fabricators receive a
		/// null plug-in, and auto content defaults to visible.
		/// </summary>
		public static CellContentViewModel Create( string language, CellContentModel model, TextProcessor textProcessor, CellStyleContentViewModel styleContent, AutoContentCommandCollectionList autoContentCommands = null, IPlugInManager plugInManager = null, bool autoContentAlwaysVisible = true, WritingAreaActivation writingAreaActivation = WritingAreaActivation.AlwaysActive )
		{
			var autoContentVm = TryCreateAutoContentViewModel( model, styleContent, autoContentCommands, autoContentAlwaysVisible );

			if( autoContentVm != null )
			{
				return autoContentVm;
			}

			var workspaceVm = TryCreateWorkspaceContentViewModel( language, model, styleContent, plugInManager, writingAreaActivation );

			if( workspaceVm != null )
			{
				return workspaceVm;
			}

			var liveCellVm = TryCreateLiveCellContentViewModel( language, model, textProcessor, styleContent, plugInManager );

			// Normal cells, and workspace or live cells with no matching plug-in definition, end
			// up here with an editable caption and image and the model's own commands.
			return liveCellVm ?? CreateCellContent( model, styleContent );
		}

		public static CellStyleContentViewModel CreateStyleContent( this IGridSetViewModel gridSet, StyleCellContent style )
		{
			return new CellStyleContentViewModel( gridSet.GetGridSetStyleBasedOn( style ), style );
		}

		/// <summary>
		/// An unknown key that is not a built-in key is rewritten on the style model itself to
		/// "Default"; GetBuiltInStyle is then called with the key before the collection is indexed
		/// again.
		/// </summary>
		public static GridSetStyleViewModel GetGridSetStyleBasedOn( this IGridSetViewModel gridSet, StyleCellContent style )
		{
			if( gridSet.GridSetStyles[ style.BasedOnStyle ] == null )
			{
				if( !GridSetStyleCollection.IsBuiltInStyleKey( style.BasedOnStyle ) )
				{
					style.BasedOnStyle = "Default";
				}

				gridSet.GridSetStyles.GetBuiltInStyle( style.BasedOnStyle );
			}

			return gridSet.GridSetStyles[ style.BasedOnStyle ];
		}

		private static CellContentViewModel TryCreateAutoContentViewModel( CellContentModel model, CellStyleContentViewModel styleContent, AutoContentCommandCollectionList autoContentCommands = null, bool autoContentAlwaysVisible = true )
		{
			if( model.ContentType != CellType.AutoContent )
			{
				return null;
			}

			// SingleOrDefault throws if more than one plug-in definition lists this sub type among
			// its auto-content cell types.
			var plugInDefinition = GridApp.PlugInDefinitions.SingleOrDefault( p => p.AutoContentCellTypes.Select( t => t.Info.CellSubType ).Contains( model.ContentSubType ) );

			if( plugInDefinition == null || !plugInDefinition.IsPlugInAvailable )
			{
				// With no definition or an unavailable plug-in, the cell is shown as a Normal cell
				// with no sub types, a caption-and-image view constructed with false, and an empty
				// command set instead of the model's commands.
				return new CellContentViewModel( CellType.Normal, null, null, new CellAutoContentCaptionAndImageContentViewModel( false ), styleContent, new CellConditionalCommandsContentViewModel( Enumerable.Empty<Storage.Grid3.Common.Command>() ) );
			}

			var content = new CellAutoContentCaptionAndImageContentViewModel( autoContentAlwaysVisible );
			// A null commands list becomes an empty one, so the commands view model is always
			// built.
			var commands = new AutoContentCellCommandsContentViewModel( autoContentCommands ?? new AutoContentCommandCollectionList(), model.ContentSubType );

			return CreateCellContent( model, styleContent, commands, content );
		}

		private static CellContentViewModel TryCreateLiveCellContentViewModel( string language, CellContentModel model, TextProcessor textProcessor, CellStyleContentViewModel styleContent, IPlugInManager plugInManager )
		{
			if( model.ContentType != CellType.LiveCell )
			{
				return null;
			}

			var definition = GridApp.PlugInDefinitions.SingleOrDefault( p => p.GetSpecialCellInfo( model.ContentType, model.ContentSubType ).Any() );

			if( definition == null )
			{
				return null;
			}

			// Single throws unless exactly one live cell type of the chosen definition carries
			// this sub type.
			var liveCell = definition.LiveCellTypes.Single( x => x.Info.CellSubType == model.ContentSubType );

			if( !definition.IsPlugInAvailable )
			{
				return CreateUnavailableCellContent( liveCell.Info.DisplayName, model, styleContent );
			}

			var plugIn = plugInManager?.GetPlugIn( definition.ID );

			// Missing parameters are replaced on the model itself with migrated defaults for the
			// sub type, so the fabricator always receives a model with parameters.
			if( model.Parameters == null )
			{
				model.Parameters = CellParameters.CreateMigratedDefaultParameters( model.ContentSubType );
			}

			var parameters = new LiveCellFabricationParameters
			{
				Model = model,
				Language = language,
				Commands = model.CreateCommandsViewModel(),
				Style = styleContent,
				TextProcessor = textProcessor
			};

			return liveCell.ViewModelFabricator( plugIn, parameters );
		}

		private static CellContentViewModel TryCreateWorkspaceContentViewModel( string language, CellContentModel model, CellStyleContentViewModel styleContent, IPlugInManager plugInManager, WritingAreaActivation writingAreaActivation )
		{
			if( model.ContentType != CellType.MultiIconWorkspace )
			{
				return null;
			}

			// A sub type with no workspace in any definition returns null; the live-cell builder
			// then also declines, so the cell falls back to plain content.
			if( !PlugInExtensions.FindWorkspaceDefinition( GridApp.PlugInDefinitions, model.ContentSubType, out var definition, out var workspace ) )
			{
				return null;
			}

			if( !definition.IsPlugInAvailable )
			{
				return CreateUnavailableCellContent( workspace.Info.DisplayName, model, styleContent );
			}

			var plugIn = plugInManager?.GetPlugInForWorkspace( model.ContentSubType );

			var parameters = new WorkspaceFabricationParameters
			{
				Style = styleContent,
				Language = language,
				Activation = writingAreaActivation,
				Content = new CellFixedCaptionAndImageContentViewModel( model.CaptionAndImage )
			};

			return workspace.ViewModelFabricator( plugIn, parameters );
		}

		public static UnavailableCellContentViewModel CreateUnavailableCellContent( string displayName, CellContentModel model, CellStyleContentViewModel style  )
		{
			return new UnavailableCellContentViewModel( model.ContentType, model.ContentSubType, model.ContentSubSubType, displayName, style, model.CreateCommandsViewModel() );
		}

		private static CellContentViewModel CreateCellContent( CellContentModel model, CellStyleContentViewModel style, ICellCommandsContentViewModel commands = null, ICellCaptionAndImageContentViewModel content = null )
		{
			return new CellContentViewModel( model.ContentType, model.ContentSubType, model.ContentSubSubType, content ?? new CellEditableCaptionAndImageContentViewModel( model.CaptionAndImage ), style, commands ?? model.CreateCommandsViewModel() );
		}

		/// <summary>
		/// Returns null when the model has no commands, and CreateCellContent passes that null on
		/// to the cell view model.
		/// </summary>
		private static ICellCommandsContentViewModel CreateCommandsViewModel( this CellContentModel model )
		{
			return model.Commands == null ? null : new CellEditableCommandsContentViewModel( model.Commands );
		}
	}
}
