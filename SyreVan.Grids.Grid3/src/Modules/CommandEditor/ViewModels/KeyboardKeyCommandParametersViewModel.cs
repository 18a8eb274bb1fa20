/*
 * Edits the key string that a keyboard command types. The text box is bound to Text, which reads
 * and writes the key string in the command's parameters. On desktop, a Capture button opens a
 * key-capture window and appends the captured key combination to the text box. Summary depends on
 * Text.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class KeyboardKeyCommandParametersViewModel : CommandParametersViewModel
{
    /// <summary>
    /// Kept so that Capture can append to the box after the window closes.
    /// </summary>
    private readonly TextBoxCommandParameterEditorViewModel _textEditor;

    public string Text
    {
        get => KeyboardKeyCommandDefinition.GetKeyString(Command.Model.Parameters);
        set
        {
            KeyboardKeyCommandDefinition.SetKeyString(Command.Model.Parameters, value);
            NotifyOfPropertyChange(nameof(Text));
        }
    }

    /// <summary>Initiate text capture</summary>
    private async void Capture()
    {
        var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
        // The capture window is created in KeyCombination mode and disposed when the block ends.
        using (var vm = windowManager.CreateKeyCaptureWindowViewModel(CaptureKeys.KeyCombination))
        {
            await windowManager.ShowSingleTabBrowserWindowAsync(vm, Command.Parent);

            var result = (SearchResultViewModel<string>?)vm.DialogResult;
            if (result != null)
            {
                // Appends rather than replaces, so several captures accumulate into one string.
                _textEditor.Value += result.Model;
            }
        }
    }

    /// <inheritdoc />
    [DependsOn(nameof(Text))]
    public override string Summary
    {
        // For example, a stored Text of "ctrl+c" gives "Type keys 'ctrl+c'".
        get { return string.Format(StringTranslator.T("Type keys '{0}'","Computer Control"), Text); }
    }

    public KeyboardKeyCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
        AddItem(_textEditor = new TextBoxCommandParameterEditorViewModel(() => Text), StringTranslator.T("Keys to press:","Computer Control"));

        // Capture is only offered on the desktop platform. Elsewhere, the keys can only be typed
        // into the text box.
        if (PlatformUtility.PlatformType == PlatformType.Desktop)
        {
            AddItem(new ButtonCommandParameterEditorViewModel(Capture, StringTranslator.T("Capture", "Computer Control"),
                ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions));
        }
    }
}
