/*
 * Contract for a support process watcher that raises property changes and exposes Credentials and
 * IsRunning; Stop takes a FormViewModel.
 */
using SyreVan.ComponentModel;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.Models
{
    public interface ILorladexSupportProcessWatcher : INotifyPropertyChanged
    {
        string Credentials { get; }
        bool IsRunning { get; }
        bool IsOurSupportProcess();
        void RefreshText();
        void Start();
        void Stop(FormViewModel form);
    }
}
