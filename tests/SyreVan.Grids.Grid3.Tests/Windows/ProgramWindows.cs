using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    /// <summary>The windows the started program's window manager holds open, as the user sees and answers them.</summary>
    internal static class ProgramWindows
    {
        public static WindowManager Manager
        {
            get
            {
                _ = ProgramFixture.Root;
                return (WindowManager)ServiceContainer.GlobalInstance.GetService<IWindowManager>();
            }
        }

        /// <summary>The program's main window in the Grid Editor over a grid set of the user's.</summary>
        public static async Task<(GridWindowViewModel Window, GridEditorViewModelBase Editor)> OpenEditorAsync(string gridSet = "Sample.gridset")
        {
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(gridSet));
            var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Editor);
            return (window, (GridEditorViewModelBase)window.ActiveView);
        }

        public const string GridSetSettings = "<GridSetSettings><StartGrid>Start</StartGrid><GridSetFileFormatVersion>1</GridSetFileFormatVersion></GridSetSettings>";

        /// <summary>A grid of 3 columns and 2 rows with the cells given: column, row, caption and the commands' XML.</summary>
        public static string Grid(params (int X, int Y, string Caption, string Commands)[] cells)
        {
            var xml = string.Concat(cells.Select(c => $"<Cell X=\"{c.X}\" Y=\"{c.Y}\"><Content><Commands>{c.Commands}</Commands><CaptionAndImage><Caption>{c.Caption}</Caption></CaptionAndImage></Content></Cell>"));
            return "<Grid><ColumnDefinitions><ColumnDefinition /><ColumnDefinition /><ColumnDefinition /></ColumnDefinitions>"
                + "<RowDefinitions><RowDefinition /><RowDefinition /></RowDefinitions><Cells>" + xml + "</Cells></Grid>";
        }

        /// <summary>
        /// The editor over a new grid set of the name, whose cell Hello is given the command, and that command's parameters
        /// in the editor's command sidebar (dispose the sidebar, then the window).
        /// </summary>
        public static async Task<(GridWindowViewModel Window, CommandParametersViewModel Parameters, IDisposable Sidebar)> EditNewCommandAsync(string gridSet, Command command)
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync(gridSet);
            var commands = ((IEditableCellCommandsContentViewModel)hello.Content.CommandsContent).CommandsForEdit;
            editor.EditingContext.DoAction(new AddCellCommandAction(commands, command));
            var context = new CommandEditingContext(editor, commands, CommandListOwners.CreateSingleNonEmptyCellCommandListOwner(hello), window);
            var sidebar = new CommandSidebarViewModel(context, "Commands", _ => Task.FromResult(new GridEditActionGroup()));
            return (window, sidebar.Items.Single().Parameters, sidebar);
        }

        /// <summary>The button of a command's parameters with this caption.</summary>
        public static ButtonCommandParameterEditorViewModel Button(CommandParametersViewModel parameters, string caption) =>
            parameters.Items.Select(i => i.Editor).OfType<ButtonCommandParameterEditorViewModel>().Single(b => b.Caption == caption);

        /// <summary>The program's main window over a grid set, in the view given.</summary>
        public static async Task<GridWindowViewModel> OpenAsync(string gridSet, ActiveViewType view)
        {
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(gridSet));
            var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(view);
            return window;
        }

        /// <summary>Waits until a window of the type (and matching) is open.</summary>
        public static async Task<T> WaitForAsync<T>(Func<T, bool> match = null) where T : ClosableViewModelBase
        {
            for (var waited = TimeSpan.Zero; waited < TimeSpan.FromSeconds(20); waited += TimeSpan.FromMilliseconds(20))
            {
                var window = Manager.OpenWindows.Select(w => w.ViewModel).OfType<T>().LastOrDefault(w => match == null || match(w));
                if (window != null)
                    return window;
                await Task.Delay(20);
            }
            throw new TimeoutException($"No {typeof(T).Name} opened. Open: {string.Join(", ", Manager.OpenWindows.Select(w => w.Title))}{Environment.NewLine}{Editing.ProgramFixture.Log}");
        }

        /// <summary>Waits until the window has closed.</summary>
        public static async Task WaitForClosedAsync(ClosableViewModelBase window)
        {
            for (var waited = TimeSpan.Zero; waited < TimeSpan.FromSeconds(20); waited += TimeSpan.FromMilliseconds(20))
            {
                if (Manager.OpenWindows.All(w => w.ViewModel != window))
                    return;
                await Task.Delay(20);
            }
            throw new TimeoutException($"The window did not close. Open: {string.Join(", ", Manager.OpenWindows.Select(w => w.Title + (w.ViewModel is MessageBoxViewModel b ? " [" + b.Message + "]" : "")))}{Environment.NewLine}{Editing.ProgramFixture.Log}");
        }

        /// <summary>
        /// Closes the window as its close box does and waits until the window is disposed (a settings window closed
        /// without OK puts the user's settings back then).
        /// </summary>
        public static async Task CloseAndWaitForDisposeAsync(ClosableViewModelBase window)
        {
            var disposed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            window.AddDisposeAction(() => disposed.TrySetResult());
            await WindowManager.CloseAsync(window);
            await disposed.Task.WaitAsync(TimeSpan.FromSeconds(20));
        }

        /// <summary>Answers the next message box (the one saying the message given) with the button given, and hands back what it said.</summary>
        public static async Task<MessageBoxViewModel> AnswerAsync(PlatformMessageBoxResult answer, string text = null, string saying = null)
        {
            var box = await WaitForAsync<MessageBoxViewModel>(b => !b.IsChosen && (saying == null || b.Message.Contains(saying)));
            if (text != null)
                box.Text = text;
            await box.ChooseAsync(answer);
            return box;
        }

        /// <summary>Waits until the condition holds (results that fill in on other threads).</summary>
        public static async Task WaitUntilAsync(Func<bool> condition, string what)
        {
            for (var waited = TimeSpan.Zero; waited < TimeSpan.FromSeconds(20); waited += TimeSpan.FromMilliseconds(20))
            {
                if (condition())
                    return;
                await Task.Delay(20);
            }
            throw new TimeoutException(what + Environment.NewLine + Editing.ProgramFixture.Log);
        }
    }
}
