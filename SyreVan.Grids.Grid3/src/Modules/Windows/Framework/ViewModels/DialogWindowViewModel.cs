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

        /// <summary>Whether the user gave an answer (a window closed by its close box has none).</summary>
        public bool IsChosen { get; private set; }

        public Task<bool> ChooseAsync(T value)
        {
            IsChosen = true;
            return RequestCloseWindow(value);
        }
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

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    using SyreVan.Grids.Grid3.Framework.UI;

    /// <summary>A message box: its message, its buttons and, where it asks for text, a text box.</summary>
    public class MessageBoxViewModel : DialogWindowViewModel<PlatformMessageBoxResult>
    {
        public MessageBoxViewModel(string title, string message, PlatformMessageBoxButton buttons, PlatformMessageBoxResult defaultResult, bool hasTextBox = false, string text = null, string placeholder = null, bool isPassword = false)
            : base(title, defaultResult)
        {
            Message = message;
            Buttons = buttons;
            HasTextBox = hasTextBox;
            Text = text;
            Placeholder = placeholder;
            IsPassword = isPassword;
        }

        public string Message { get; }

        public PlatformMessageBoxButton Buttons { get; }

        public bool HasTextBox { get; }

        public string Text { get; set; }

        public string Placeholder { get; }

        public bool IsPassword { get; }

        /// <summary>The answer of a box closed without pressing a button: cancel where it can be cancelled, else no, else OK.</summary>
        public PlatformMessageBoxResult ClosedResult => Buttons switch
        {
            PlatformMessageBoxButton.OK => PlatformMessageBoxResult.OK,
            PlatformMessageBoxButton.YesNo => PlatformMessageBoxResult.No,
            _ => PlatformMessageBoxResult.Cancel,
        };
    }
}
