/*
 * Backs the grid editor's Home ribbon tab. It exposes clipboard, clear-cell, cell-picture and
 * cell-visibility commands, and keyboard bindings, all acting on the parent editor's current cell
 * selection. Commands are built lazily; edits are wrapped in GridEditActionGroup instances and run
 * through the shared editing context. Selection, caption, picture-suggestion and user-setting
 * events all route into UpdatePictureSuggestions, which rebuilds the suggestion gallery from the
 * first selected editable caption cell and the selected command cells. Subscriptions, notifiers
 * and child view models are registered with AddDisposable so they are released with the tab.
 */
namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using Shared;
	using Common;
	using Framework.Input;
	using SyreVan.Services;
	using Modules.CommandEditor.ViewModels;
	using Modules.GridEditor.EditActions;
	using Modules.GridEditor.Services;
	using Modules.GridViewer.ViewModels;
	using Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
	using Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
	using Framework.UI.Commands;
	using Framework.UI.ViewModels;
	using Grids;
	using Storage.Grid3.Common;
	using Storage.Grid3.Grids;
	using Modules.Windows.PictureSuggestions.ViewModels;
	using Storage;
	using Storage.PlugIns.Framework.Workspace;
	using Storage.PlugIns.Navigation;
	using Sidebar;
	using Symbols;
	using Text.ObjectModel;
	using Text.TextProcessing.Symboliser;
	using Threading;
	using Translation;

	public class HomeTabViewModel : TabViewModel
	{
		/// <summary>
		/// Resolved once when the type is initialised, so every tab instance shares the same
		/// clipboard service.
		/// </summary>
		private static readonly IClipboardServiceEx ClipboardService =
			ServiceContainer.GlobalInstance.GetService<IClipboardServiceEx>();

		/// <summary>
		/// Each command is created on first access of its property and then cached. The getter must
		/// be read, not the field, because the fields stay null until then.
		/// </summary>
		private ICommand _cutCommand;
		private ICommand _copyCommand;
		private ICommand _pasteCommand;
		private ICommand _clearCellCommand;
		private ICommand _changeCellPictureCommand;
		private ICommand _removeCellPictureCommand;

		/// <summary>
		/// Created lazily by CellVisibilities and registered for disposal on creation. A selection
		/// change also creates it, because OnSelectedCellsChanged reads the property.
		/// </summary>
		private GalleryViewModel<CellVisibility> _cellVisibilities;
		public override string Header
		{
			get { return StringTranslator.T( "Home", "Grid Editor", null, null ); }
		}

		public override string KeyTipKeys
		{
			get { return StringTranslator.T( "H", "Grid Editor KeyTips", null, null ); }
		}

		/// <summary>
		/// Assigned only in the constructor, which forces ChangeCellPictureCommand and
		/// RemoveCellPictureCommand to be created there, since it passes both into this model.
		/// </summary>
		public PictureSuggestionsViewModel PictureSuggestions { get; }

		public string CutLabel
		{
			get { return StringTranslator.T( "Cut", "Grid Editor Shortcuts", null, null ); }
		}

		public ICommand CutCommand
		{
			get { return _cutCommand ?? (_cutCommand = CreateCutCommand()); }
		}

		public string CopyLabel
		{
			get { return StringTranslator.T( "Copy", "Grid Editor Shortcuts", null, null ); }
		}

		public ICommand CopyCommand
		{
			get { return _copyCommand ?? (_copyCommand = CreateCopyCommand()); }
		}

		public string PasteLabel
		{
			get { return StringTranslator.T( "Paste", "Grid Editor Shortcuts", null, null ); }
		}

		public ICommand PasteCommand
		{
			get { return _pasteCommand ?? (_pasteCommand = CreatePasteCommand()); }
		}

		public string ClearCellLabel
		{
			get { return StringTranslator.T( "Delete", "Grid Editor Shortcuts", null, null ); }
		}

		public ICommand ClearCellCommand
		{
			get { return _clearCellCommand ?? (_clearCellCommand = CreateClearCellCommand()); }
		}

		/// <summary>
		/// Takes the chosen symbol as the command parameter. It builds one ChangeCellImageAction
		/// per selected editable caption-and-image cell, grouped so the change applies as one edit.
		/// The current Symbolise text-processing option is read at execution time.
		/// </summary>
		public ICommand ChangeCellPictureCommand
		{
			get
			{
				return _changeCellPictureCommand ??
				       (_changeCellPictureCommand =
					       new EditActionCommand<ISymbol>(EditingContext,
						       p => new GridEditActionGroup(
							       ParentViewModel.SelectedEditableCaptionAndImageCells.Select(
								       x =>
									       new ChangeCellImageAction(x.Content, p,
										       EditingContext.TextProcessor.TextProcessorOptions.Symbolise)))));
			}
		}

		/// <summary>
		/// Uses the same action with a null symbol. It can run only while at least one selected
		/// caption-and-image content has a picture. The notifier re-checks this when SelectedCells
		/// changes, and its subscription is disposed with the tab.
		/// </summary>
		public ICommand RemoveCellPictureCommand
		{
			get
			{
				return _removeCellPictureCommand ??
				       (_removeCellPictureCommand =
					       new EditActionCommand(EditingContext,
						       () => new GridEditActionGroup(
							       ParentViewModel.SelectedEditableCaptionAndImageCells.Select(
								       x =>
									       new ChangeCellImageAction(x.Content, null,
										       EditingContext.TextProcessor.TextProcessorOptions.Symbolise))),
						       () => ParentViewModel.SelectedEditableCaptionAndImages.Any(c => c.ImageSymbol != null))
						       .WithNotifier(ParentViewModel, d => AddDisposable(d), x => x.SelectedCells));
			}
		}

		public string CellVisibilitiesDescription
		{
			get { return StringTranslator.T( "Set the selected cells to be fully or partially accessible or hidden.", "Grid Editor ToolTips", null, null ); }
		}

		/// <summary>
		/// True only when cells are selected and none of them is InvisibleTouchAndSwitchNotEnabled.
		/// </summary>
		public bool ChangeCellVisibilityToggle
		{
			get
			{
				// Needed because All returns true on an empty sequence; without it an empty
				// selection would report true.
				if (ParentViewModel.SelectedCells.Any())
				{
					return
						ParentViewModel.SelectedCells.All(
							x => x.CellVisibility != CellVisibility.InvisibleTouchAndSwitchNotEnabled);
				}
				return false;
			}
		}

		public GalleryViewModel<CellVisibility> CellVisibilities
		{
			get { return _cellVisibilities ?? ( _cellVisibilities = AddDisposable( CreateCellVisibilities() ) ); }
		}

		/// <summary>
		/// Builds the picture-suggestion model with the two picture commands and the
		/// selected-symbol and colour callbacks. The last argument is 6 on desktop and 8 otherwise.
		/// Every subscription below is paired with its removal so the handler is detached when the
		/// tab is disposed.
		/// </summary>
		public HomeTabViewModel( GridEditorViewModelBase parentViewModel, GridEditingContext editingContext )
			: base( parentViewModel, editingContext )
		{
			PictureSuggestions =
				AddDisposable(new PictureSuggestionsViewModel( editingContext, true, ChangeCellPictureCommand,
					RemoveCellPictureCommand, GetSelectedSymbol, GetSelectedSymbolColor,
					parentViewModel.Parent,
					52, PlatformUtility.PlatformType== PlatformType.Desktop ? 6 : 8 ));

			// Pass on events.
			AddDisposableEventHandler(h => PictureSuggestions.SuggestionsChanged += h,
				h => PictureSuggestions.SuggestionsChanged -= h, OnPictureSuggestionsChanged);
			AddDisposableEventHandler(h => ParentViewModel.CellCaptionChanged += h,
				h => ParentViewModel.CellCaptionChanged -= h, (sender, args) => UpdatePictureSuggestions());
			// Queued at low priority on the UI thread rather than run inline, so the gallery
			// rebuild happens on the UI thread after the raising code returns.
			AddDisposableEventHandler(h => ParentViewModel.CellPictureSuggestionsChanged += h,
				h => ParentViewModel.CellPictureSuggestionsChanged -= h,
				(sender, args) => ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() => UpdatePictureSuggestions(), InvokePriority.Low));
			AddDisposableEventHandler(h => GridApp.User.UserSettingsChanged += h, h => GridApp.User.UserSettingsChanged -= h,
				(sender, args) => UpdatePictureSuggestions());
		}

		/// <summary>
		/// Refreshes the three selection-dependent views: the suggestion gallery, the visibility
		/// toggle binding and the visibility gallery's highlighted item.
		/// </summary>
		protected override void OnSelectedCellsChanged( object sender, EventArgs e )
		{
			UpdatePictureSuggestions();
			NotifyOfPropertyChange( nameof( ChangeCellVisibilityToggle ) );
			CellVisibilities.InvalidateSelectedItem();
		}

		/// <summary>
		/// Text comes from the first selected editable caption-and-image content, or null when
		/// there is none; with no such content the gallery gets a null text and no matches.
		/// </summary>
		private void UpdatePictureSuggestions()
		{
			var editableTextAndImageContentVM = ParentViewModel.SelectedEditableCaptionAndImages.FirstOrDefault();
			string text = editableTextAndImageContentVM == null ? null : editableTextAndImageContentVM.Caption;
			var matches = new List<TextAndSymbol>();

			if (editableTextAndImageContentVM != null)
			{
				// If any selected cell offers a CreateWriteCellTextAction, no explicit matches are
				// gathered and only the caption text reaches the gallery.
				bool hasCaptionWithoutStyle = ParentViewModel.SelectedEditableCaptionAndImageCells
					.Any(c => c.CreateWriteCellTextAction != null);

				if (!hasCaptionWithoutStyle)
				{
					if (editableTextAndImageContentVM.ImageSymbol != null)
					{
						matches.Add(new TextAndSymbol(text, editableTextAndImageContentVM.ImageSymbol));
					}

					// Commands from every selected editable command cell are pooled. For example,
					// two cells that both jump to grids give two entries here, but their shared
					// definition is listed once below.
					var commands = ParentViewModel
						   .SelectedEditableCommandsCells
						   .SelectMany(c => c.CommandsForExecute).ToList();

					// Distinct runs on the definitions, so each definition's images are added
					// once, labelled with its name in the grid set's language.
					foreach (var commandDef in commands.Select(x => x.CommandDefinition).Distinct().ToList()
						.Select(x => new CommandDefinitionViewModel(x,
							ParentViewModel.GridSet.Settings.Language)))
					{
						foreach (var image in commandDef.Images)
						{
							matches.Add(new TextAndSymbol(commandDef.Name, image));
						}
					}

					// Commands whose definition has parameter symbols also contribute symbols
					// derived from their own parameters, resolved with the locale's verber.
					matches.AddRange(commands
						.Where(c => c.CommandDefinition.HasParameterSymbols)
						.SelectMany(c => c.CommandDefinition.GetParameterSymbols(c.Parameters, () => GridSet.Locale.Verber)));
				}
			}

			PictureSuggestions.UpdateGallery(text, matches);
		}

		/// <summary>
		/// Runs when the suggestions change, and only while the grid set shows symbols. It targets
		/// the first selected cell that offers a CreateWriteCellTextAction.
		/// </summary>
		private void OnPictureSuggestionsChanged(object sender, EventArgs e)
		{
			if (GridSet.Settings.ShowSymbols)
			{
				var editableCellContent = ParentViewModel.SelectedEditableCaptionAndImageCells
					.FirstOrDefault(c => c.CreateWriteCellTextAction != null);
				if ( editableCellContent != null &&
				     editableCellContent.Content.CaptionAndImageContent is CellEditableCaptionAndImageContentViewModel)
				{
					// The caption is parsed into a document and symbolised, and the predictor's
					// best symbol becomes the cell's image.
					var document = Document.FromTextBase( TextBase.FromString( editableCellContent.Content.CaptionAndImageContent.Caption ) );
					document.Symbolise( GridSet.TextProcessor );
					InsertTextCommandHelper.SetImage( editableCellContent.Content, document.GetBestSymbol( GridSet.TextProcessor.Predictor ), true );
				}
			}
		}

		/// <summary>
		/// Returns null when no editable caption-and-image content is selected.
		/// </summary>
		private ISymbol GetSelectedSymbol()
		{
			var containsPictureVm = ParentViewModel
				.SelectedEditableCaptionAndImages.FirstOrDefault();
			return containsPictureVm?.ImageSymbol;
		}

		private Common.Color GetSelectedSymbolColor()
		{
			var singleCell = ParentViewModel.SelectedEditableCaptionAndImageCells.FirstOrDefault();
			// Falls back to black when no editable caption-and-image cell is selected.
			return singleCell?.Content.StyleContent.FontColor ?? Common.Colors.Black;

		}

		/// <summary>
		/// An iterator, so a new set of DelegateCommand wrappers is created on each enumeration.
		/// Every binding passes through KeyBindingUnlessBackstage.
		/// </summary>
		public override IEnumerable<InputKeyBinding> GetInputBindings()
		{
			yield return
				ParentViewModel.KeyBindingUnlessBackstage(SettingsRibbonGroup.OpenHelpCommand, InputKey.Help);

			// The rename key only sets IsChangingCellCaption on the parent; the caption edit
			// itself is handled there.
			yield return
				ParentViewModel.KeyBindingUnlessBackstage( new DelegateCommand( () => ParentViewModel.IsChangingCellCaption = true ), InputKey.Rename );

			// The picture browser, picture editor and remove-picture keys also require a selected
			// editable caption-and-image cell.
			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(
					() => ExecuteIfNormalMode(PictureSuggestions.OpenPictureBrowserCommand, true)),
				InputKey.OpenPictureBrowser);

			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(
					() => ExecuteIfNormalMode(PictureSuggestions.OpenPictureEditorCommand, true)),
				InputKey.OpenPictureEditor);

			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(
					() => ExecuteIfNormalMode(PictureSuggestions.RemovePictureCommand, true)),
				InputKey.RemovePicture);

			yield return
				ParentViewModel.KeyBindingUnlessBackstage(SettingsRibbonGroup.OpenUserSettingsCommand,
					InputKey.OpenSettings);

			yield return
				ParentViewModel.KeyBindingUnlessBackstage(FinishEditingCommand,
					InputKey.ToggleEditing);

			// Cut, copy and paste keys need only the dragging-enabled state, not a caption cell.
			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(() => ExecuteIfNormalMode(CutCommand, false)),
				InputKey.Cut);

			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(() => ExecuteIfNormalMode(CopyCommand, false)),
				InputKey.Copy);

			yield return ParentViewModel.KeyBindingUnlessBackstage(
				new DelegateCommand(() => ExecuteIfNormalMode(PasteCommand, false)),
				InputKey.Paste);

			yield return ParentViewModel.KeyBindingUnlessBackstage(UndoCommand, InputKey.Undo);

			// The async lambda makes this a fire-and-forget call, so exceptions from the awaited
			// task are not returned to the caller.
			yield return
				ParentViewModel.KeyBindingUnlessBackstage(
					// ReSharper disable once AsyncVoidLambda
					new DelegateCommand(async () => await ExecuteIfNormalModeAddCommandOrCell(InsertTextCommandDefinition.Instance)),
					InputKey.CreateInsertTextCommand);

			yield return
				ParentViewModel.KeyBindingUnlessBackstage(
					// ReSharper disable once AsyncVoidLambda
					new DelegateCommand(async () => await ExecuteIfNormalModeAddCommandOrCell(JumpToGridCommandDefinition.Instance)),
					InputKey.CreateJumpCommand);
		}

		/// <summary>
		/// Acts only while cell dragging is enabled. When the flag is true, it also requires a
		/// selected editable caption-and-image cell.
		/// </summary>
		private void ExecuteIfNormalMode(ICommand command, bool onlyIfHasSelectedEditableCaptionAndImageCells = false)
		{
			if (ParentViewModel.IsCellDraggingEnabled)
			{
				if (!onlyIfHasSelectedEditableCaptionAndImageCells || ParentViewModel.HasSelectedEditableCaptionAndImageCells)
				{
					// Execute is called directly; the command's own CanExecute is not consulted
					// here.
					command.Execute(null);
				}
			}
		}

		/// <summary>
		/// While cell dragging is enabled, this adds the command definition to the command sidebar
		/// when that sidebar is open and showing its add item. Otherwise it creates a new cell from
		/// the definition when exactly one cell is selected and a cell can be created.
		/// </summary>
		private async Task ExecuteIfNormalModeAddCommandOrCell(CommandDefinition command)
		{
			if (ParentViewModel.IsCellDraggingEnabled)
			{
				if (ParentViewModel.Sidebar is CommandSidebarViewModel sidebar)
				{
					if (sidebar.IsAddItemVisible)
					{
						await sidebar.Add(command,
							a =>
							{
								// Only for jump commands, and only if the sidebar produced at
								// least one action.
								if ( a.Any() && ( command == JumpToGridCommandDefinition.Instance ) )
								{
									var jumpTo = sidebar.Commands.LastOrDefault( c => c.CommandDefinition.IsJumpCommand );
									if ( jumpTo != null )
									{
										// Inserted at index 0 so the removal of the last existing
										// jump command precedes the actions that add the new one.
										a.Insert( 0, new RemoveCellCommandAction( sidebar.Commands, jumpTo ) );
									}
								}
							} );
					}
				}
				else
				{
					if (ParentViewModel.CanCreateCell && ParentViewModel.HasSingleSelectedCell)
					{
						ParentViewModel.CreateCellCommand.Execute( command );
					}
				}
			}
		}

		/// <summary>
		/// ToList snapshots the selection when the action is built, so later selection changes do
		/// not alter what is cut.
		/// </summary>
		private ICommand CreateCutCommand()
		{
			return new EditActionCommand(
				EditingContext,
				() => new CutCellsAction(ParentViewModel.SelectedCells.ToList()),
				() => ParentViewModel.HasSelectedCells )
				.WithNotifier( ParentViewModel, d => AddDisposable( d ), x => x.HasSelectedCells );
		}

		/// <summary>
		/// A plain DelegateCommand, not an edit action: copying changes no grid state. It
		/// serialises the selected cells' models to the clipboard. It is disabled while
		/// CanCreateCell is true.
		/// </summary>
		private ICommand CreateCopyCommand()
		{
			return new DelegateCommand(
				() =>
				{
					ClipboardService.SetClipboard( ClipboardService.Copy( ParentViewModel.SelectedCells.Select( c => c.Model ) ) );
				},
				() => ParentViewModel.HasSelectedCells && !ParentViewModel.CanCreateCell )
				.WithNotifier( ParentViewModel, d => AddDisposable( d ), x => x.HasSelectedCells, x => x.CanCreateCell );
		}

		/// <summary>
		/// The paste action and any orphaned-grid deletions the prompt adds are collected into one
		/// group, so they run as a single edit. It is enabled while the clipboard holds cells,
		/// re-checked when ContainsCells changes.
		/// </summary>
		private ICommand CreatePasteCommand()
		{
			return new EditActionCommand(
				EditingContext,
				async () =>
				{
					var pasteAction = new PasteCellsAction( ParentViewModel.Grid, ClipboardService.GetClipboard<IClipboardCollection>(), ParentViewModel.SelectedCells );

					var group = new GridEditActionGroup();
					group.Add( pasteAction );

					// Bounds of the pasted cells are read before the group is returned.
					Int32Rect[] newCells = pasteAction.PastedCells.Select( c => c.Bounds ).ToArray();
					// Existing grid cells for which GetBestFit against the pasted bounds returns
					// Int32Rect.Empty are passed to the orphaned-grid prompt. The Where is
					// deferred and evaluated by the helper.
					await
						JumpingGridHelper.PromptDeleteOrphanedGrids(
							ParentViewModel.Grid.Cells.Where(
								c => CellMovementManager.GetBestFit( c, newCells ) == Int32Rect.Empty ),
							ParentViewModel.GridSet, group, pasteAction.PastedCells );

					return group;
				},
				() => ClipboardService.ContainsCells )
				.WithNotifier( ClipboardService, d => AddDisposable( d ), x => x.ContainsCells );
		}

		/// <summary>
		/// Same enabling rule as copy.
		/// </summary>
		private ICommand CreateClearCellCommand()
		{
			return new EditActionCommand(
				EditingContext,
				async () =>
				{
					var group = new GridEditActionGroup();

					// One ClearCellAction per selected cell, added before the prompt so any
					// deletions it appends come after them in the group.
					foreach ( ClearCellAction action in ParentViewModel.SelectedCells.Select( x => new ClearCellAction( x ) ) )
					{
						group.Add( action );
					}

					// Prompt to delete any jumping girds with no references.
					await
						JumpingGridHelper.PromptDeleteOrphanedGrids( ParentViewModel.SelectedCells, ParentViewModel.GridSet, group );

					return group;
				},
				() => ParentViewModel.HasSelectedCells && !ParentViewModel.CanCreateCell )
				.WithNotifier( ParentViewModel, d => AddDisposable( d ), x => x.HasSelectedCells, x => x.CanCreateCell );
		}

		/// <summary>
		/// Both branches apply the chosen visibility to every selected cell as one group, report
		/// each selected cell's current visibility, and offer only values ordered below
		/// VisibleOnMobileOnProfile.
		/// </summary>
		private GalleryViewModel<CellVisibility> CreateCellVisibilities()
		{
			if (PlatformUtility.PlatformType == PlatformType.Mobile)
			{
				return new EnumGalleryViewModel<CellVisibility>(EditingContext,
					editAction: visibility =>
						new GridEditActionGroup(ParentViewModel.SelectedCells.Select(
							c => new ChangeCellVisibilityEditAction(c, visibility))),
					getSelectedValues: () => ParentViewModel.SelectedCells.Select(x => x.CellVisibility),
					overrideTranslation: v =>
					{
						// Gives custom labels for two values on mobile and returns null for every
						// other value.
						switch (v)
						{
							case CellVisibility.InvisibleTouchAndSwitchNotEnabled:
								return StringTranslator.T( "Touch and switch", "Cell Visibility", null, null );
							case CellVisibility.VisibleTouchOnlyNotSwitchEnabled:
								return StringTranslator.T( "Touch only", "Cell Visibility", null, null );
							default:
								return null;
						}
					},
					predicate: visibility => visibility < CellVisibility.VisibleOnMobileOnProfile);
			}
			else
			{
				// Passes the same edit, selection and filter arguments positionally, without a
				// translation override.
				return new EnumGalleryViewModel<CellVisibility>(EditingContext,
					visibility =>
						new GridEditActionGroup(ParentViewModel.SelectedCells.Select(
							c => new ChangeCellVisibilityEditAction(c, visibility))), 
				() => ParentViewModel.SelectedCells.Select(x => x.CellVisibility),
					visibility => visibility < CellVisibility.VisibleOnMobileOnProfile);
			}
		}
	}
}
