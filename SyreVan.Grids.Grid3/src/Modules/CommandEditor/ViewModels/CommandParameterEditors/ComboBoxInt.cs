/*
 * Closes the generic combo-box editor over string, int, bool and TimeSpan values, and each class
 * only forwards its bound-property expression and item list to the base. The string variant has
 * its own item type, a NameValueViewModel<string> subclass, while the other three use
 * NameValueViewModel of their value type directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class ComboBoxStringCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<ComboBoxStringItemViewModel, string>
    {
        public ComboBoxStringCommandParameterEditorViewModel(Expression<Func<string>> propertyExpression, ObservableCollection<ComboBoxStringItemViewModel> items)
            : base(propertyExpression, items)
        {
        }
    }

    /// <summary>
    /// Item pairing a stored string value with its display name; the constructor takes the value
    /// first, then the name, and passes them to the base in that order.
    /// </summary>
    public class ComboBoxStringItemViewModel : NameValueViewModel<string>
    {
        public ComboBoxStringItemViewModel(string value, string name)
            :base(value, name)
        {
        }
    }

    public class ComboBoxIntCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<NameValueViewModel<int>, int>
    {
        public ComboBoxIntCommandParameterEditorViewModel(Expression<Func<int>> propertyExpression, ObservableCollection<NameValueViewModel<int>> items) 
            : base(propertyExpression, items)
        {
        }
    }

    public class ComboBoxBoolCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<NameValueViewModel<bool>, bool>
    {
        public ComboBoxBoolCommandParameterEditorViewModel(Expression<Func<bool>> propertyExpression, ObservableCollection<NameValueViewModel<bool>> items) 
            : base(propertyExpression, items)
        {
        }
    }

    public class ComboBoxTimeSpanCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<NameValueViewModel<TimeSpan>, TimeSpan>
    {
        public ComboBoxTimeSpanCommandParameterEditorViewModel(Expression<Func<TimeSpan>> propertyExpression, ObservableCollection<NameValueViewModel<TimeSpan>> items)
            : base(propertyExpression, items)
        {
        }
    }
}
