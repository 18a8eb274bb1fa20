/*
 * List item for one remote editor. The display text is fixed when the item is built and adds a
 * translated "(pending)" marker for pending editors, while Email keeps the bare username used to
 * match and delete entries.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    using Storage.Synchronisation.OnlineGrids;
    using Translation;

    public class RemoteEditorViewModel :
        TextItemViewModel
    {
        private string? _email;

        public string? Email 
        {
            get => _email;
            set
            {
                _email = value;
                NotifyOfPropertyChange(nameof(Email));
            }
        }

        public RemoteEditorViewModel(OnlineGridsRemoteEditor remoteEditor)
            : base(GetDisplayName(remoteEditor))
        {
            Email = remoteEditor.Username;
        }

        private static string GetDisplayName(OnlineGridsRemoteEditor remoteEditor)
        {
            if (remoteEditor.Status == OnlineGridsRemoteEditorStatus.Pending)
            {
                return string.Format(StringTranslator.T("{0} (pending)"), remoteEditor.Username);
            }
            return remoteEditor.Username!;
        }
    }
}
