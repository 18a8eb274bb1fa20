/*
 * Builds the ObservableCollection option lists used by the combo-box parameter editors. The list
 * comes either from every value of an enum or from a subset the caller chooses.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    static class ComboBoxHelper
    {
        /// <summary>
        /// Enumerates the source once into a new collection, so later changes to the source do not
        /// show up in it.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> values)
        {
            return new ObservableCollection<T>(values);
        }

        public static ObservableCollection<EnumValueViewModel<TEnum>> CreateComboOptions<TEnum>()
            where TEnum : struct
        {
            // The struct constraint only limits TEnum to value types; it does not require TEnum to
            // be an enum.
            return EnumUtility.GetValues<TEnum>().ToViewModels().ToObservableCollection();
        }

        public static ObservableCollection<EnumValueViewModel<TEnum>> CreateComboOptions<TEnum>(IEnumerable<TEnum> values)
            where TEnum : struct
        {
            return values.ToViewModels().ToObservableCollection();
        }
    }
}
