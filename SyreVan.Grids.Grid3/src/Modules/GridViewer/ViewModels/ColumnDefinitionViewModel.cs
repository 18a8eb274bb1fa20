/*
 * Wraps one stored ColumnDefinition for binding: Width and AudioDescription read and write the
 * definition directly and raise a change notification on every set, even when the value is
 * unchanged, while the ISynchronisingViewModel interface exposes the wrapped definition.
 */
using SyreVan.ComponentModel;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class ColumnDefinitionViewModel : ViewModelBase, ISynchronisingViewModel<ColumnDefinition>, IHasAudioDescription
    {
        private readonly ColumnDefinition _definition;

        ColumnDefinition ISynchronisingViewModel<ColumnDefinition>.Model => _definition;

        public ColumnRowSize Width
        {
            get => _definition.Width;
            set
            {
                _definition.Width = value;
                NotifyOfPropertyChange(nameof(Width));
            }
        }

        public ColumnDefinitionViewModel(ColumnDefinition definition)
        {
            _definition = definition;
        }

        /// <summary>
        /// Builds a view model over a new, default ColumnDefinition.
        /// </summary>
        public ColumnDefinitionViewModel() : this(new ColumnDefinition())
        {
        }

        public string? AudioDescription
        {
            get => _definition.AudioDescription;
            set
            {
                _definition.AudioDescription = value;
                NotifyOfPropertyChange(nameof(AudioDescription));
            }
        }
    }
}
