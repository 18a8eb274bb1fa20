/*
 * Combo-box editor for a PlatformFeature command parameter. It offers every value of that enum.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class PlatformFeatureCommandParameterEditorViewModel : EnumCommandParameterEditorViewModel<PlatformFeature>
    {
        #region Construction

        /// <summary>
        /// The option list is built fresh for each instance.
        /// </summary>
        public PlatformFeatureCommandParameterEditorViewModel(Expression<Func<PlatformFeature>> propertyExpression)
            : base(propertyExpression, ComboBoxHelper.CreateComboOptions<PlatformFeature>())
        {
        }

        #endregion
    }
}
