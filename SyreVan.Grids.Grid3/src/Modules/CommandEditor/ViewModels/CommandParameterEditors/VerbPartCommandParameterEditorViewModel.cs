/*
 * Combo-box editor for verb parts. Each option is a NameValueViewModel wrapping a
 * VerbPartAndParticipleTypeData, and Value is the wrapped data.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Access.KeyboardAccess.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class VerbPartCommandParameterEditorViewModel : ComboBoxCommandParameterEditorViewModelBase<NameValueViewModel<VerbPartAndParticipleTypeData>, VerbPartAndParticipleTypeData>
    {
        #region Construction

        /// <summary>
        /// The options are copied into a new ObservableCollection, so later changes to the caller's
        /// sequence are not reflected.
        /// </summary>
        public VerbPartCommandParameterEditorViewModel(Expression<Func<VerbPartAndParticipleTypeData>> propertyExpression, IEnumerable<NameValueViewModel<VerbPartAndParticipleTypeData>> options)
            : base(propertyExpression, options.ToObservableCollection())
        {
        }
        #endregion
    }
}
