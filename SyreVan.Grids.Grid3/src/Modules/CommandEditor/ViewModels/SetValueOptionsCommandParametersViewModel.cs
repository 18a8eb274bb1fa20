/*
 * Base editor for commands that set a value by an option, such as increase, decrease or a specific
 * value. The constructor builds an option combo from the definition's valid options and a value
 * editor from an overridable factory, then places the inherited indicator editor after them. When
 * Option changes, the value and indicator editors are added back for Specify and removed for every
 * other option. All three value properties read and write the command model's parameters directly.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public abstract class SetValueOptionsCommandParametersViewModel : GenericIndicatorCommandParametersViewModel
	{
		/// <summary>
		/// Kept so it can be removed from Items and re-added later without being rebuilt.
		/// </summary>
		private readonly CommandParameterViewModel _specificValueParameterEditor;

		/// <summary>
		/// Called during base construction, so overrides run before derived constructors and may
		/// use only the command and definition. The default is a percentage slider bound to
		/// SpecificValue.
		/// </summary>
		protected virtual CommandParameterEditorViewModelBase CreateSpecificValueParameterEditor( SetValueOptionCommandDefinition cmdDefinition )
		{
			return new PercentageSliderCommandParameterEditorViewModel( () => SpecificValue );
		}

		public int SpecificValue
		{
			get => SetValueOptionCommandDefinition.GetSpecificValue( Command.Model.Parameters );
			set
			{
				SetValueOptionCommandDefinition.SetSpecificValue( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "SpecificValue" );
			}
		}

		/// <summary>
		/// Bound by editors that need a fractional value, such as the 0.1-step slider.
		/// </summary>
		public double SpecificDoubleValue
		{
			get => SetValueOptionCommandDefinition.GetSpecificDoubleValue( Command.Model.Parameters );
			set
			{
				SetValueOptionCommandDefinition.SetSpecificDoubleValue( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "SpecificDoubleValue" );
			}
		}

		public SetValueOptions Option
		{
			get => SetValueOptionCommandDefinition.GetOption( Command.Model.Parameters );
			set
			{
				SetValueOptionCommandDefinition.SetOption( Command.Model.Parameters, value );
				NotifyOfPropertyChange( "Option" );
			}
		}

		public SetValueOptionsCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
			// Only SetValueOptionCommandDefinition supplies the valid options and value accessors
			// used below, so any other definition is rejected at once.
			if( !( Command.Model.CommandDefinition is SetValueOptionCommandDefinition cmdDefinition ) )
				throw new InvalidOperationException( "Attempted construction of SetValueOptionsCommandParametersViewModel for non SetValueOptionCommandDefinition" );

			var options = ComboBoxHelper.CreateComboOptions( cmdDefinition.ValidOptions );
			var optionEditor = AddItem( new SetValueOptionsCommandParameterEditorViewModel( () => Option, options ), 0 );
			// The web platform labels the option editor "Action".
			if( PlatformType.Web == PlatformUtility.PlatformType )
				optionEditor.Label = T( "Action", "Grid Editor" );

			_specificValueParameterEditor = AddItem( CreateSpecificValueParameterEditor( cmdDefinition ), 1 );
			// The indicator editor comes from the base class and may be null; placement 2 puts it
			// after the option editor at 0 and the value editor at 1.
			if( null != _indicatorEnabledEditor )
				_indicatorEnabledEditor.SortOrder = 2;

			AddRemotelyUndoablePropertyChangedEventHandler( () => Option, OnOptionChanged );
		}

		/// <summary>
		/// The Contains checks keep editors from being added twice or removed when absent, so
		/// repeated changes to the same option are harmless.
		/// </summary>
		private void OnOptionChanged( object sender, SetValueOptions e )
		{
			if( e == SetValueOptions.Specify )
			{
				if( !Items.Contains( _specificValueParameterEditor ) )
					Items.Add( _specificValueParameterEditor );

				if( null != _indicatorEnabledEditor && !Items.Contains( _indicatorEnabledEditor ) )
					Items.Add( _indicatorEnabledEditor );
			}
			else
			{
				if( Items.Contains( _specificValueParameterEditor ) )
					Items.Remove( _specificValueParameterEditor );

				if( Items.Contains( _indicatorEnabledEditor ) )
					Items.Remove( _indicatorEnabledEditor );
			}
		}
	}
}
