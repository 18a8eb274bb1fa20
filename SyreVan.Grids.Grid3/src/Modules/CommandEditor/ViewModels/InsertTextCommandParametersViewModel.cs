/*
 * Edits the text an insert-text command writes, along with its grammar settings, and keeps that
 * text tied to the cell caption when asked. The constructor decides whether the text follows the
 * cell label, working it out when the stored setting is Automatic. It then adds a checkbox, a
 * symbol text editor, a plain text editor and an advanced-edit button, and assigns
 * ShowInCellLabel, which chooses the visible text editor. Edit actions from the editors are
 * wrapped in ProgrammaticCaptionEditActionGroup with one static DisablingTokenSource. While that
 * token is enabled, caption changes on the selected cell rewrite Text, but only for the first
 * command that sets the caption programmatically.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Translation;
using ShowInCellLabelSetting = SyreVan.Grids.Storage.PlugIns.Framework.Workspace.ShowInCellLabel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class InsertTextCommandParametersViewModel : CommandParametersViewModel
{
    /// <summary>
    /// Only one of these two editors is visible at a time; SetControlVisibility switches between
    /// them.
    /// </summary>
    private readonly CommandParameterViewModel _symbolTextEditor;
    private readonly CommandParameterViewModel _plainTextEditor;

    public TextBase Text
    {
        get { return GrammarCommandDefinition.GetText(Command.Model.Parameters); }
        set
        {
            GrammarCommandDefinition.SetText(Command.Model.Parameters, value);
            NotifyOfPropertyChange(() => Text);
        }
    }

    /// <summary>
    /// The setter rebuilds a TextBase through GetTextBase, so setting plain text can attach a
    /// symbol.
    /// </summary>
    [DependsOn(nameof(Text))]
    public string PlainText
    {
        get { return Text.Text; }
        set { Text = GetTextBase(value); }
    }

    /// <summary>
    /// Null when no cell is selected or its caption content is not an editable-image view model.
    /// </summary>
    private ICellEditableImageContentViewModel CellSymbolSource => Command.EditingContext.CommandListCell?.Content.CaptionAndImageContent as ICellEditableImageContentViewModel;

    /// <summary>
    /// When symbolising is on and the cell has an editable image, uses the best predicted symbol of
    /// the current Text, not of plainText, and falls back to the cell's image symbol. Otherwise the
    /// text gets no symbol.
    /// </summary>
    private TextBase GetTextBase(string plainText)
    {
        ISymbol symbol;
        if (Command.EditingContext.TextProcessor.TextProcessorOptions.Symbolise && CellSymbolSource != null)
            symbol = Text.GetBestSymbol(Command.EditingContext.TextProcessor.Predictor) ?? CellSymbolSource.ImageSymbol;
        else
            symbol = null;

        return DocumentController.CreateTextBase(plainText, symbol);
    }

    /// <summary>
    /// These grammar properties raise no change notification; the advanced editor's actions write
    /// them.
    /// </summary>
    private PartOfSpeech PartOfSpeech
    {
        get { return GrammarCommandDefinition.GetPartOfSpeech(Command.Model.Parameters); }
        set { GrammarCommandDefinition.SetPartOfSpeech(Command.Model.Parameters, value); }
    }

    private string Person
    {
        get { return GrammarCommandDefinition.GetPerson(Command.Model.Parameters); }
        set { GrammarCommandDefinition.SetPerson(Command.Model.Parameters, value); }
    }

    private string Number
    {
        get { return GrammarCommandDefinition.GetNumber(Command.Model.Parameters); }
        set { GrammarCommandDefinition.SetNumber(Command.Model.Parameters, value); }
    }

    private string Gender
    {
        get { return GrammarCommandDefinition.GetGender(Command.Model.Parameters); }
        set { GrammarCommandDefinition.SetGender(Command.Model.Parameters, value); }
    }

    /// <summary>
    /// True only for SameAsCellLabel. The setter stores SameAsCellLabel or DifferentToCellLabel,
    /// never Automatic, and then updates editor visibility.
    /// </summary>
    public bool ShowInCellLabel
    {
        get { return InsertTextCommandDefinition.GetShowInCellLabel(Command.Model.Parameters, false) == ShowInCellLabelSetting.SameAsCellLabel; }
        set
        {
            InsertTextCommandDefinition.SetShowInCellLabel(Command.Model.Parameters, value ? ShowInCellLabelSetting.SameAsCellLabel : ShowInCellLabelSetting.DifferentToCellLabel);
            SetControlVisibility();
        }
    }

    /// <summary>
    /// Following the cell label shows the plain text box; otherwise the symbol text box is shown.
    /// </summary>
    private void SetControlVisibility()
    {
        if (ShowInCellLabel)
        {
            _symbolTextEditor.IsVisible = false;
            _plainTextEditor.IsVisible = true;
        }
        else
        {
            _plainTextEditor.IsVisible = false;
            _symbolTextEditor.IsVisible = true;
        }
    }

    [DependsOn(nameof(Text))]
    public override string Summary
    {
        get { return string.Format(StringTranslator.T("Write '{0}'", "Workspace"), Text.Text.Truncate(20)); }
    }

    /// <summary>
    /// Shows the text editor window and waits for it to close. A null result leaves everything
    /// unchanged. Symbols are offered only when settings allow them and the text is not tied to the
    /// cell label.
    /// </summary>
    private async void OpenPopoutEditor()
    {
        var locale = Command.EditingContext.Locale;
        var gridEditor = Command.EditingContext.GridEditor;
        var editingContext = Command.EditingContext.GridEditingContext;
        using (var textEditor = new TextEditorWindowViewModel(Text, PartOfSpeech, Person, Number, Gender, editingContext, locale, editingContext.Settings.ShowSymbols && !ShowInCellLabel))
        {
            await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowBrowserWindow(textEditor, Command.EditingContext.ParentClosable);
            var result = (TextEditorResult)textEditor.DialogResult;
            if (result != null)
            {
                // All five settings go into one action group so they apply and undo together;
                // unlike the editors' wrapper, it passes no token source.
                editingContext.DoAction(new ProgrammaticCaptionEditActionGroup(new GridEditAction[]
                    {
                        new ChangeSettingAction<TextBase>(() => Text, t => Text = t, result.Model.Text, Enumerable.Empty<string>()),
                        new ChangeSettingAction<PartOfSpeech>(() => PartOfSpeech, p => PartOfSpeech = p, result.Model.PartOfSpeech, Enumerable.Empty<string>()),
                        new ChangeSettingAction<string>(() => Person, p => Person = p, result.Model.Person, Enumerable.Empty<string>()),
                        new ChangeSettingAction<string>(() => Number, p => Number = p, result.Model.Number, Enumerable.Empty<string>()),
                        new ChangeSettingAction<string>(() => Gender, p => Gender = p, result.Model.Gender, Enumerable.Empty<string>()),
                    }, null));
            }
        }
    }

    /// <summary>
    /// Only the first command whose definition sets the caption programmatically counts as this
    /// cell's caption source.
    /// </summary>
    private bool IsCaptionSourceForCell => Command.Model == Command.EditingContext.Commands.FirstOrDefault(c => c.CommandDefinition.SetsCaptionProgrammatically(c.Parameters));

    private void HandleCaptionChange(ICellCaptionAndImageContentViewModel captionAndImageContent)
    {
        // Regenerates Text from the new caption using the current part of speech, but only while
        // the shared token is enabled.
        if (_programmaticEditDisablingTokenSource.IsEnabled && IsCaptionSourceForCell)
            Text = InsertTextCommandHelper.CreateTextBase(captionAndImageContent, PartOfSpeech, Command.EditingContext.TextProcessor.TextProcessorOptions.Symbolise);
    }

    public InsertTextCommandParametersViewModel(CommandViewModel command) : base(command)
    {
        var showInCellLabel = InsertTextCommandDefinition.GetShowInCellLabel(command.Model.Parameters, false);

        var selectedCell = command.EditingContext.CommandListCell;
        if (selectedCell == null)
        {
            // With no selected cell, the text never follows a label, and no checkbox or caption
            // subscription is added.
            showInCellLabel = ShowInCellLabelSetting.DifferentToCellLabel;
        }
        else
        {
            AddDisposableEventHandler(e => selectedCell.CaptionChanged += e, e => selectedCell.CaptionChanged -= e,
                (_, _) => HandleCaptionChange(selectedCell.Content.CaptionAndImageContent));
            if (showInCellLabel == ShowInCellLabelSetting.Automatic)
            {
                // Non-grammar, Other and Undefined parts of speech follow the cell label by
                // default.
                var isSameAsCell = PartOfSpeech switch
                {
                    PartOfSpeech.NotAGrammarWord => true,
                    PartOfSpeech.Other => true,
                    PartOfSpeech.Undefined => true,
                    _ => false,
                };

                // Otherwise the text follows the label only if the trimmed text equals the caption
                // and, when symbolising, the cell's image symbol matches the text's best symbol.
                // For example, " Hello " with caption "Hello" and symbolising off counts as the
                // same.
                if (!isSameAsCell && PlainText.Trim() == selectedCell.Content.CaptionAndImageContent.Caption &&
                    (!Command.EditingContext.TextProcessor.TextProcessorOptions.Symbolise || NullableComparer.AreEqual(CellSymbolSource?.ImageSymbol,
                         Text.GetBestSymbol(Command.EditingContext.TextProcessor.Predictor), (a, b) => a.ContentEquals(b))))
                {
                    isSameAsCell = true;
                }

                showInCellLabel = isSameAsCell ? ShowInCellLabelSetting.SameAsCellLabel : ShowInCellLabelSetting.DifferentToCellLabel;
            }

            var showInCellEditor = AddItem(new CheckBoxCommandParameterEditorViewModel(() => ShowInCellLabel), StringTranslator.T("Same as cell label", "Workspace"), 0);
            // Toggling the checkbox also resets Text from PlainText, inside the same edit action.
            AddDisposableEventHandler<EventHandler<EditActionCreatedEventArgs>>(e => showInCellEditor.Editor.EditActionCreated += e, e => showInCellEditor.Editor.EditActionCreated -= e,
                OnShowInCellEditActionCreated);
        }

        _symbolTextEditor = AddItem(new SymbolTextBoxCommandParameterEditorViewModel(() => Text, Command.EditingContext.TextProcessor), 1);

        AddDisposableEventHandler<EventHandler<EditActionCreatedEventArgs>>(e => _symbolTextEditor.Editor.EditActionCreated += e, e => _symbolTextEditor.Editor.EditActionCreated -= e,
            OnCaptionEditActionCreated);

        _plainTextEditor = AddItem(new TextBoxCommandParameterEditorViewModel(() => PlainText) {AcceptsReturn = true}, 1);
        AddDisposableEventHandler<EventHandler<EditActionCreatedEventArgs>>(e => _plainTextEditor.Editor.EditActionCreated += e, e => _plainTextEditor.Editor.EditActionCreated -= e,
            OnCaptionEditActionCreated);

        AddItem(new ButtonCommandParameterEditorViewModel(OpenPopoutEditor, StringTranslator.T("Advanced edit", "Workspace"), ButtonCommandParameterEditorViewModel.ButtonIcons.Edit), 2);

        // Assigning through the setter saves the resolved setting in place of Automatic. It must
        // come after both text editors exist, because SetControlVisibility dereferences them.
        ShowInCellLabel = showInCellLabel == ShowInCellLabelSetting.SameAsCellLabel;
    }

    private void OnCaptionEditActionCreated(object sender, EditActionCreatedEventArgs e)
    {
        // Replaces the editor's action with a group tied to the shared token, so it counts as a
        // programmatic caption edit.
        e.EditAction = new ProgrammaticCaptionEditActionGroup(new EditAction<IGridViewModel>[] { e.EditAction }, _programmaticEditDisablingTokenSource);
    }

    private void OnShowInCellEditActionCreated(object sender, EditActionCreatedEventArgs e)
    {
        // The Text reset is added before the checkbox action, and the whole group is then wrapped
        // like any caption edit.
        var editAction = new GridEditActionGroup();
        editAction.Add(new ChangeSettingAction<TextBase>(() => Text, t => Text = t, GetTextBase(PlainText), Enumerable.Empty<string>()));
        editAction.Add(e.EditAction);
        e.EditAction = editAction;

        OnCaptionEditActionCreated(sender, e);
    }

    /// <summary>
    /// Static, so every instance shares the same token.
    /// </summary>
    private static readonly DisablingTokenSource _programmaticEditDisablingTokenSource = new();
}
