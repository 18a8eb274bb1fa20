/*
 * Edits the user-folder parameter of a change-user command. The folder is read from and written to
 * the command model's parameters and offered in a combo box of the known users. The summary turns
 * it back into the matching user's name.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class ChangeUserCommandParametersViewModel : CommandParametersViewModel
	{
		#region Properties

		public string FolderPath
		{
			get => ChangeUserCommandDefinition.GetUserFolderPath(Command.Model.Parameters);
			set 
			{
				ChangeUserCommandDefinition.SetUserFolderPath(Command.Model.Parameters, value);
				NotifyOfPropertyChange(nameof(FolderPath));
			}
		}

		[DependsOn(nameof(FolderPath))]
		public override string Summary
		{
			get
			{
				// An empty folder shows a translated placeholder. A folder that matches no user
				// gives a null name, which String.Format renders as empty text.
				var profileName = String.IsNullOrEmpty(FolderPath) ? StringTranslator.T("(not specified)", "Grid Editor") : GetProfileName(FolderPath);
				return String.Format(StringTranslator.T("Change to {0}", "Grid Editor"), profileName);
			}
		}

		private string GetProfileName(string folderPath)
        {
			return GridApp.Users.FirstOrDefault(u => u.FolderPath.Equals(folderPath))?.Name;
		}

		#endregion

		#region Constructors

		public ChangeUserCommandParametersViewModel(CommandViewModel command)
			: base(command)
		{
			AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => FolderPath, new(GridApp.Users.Select(u => new ComboBoxStringItemViewModel(u.FolderPath, u.Name)))));
			// The handler runs once straight away with the current folder and again on each
			// FolderPath change, raising the command's computer-control warning each time.
			AddRemotelyUndoablePropertyChangedEventHandler(() => FolderPath, (sender, e) => Command.OnComputerControlWarningChanged(sender, true));
		}

		#endregion
	}
}
