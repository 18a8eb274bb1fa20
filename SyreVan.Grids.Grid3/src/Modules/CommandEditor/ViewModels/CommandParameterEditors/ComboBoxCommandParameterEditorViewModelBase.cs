/*
 * Adds a list of choice items to the generic parameter editor: TItem is the type of each listed
 * item and TValue the bound value's type. The collection instance is fixed at construction, though
 * its contents can still change as an ObservableCollection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public abstract class ComboBoxCommandParameterEditorViewModelBase<TItem, TValue> : CommandParameterEditorViewModel<TValue>
    {
        private readonly ObservableCollection<TItem> _items;

        public ObservableCollection<TItem> Items
        {
            get => _items;
            set
            {

            }
        }

        public ComboBoxCommandParameterEditorViewModelBase(Expression<Func<TValue>> propertyExpression, ObservableCollection<TItem> items) : base(propertyExpression)
        {
            _items = items;
        }
    }
}
