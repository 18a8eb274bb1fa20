/*
 * Workspace cell for the dialler that creates and disposes its own PhoneViewModel over the
 * plug-in, separate from the plug-in's shared Phone. It forwards text input to the plug-in and
 * ignores it when there is no plug-in. The automation name is the view model's Number, so during a
 * call it may be a contact caption.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhoneWorkspaceCellViewModel : WorkspaceCellContentViewModel, ITextInputHandler
    {
        #region Properties

        public PhoneViewModel Phone => _phone;

        #endregion Properties

        #region Fields

        private readonly PhonePlugIn _plugIn;
        private readonly PhoneViewModel _phone;

        #endregion Fields

        #region Constructors

        public PhoneWorkspaceCellViewModel(PhonePlugIn plugIn, Framework.WorkspaceFabricationParameters parameters)
            : base("Phone", parameters.Activation, parameters.Content, parameters.Style)
        {
            _plugIn = plugIn;
            _phone = AddDisposable(new PhoneViewModel(_plugIn));
        }

        #endregion Constructors

        public void OnTextInput(string text)
        {
            if (_plugIn != null)
            {
                _plugIn.OnTextInput(text);
            }
        }

        public override string AutomationName => Phone.Number;
    }
}
