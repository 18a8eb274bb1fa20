/*
 * Edits a set-keyboard-grid command as a variant of the jump-to-grid editor, with a summary naming
 * the chosen grid. Outside grid, switch and auto-repeat command lists, it also adds an indicator
 * check box whose label embeds the grid name and is refreshed whenever Grid changes.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	internal class SetKeyboardGridCommandParametersViewModel : JumpToGridCommandParametersViewModel
	{
		/// <summary>
		/// Stays null when the command list belongs to a grid, a switch or an auto-repeat command,
		/// so code using it must check for null.
		/// </summary>
		protected readonly CommandParameterViewModel _indicatorEnabledEditor;

		public bool IsIndicatorEnabled
		{
			get => IndicatorCommandDefinition.GetIndicatorEnabled( Command.Model.Parameters );
			set
			{
				IndicatorCommandDefinition.SetIndicatorEnabled( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "IsIndicatorEnabled" );
			}
		}

		/// <summary>
		/// Formats the definition's indicator description with the grid name; the cast throws if
		/// the definition is not an IndicatorCommandDefinition.
		/// </summary>
		public string IndicatorDescription => string.Format( ( ( IndicatorCommandDefinition )Command.Model.CommandDefinition ).DisplayIndicatorDescription, Grid );

		public override string Summary
		{
			get
			{
				// A null or empty grid name is replaced by "(not specified)".
				return string.Format( T( "Set the Keyboard grid to {0}", "Grid Editor" ), string.IsNullOrEmpty( Grid ) ? T( "(not specified)", "Grid Editor" ) : Grid );
			}
		}

		public SetKeyboardGridCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
			var listOwner = command.EditingContext.CommandListOwner;

			// Only list owners other than auto-repeat commands, grids and switches get the check
			// box.
			if( listOwner != CommandListOwners.AutoRepeatCommand && listOwner != CommandListOwners.Grid && listOwner != CommandListOwners.Switch )
			{
				_indicatorEnabledEditor = AddItem( new CheckBoxCommandParameterEditorViewModel( () => IsIndicatorEnabled ), IndicatorDescription, 100 );

				// Keeps the check box label in step with the grid it names.
				AddRemotelyUndoablePropertyChangedEventHandler( () => Grid, ( sender, e ) =>
				{
					_indicatorEnabledEditor.Label = IndicatorDescription;
				} );
			}
		}

		/// <summary>
		/// Uses the jump-to-grid definition's display name as the label.
		/// </summary>
		protected override string GetJumpLabel()
		{
			return JumpToGridCommandDefinition.Instance.DisplayName;
		}
	}
}
