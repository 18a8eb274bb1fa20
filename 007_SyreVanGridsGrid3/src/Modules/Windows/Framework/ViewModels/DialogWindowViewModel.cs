using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    /// <summary>A window whose content only its view draws (the system's file and colour dialogs, the picture editor's canvas).</summary>
    public interface IDialogWindow
    {
        string Title { get; }
    }

    /// <summary>
    /// Such a window: it holds what it was opened with and closes with the value the user gives it
    /// (<see cref="ChooseAsync"/>), or with none when cancelled.
    /// </summary>
    public class DialogWindowViewModel<T> : DialogViewModelBase<T>, IDialogWindow
    {
        public DialogWindowViewModel(string title, T initialValue)
        {
            Title = title;
            InitialValue = initialValue;
        }

        public string Title { get; }

        public T InitialValue { get; }

        public Task<bool> ChooseAsync(T value) => RequestCloseWindow(value);
    }

    /// <summary>The system's dialog for a file to open or save: it closes with the chosen path.</summary>
    public class FileDialogViewModel : DialogWindowViewModel<string>
    {
        public FileDialogViewModel(string title, IEnumerable<FileExtensionInfo> fileExtensions, string defaultPath, bool isSave)
            : base(title, defaultPath)
        {
            FileExtensions = fileExtensions?.ToList() ?? new List<FileExtensionInfo>();
            IsSave = isSave;
        }

        public IReadOnlyList<FileExtensionInfo> FileExtensions { get; }

        public bool IsSave { get; }
    }
}
