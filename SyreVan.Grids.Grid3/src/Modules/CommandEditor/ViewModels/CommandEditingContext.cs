/*
 * Holds what command editing needs from its surroundings: the optional grid editor, text
 * processor, locale, command list and its owner, and the closable parent. Both constructors store
 * these through Init and then run UpgradeCommands. That method replaces each command whose
 * definition has a registered converter and marks the grid editing context unsaved. The registered
 * converter turns a quick-write command into a write command that carries the selected cell's
 * caption and image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.EditActions;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class CommandEditingContext
	{
		#region Fields

		/// <summary>
		/// Maps a definition to a converter that takes the old command and the grid editor and
		/// returns its replacement, or null to keep the old command.
		/// </summary>
		private static readonly IDictionary<CommandDefinition, Func<Command, GridEditorViewModelBase, Command>> _commandConverters =
			new Dictionary<CommandDefinition, Func<Command, GridEditorViewModelBase, Command>>
			{
				[InsertCellTextCommandDefinition.Instance] = ConvertQuickWriteToWrite
			};

		#endregion

		public GridEditorViewModelBase GridEditor { get; private set; }
		public TextProcessor TextProcessor { get; private set; }
		public Locale Locale { get; private set; }
		public CommandCollection Commands { get; private set; }
		public CommandListOwner CommandListOwner { get; private set; }
		public ClosableViewModelBase ParentClosable { get; private set; }
		public EditingContext<AccessorySettings> AccessoryEditingContext { get; set; }

		public GridEditingContext GridEditingContext
		{
			get
			{
				// With no grid editor, a new context is built from Locale and TextProcessor on
				// every read instead of being cached.
				return GridEditor == null
					? new GridEditingContext(Locale, TextProcessor)
					: GridEditor.EditingContext;
			}
		}

		public EditableCellViewModel CommandListCell
		{
			get
			{
				// For owners other than Grid and AutoContentCell, the single selected cell is
				// returned; Single expects exactly one cell to be selected.
				if (GridEditor == null || CommandListOwner == CommandListOwners.Grid ||
					CommandListOwner == CommandListOwners.AutoContentCell)
					return null;
				return GridEditor.SelectedCells.Single();
			}
		}


		#region Constructors

		public CommandEditingContext(GridEditorViewModelBase gridEditor, CommandCollection commands,
			CommandListOwner commandListOwner, ClosableViewModelBase parentClosable)
		{
			GridEditor = gridEditor;
			Init(gridEditor.TextProcessor, gridEditor.GridSet.Locale, commands, commandListOwner, parentClosable);

			UpgradeCommands();
		}

		public CommandEditingContext(TextProcessor textProcessor, Locale locale,
			CommandCollection commands, CommandListOwner commandListOwner, ClosableViewModelBase parentClosable)
		{
			Init(textProcessor, locale, commands, commandListOwner, parentClosable);

			UpgradeCommands();
		}

		private void Init(TextProcessor textProcessor, ILocale locale, CommandCollection commands,
			CommandListOwner commandListOwner, ClosableViewModelBase parentClosable)
		{
			TextProcessor = textProcessor;
			// Locale is set through an as-cast, so an ILocale that is not a Locale is stored as
			// null.
			Locale = locale as Locale;
			Commands = commands;
			CommandListOwner = commandListOwner;
			ParentClosable = parentClosable;
		}

		private void UpgradeCommands()
		{
			if (Commands == null)
				return;

			for (int x = 0; x < Commands.Count; x++)
			{
				if (_commandConverters.TryGetValue(Commands[x].CommandDefinition, out var converter))
				{
					var newCommand = converter(Commands[x], GridEditor);
					// A null result leaves the command in place and does not flag unsaved changes.
					if (newCommand == null)
						continue;

					Commands[x] = newCommand;
					GridEditingContext.HasUnsavedChanges = true;
				}
			}
		}

		#endregion

		private static Command ConvertQuickWriteToWrite(Command quickWriteCommand, GridEditorViewModelBase gridEditor)
		{
			// Conversion needs a grid editor with exactly one selected cell; otherwise null is
			// returned and the quick-write command is kept.
			if (gridEditor == null || gridEditor.HasSingleSelectedCell == false)
				return null;

			var writeCommand = new Command(InsertTextCommandDefinition.Instance);
			InsertTextCommandDefinition.SetShowInCellLabel(writeCommand.Parameters, ShowInCellLabel.Once);

			var cell = gridEditor.SelectedCells.Single();
			ISymbol image = null;
			// Auto-content cells take their image from the auto content. Other cells use their
			// model image's symbol, or null when there is no model.
			if (cell.Content.CaptionAndImageContent is CellAutoContentCaptionAndImageContentViewModel autoContentCaptionAndImageContent)
				image = autoContentCaptionAndImageContent.Content.Image;
			else
				image = cell.Content.CaptionAndImageContent.Model?.Image.GetSymbol();

			// The caption and image are combined into a text base, and a trailing space is added,
			// before it is stored as the write text.
			var currentCellText = TextUtility.AddTrailingSpace(SyreVan.Text.ObjectModel.Controller.DocumentController.CreateTextBase(cell.Content.CaptionAndImageContent.Caption, image));
			GrammarCommandDefinition.SetText(writeCommand.Parameters, currentCellText);
			Logger.Instance.Info($"Converted quick write command on {cell} in grid \"{cell.Grid.Name}\" to write \"{currentCellText.Text}\" command.");

			return writeCommand;
		}
	}
}
