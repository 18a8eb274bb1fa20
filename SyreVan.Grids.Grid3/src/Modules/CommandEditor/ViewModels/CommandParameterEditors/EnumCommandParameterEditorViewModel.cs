/*
 * Base class for combo-box editors over an enum. Each option is an EnumValueViewModel wrapping a
 * TEnum, and the bound Value is the TEnum itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public abstract class EnumCommandParameterEditorViewModel<TEnum> : ComboBoxCommandParameterEditorViewModelBase<EnumValueViewModel<TEnum>, TEnum>
        where TEnum : struct
    {
        /// <summary>
        /// Subclasses here either build the items with ComboBoxHelper or pass on a collection from
        /// their own caller.
        /// </summary>
        public EnumCommandParameterEditorViewModel(Expression<Func<TEnum>> propertyExpression, ObservableCollection<EnumValueViewModel<TEnum>> items)
            : base(propertyExpression, items) { }
    }
}
