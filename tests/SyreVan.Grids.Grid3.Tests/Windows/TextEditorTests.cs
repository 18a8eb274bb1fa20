/*
 * Checks that the advanced text editor, opened from an insert-text command's parameters, works on
 * a copy of the text. OK writes the edited text back to the command, while closing the window
 * through the window manager drops the edit. The editor is opened twice. The second wait asks for
 * a window other than the first, so the closed editor cannot be picked up again.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class TextEditorTests
    {
        [Fact]
        public async Task TheTextEditorWritesTheCommandsTextOnOkAndLeavesItWhenClosed()
        {
            var (window, parameters, sidebar) = await ProgramWindows.EditNewCommandAsync("Text editor", new Command(InsertTextCommandDefinition.Instance));
            using var _ = window;
            using var __ = sidebar;
            var write = (InsertTextCommandParametersViewModel)parameters;

            ProgramWindows.Button(write, "Advanced edit").Command.Execute(null);
            var editor = await ProgramWindows.WaitForAsync<TextEditorWindowViewModel>();
            var tab = (TextEditorTabViewModel)editor.Tabs.Items.Single();
            // No item is selected while the editor is empty; the assert after setting the text
            // shows that giving it text selects one.
            Assert.Null(tab.SelectedItem);
            tab.TextEditing.Text = TextBase.FromString("good morning");
            Assert.NotNull(tab.SelectedItem);
            editor.OkCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => write.Text.Text == "good morning", "the command's text was not written");

            ProgramWindows.Button(write, "Advanced edit").Command.Execute(null);
            // The predicate excludes the earlier editor, whose view model may still match the
            // type.
            editor = await ProgramWindows.WaitForAsync<TextEditorWindowViewModel>(w => w != editor);
            tab = (TextEditorTabViewModel)editor.Tabs.Items.Single();
            // The reopened editor starts from the text that OK wrote back.
            Assert.Equal("good morning", tab.TextEditing.Text.Text);
            tab.TextEditing.Text = TextBase.FromString("good night");
            await WindowManager.CloseAsync(editor);
            await ProgramWindows.WaitForClosedAsync(editor);
            // The text on the command is still the OK'd value, so closing did not write "good
            // night".
            Assert.Equal("good morning", write.Text.Text);
        }
    }
}
