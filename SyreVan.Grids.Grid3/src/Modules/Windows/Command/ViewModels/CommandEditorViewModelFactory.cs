/*
 * Builds and caches a lookup from command definitions and live-cell types to factories that create
 * the editor tab for that command, given the browser window and the editing context. The lookup is
 * filled once on the first call to GetEditor and reused after that, and a registered
 * ICommandEditorViewModelFactoryProvider can add its own entries. Grid-name commands share one tab
 * type through CreateExistingGridTab. Animation action editors for interactive learning get their
 * plug-in id from the first animation live cell in the grid being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Letters.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Services;
using SyreVan.Symbols;
using InteractiveLearningAnimationActionCommandDefinition = SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.AnimationActionCommandDefinition;
using SymojiAnimationActionCommandDefinition = SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions.AnimationActionCommandDefinition;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
	internal static class CommandEditorViewModelFactory
	{
		private static Dictionary<object, Func<BrowserWindowViewModelBase, CommandEditingContext, BrowserTabViewModelBase>> _commandEditors;

		/// <summary>
		/// Returns a command editor for the key. If the key is not recognized, returns <c>null</c>.
		/// </summary>
		public static Func<BrowserWindowViewModelBase, CommandEditingContext, BrowserTabViewModelBase> GetEditor( object key, CommandListOwner commandListOwner )
		{
			// Inserting text into a single empty cell has no editor tab, so this case returns null
			// before the lookup is built or consulted.
			if( key == InsertTextCommandDefinition.Instance && commandListOwner == CommandListOwners.SingleEmptyCell ) {
				return null;
			}
			// The dictionary is built on first use and then reused. Entries depend on the state of
			// the plug-ins and the symbol library at that moment.
			if( _commandEditors == null ) {
				_commandEditors = new Dictionary<object, Func<BrowserWindowViewModelBase, CommandEditingContext, BrowserTabViewModelBase>>();
				// Single() throws unless exactly one interactive learning plug-in definition
				// exists and it declares exactly one live cell type.
				_commandEditors.Add( GridApp.PlugInDefinitions.OfType<InteractiveLearningPlugInDefinition>().Single().LiveCellTypes.Single(), ( w, e ) => new AnimationsTabViewModel( w, KnownPictureLibraryIds.InteractiveLearning ) );
				_commandEditors.Add( InteractiveLearningAnimationActionCommandDefinition.Instance, ( w, e ) => new InteractiveLearningAnimationActionsTabViewModel( w, GetInteractiveLearningPlugInId( e ), e.Locale ) );
				var library = AnimationSymbolLibrary.Instance( KnownPictureLibraryIds.Symoji );
				// The Symoji animation editor is registered only when that animation library can
				// be found, so without it the key is not recognized and GetEditor returns null.
				if( library != null ) {
					_commandEditors.Add( SymojiAnimationActionCommandDefinition.Instance, ( w, e ) => new SymojiAnimationActionsTabViewModel( w, AnimationSymbolLibrary.GetAnimationIds( library ).Single(), e.Locale ) );
				}
				_commandEditors.Add( InsertTextCommandDefinition.Instance, ( w, e ) => new TextEditorTabViewModel( w, new WriteCommandEditingViewModel( e.GridEditingContext, w, e.GridEditingContext.Settings.ShowSymbols, e.Locale ), e.Locale.Verber, e.Locale.Nouner ) );
				_commandEditors.Add( InsertLetterCommandDefinition.Instance, ( w, e ) => new LettersTabViewModel( w, e.Locale.Name, InsertLetterCommandDefinition.Instance ) );
				_commandEditors.Add( InsertNumberCommandDefinition.Instance, ( w, e ) => new LettersTabViewModel( w, e.Locale.Name, InsertNumberCommandDefinition.Instance ) );
				_commandEditors.Add( InsertPunctuationCommandDefinition.Instance, ( w, e ) => new LettersTabViewModel( w, e.Locale.Name, InsertPunctuationCommandDefinition.Instance ) );
				// Jump to grid shows the special jump targets. Set home grid and set keyboard grid
				// pass false and list only real grids.
				_commandEditors.Add( JumpToGridCommandDefinition.Instance, ( w, e ) => CreateExistingGridTab( w, e, true, JumpToGridCommandDefinition.Instance ) );
				_commandEditors.Add( SetHomeGridCommandDefinition.Instance, ( w, e ) => CreateExistingGridTab( w, e, false, SetHomeGridCommandDefinition.Instance ) );
				_commandEditors.Add( SetKeyboardGridCommandDefinition.Instance, ( w, e ) => CreateExistingGridTab( w, e, false, SetKeyboardGridCommandDefinition.Instance ) );
				// An optional provider gets the same dictionary and can add further editors.
				// Without one, only the entries above exist.
				ServiceContainer.GlobalInstance.GetServiceOrDefault<ICommandEditorViewModelFactoryProvider>()?.Register( _commandEditors );
			}
			// TryGetValue leaves value null for an unknown key, which gives the documented null
			// result.
			_commandEditors.TryGetValue( key, out var value );
			return value;
		}

		/// <summary>
		/// When no grid is being edited, null is passed in place of the current grid.
		/// </summary>
		private static ExistingGridTabViewModel CreateExistingGridTab( BrowserWindowViewModelBase w, CommandEditingContext e, bool showSpecialJumpTargets, IGridNameCommandDefinition commandDefinition )
		{
			if( e.GridEditor != null ) {
				return new ExistingGridTabViewModel( w, showSpecialJumpTargets, commandDefinition, e.GridEditor.Grid );
			}
			return new ExistingGridTabViewModel( w, showSpecialJumpTargets, commandDefinition, null );
		}

		/// <summary>
		/// Returns an empty string when no grid is being edited. It returns null when the grid has
		/// no animation live cell, and otherwise the CellSubSubType of the first such cell in cell
		/// order.
		/// </summary>
		private static string GetInteractiveLearningPlugInId( CommandEditingContext context )
		{
			if( context.GridEditor == null ) {
				return string.Empty;
			}
			return context.GridEditor.Grid.Cells.Select( c => c.Content ).Where( c => c.CellType == CellType.SpecialCell && c.CellSubType == AnimationLiveCellInfo.Instance.CellSubType ).Select( c => c.CellSubSubType ).FirstOrDefault();
		}
	}
}
