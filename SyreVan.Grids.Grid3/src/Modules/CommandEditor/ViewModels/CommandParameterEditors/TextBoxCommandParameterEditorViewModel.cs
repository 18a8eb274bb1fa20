/*
 * Describes how one string command parameter is shown as a text box. The base class receives an
 * expression for the bound string, and this class adds a maximum length, whether the box accepts
 * return, and placeholder text. Each setter stores the value first and then raises a change notice
 * under the property's literal name, so that string must be kept in step if a property is renamed.
 */
using System;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class TextBoxCommandParameterEditorViewModel : CommandParameterEditorViewModel<string>
    {
        #region Private Members

        private int _maxLength;
        private bool _acceptsReturn;
        private string _placeholder;

        #endregion

        #region Public Properties

        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                _maxLength = value;
                NotifyOfPropertyChange("MaxLength");
            }
        }

        public bool AcceptsReturn
        {
            get { return _acceptsReturn; }
            set
            {
                _acceptsReturn = value;
                NotifyOfPropertyChange("AcceptsReturn");
            }
        }

        public string Placeholder
        {
            get { return _placeholder; }
            set
            {
                _placeholder = value;
                NotifyOfPropertyChange("Placeholder");
            }
        }

        #endregion

        #region Constructor

        public TextBoxCommandParameterEditorViewModel(Expression<Func<string>> propertyExpression) : base(propertyExpression)
        {
        }

        #endregion
    }
}
