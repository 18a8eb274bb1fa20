/*
 * Combo-box editor for an EmailReplyType command parameter. It lists every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.PlugIns.Email;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class EmailReplyTypeCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<EmailReplyType>
    {
        #region Construction

        /// <summary>
        /// The option list is built fresh for each instance.
        /// </summary>
        public EmailReplyTypeCommandParameterEditorViewModel(Expression<Func<EmailReplyType>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<EmailReplyType>())
        {
        }
        #endregion
    }
}
