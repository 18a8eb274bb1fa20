/*
 * Exposes one row definition's height and audio description for binding. Each setter writes
 * straight to the wrapped model and then raises change notification. The parameterless constructor
 * wraps a new RowDefinition.
 */
using SyreVan.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
	public class RowDefinitionViewModel : ViewModelBase, ISynchronisingViewModel<RowDefinition>, IHasAudioDescription
	{
		private readonly RowDefinition _definition;


		/// <summary>
		/// The wrapped model is reachable only through the interface.
		/// </summary>
		RowDefinition ISynchronisingViewModel<RowDefinition>.Model
		{
			get { return _definition; }
		}


		public ColumnRowSize Height
		{
			get { return _definition.Height; }
			set
			{
				_definition.Height = value;
				NotifyOfPropertyChange(nameof(Height));
			}
		}


		public RowDefinitionViewModel(RowDefinition definition)
		{
			_definition = definition;
		}

		public RowDefinitionViewModel() : this(new RowDefinition())
		{
		}

		public string AudioDescription
		{
			get { return _definition.AudioDescription; }
			set { _definition.AudioDescription = value; NotifyOfPropertyChange(nameof(AudioDescription)); }
		}
	}
}
