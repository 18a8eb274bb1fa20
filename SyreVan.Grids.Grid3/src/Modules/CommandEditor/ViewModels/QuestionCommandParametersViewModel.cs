/*
 * Edits a question command: a message box with a title, a message, a set of buttons, an optional
 * style, and two command lists run for the yes (or OK) and no answers. Every property reads and
 * writes the command's parameter model through QuestionCommandDefinition. The no-commands items
 * are shown only for yes/no button sets, and changing Buttons refreshes that visibility. Editing a
 * list opens a pop-out commands editor on a separate collection. On OK, one undoable setting
 * change stores it; on cancel, the editing context is rolled back to its state before the editor
 * opened.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class QuestionCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// The Message setter truncates to this many characters; a 3000-character message is stored
        /// as its first 2500.
        /// </summary>
        private const int _maxMessageLength = 2500;

        /// <summary>
        /// These labels are used untranslated as tab titles, button text and list headers.
        /// </summary>
        private static readonly string _editCommandsText = "Edit Commands";
        private static readonly string _yesCommandsText = "Yes Commands";
        private static readonly string _noCommandsText = "No Commands";
        private static readonly string _okCommandsText = "Ok Commands";

        private readonly GridEditorViewModelBase _gridEditor;
        private readonly GridEditingContext _editingContext;
        private readonly CommandBrowserState _commandBrowserState;
        private readonly GridSetStyleViewModelCollection _gridSetStyleCollection;

        private readonly ButtonCommandParameterEditorViewModel _yesCommandsEditButton;
        private readonly ButtonCommandParameterEditorViewModel _noCommandsEditButton;
        private readonly TextBlockCommandParameterEditorViewModel _yesCommandsTextBlock;
        private readonly TextBlockCommandParameterEditorViewModel _noCommandsTextBlock;

        public QuestionCommandParametersViewModel( CommandViewModel command ) : base( command )
        {
            AddItem( new TextBoxCommandParameterEditorViewModel( () => Title ), "Title" );
            AddItem( new TextBoxCommandParameterEditorViewModel( () => Message ), "Message" );

            AddItem( new AccessibleMessageBoxButtonsCommandParameterEditorViewModel( () => Buttons ), "Buttons" );

            // The style picker exists only with a grid editor. Otherwise _gridSetStyleCollection
            // stays null and SelectedStyle reads null.
            if( command.EditingContext.GridEditor != null )
            {
                AddItem( new StyleComboBoxCommandParameterEditorViewModel( () => SelectedStyle, _gridSetStyleCollection = command.EditingContext.GridEditor.GridSetStyleCollection ), "Style" );
            }
            // The yes-list items are never hidden, because they serve both the Yes answer and the
            // OK answer.
            AddItem( _yesCommandsTextBlock = new TextBlockCommandParameterEditorViewModel( () => YesCommandNames ) );
            AddItem( _yesCommandsEditButton = new ButtonCommandParameterEditorViewModel( EditYesCommands, _editCommandsText, ButtonCommandParameterEditorViewModel.ButtonIcons.Edit ) );

            AddItem( _noCommandsTextBlock = new TextBlockCommandParameterEditorViewModel( () => NoCommandNames ) );
            AddItem( _noCommandsEditButton = new ButtonCommandParameterEditorViewModel( EditNoCommands, _editCommandsText, ButtonCommandParameterEditorViewModel.ButtonIcons.Edit ) );

            _gridEditor = Command.EditingContext.GridEditor;
            _editingContext = Command.EditingContext.GridEditingContext;
            // Without a grid editor, a private browser state is created and disposed with this
            // view model. Otherwise the grid editor's shared state is reused.
            _commandBrowserState = _gridEditor == null
                ? AddDisposable( new CommandBrowserState() )
                : _gridEditor.CommandBrowserState;

            // This must run after the no-list items exist, because it sets their visibility from
            // the current Buttons value.
            UpdateCommandParametersItems();
        }

        /// <summary>
        /// True only for YesNo and YesNoCancel. Other button sets use just the yes list, which is
        /// then labelled as OK commands.
        /// </summary>
        private bool YesOrNoButtonsEnabled => Buttons == AccessibleMessageBoxButtons.YesNo || Buttons == AccessibleMessageBoxButtons.YesNoCancel;

        private void UpdateCommandParametersItems()
        {
            _noCommandsTextBlock.IsVisible = _noCommandsEditButton.IsVisible = YesOrNoButtonsEnabled;
        }

        private string Message
        {
            get => QuestionCommandDefinition.GetMessage( Command.Model.Parameters );
            set
            {
                if( value.Length > _maxMessageLength )
                {
                    value = value.Substring( 0, _maxMessageLength );
                }

                QuestionCommandDefinition.SetMessage( Command.Model.Parameters, value );
            }
        }

        private string Title
        {
            get => QuestionCommandDefinition.GetTitle( Command.Model.Parameters );
            set => QuestionCommandDefinition.SetTitle( Command.Model.Parameters, value );
        }

        private GridSetStyleViewModel SelectedStyle
        {
            get
            {
                var key = QuestionCommandDefinition.GetStyleKey( Command.Model.Parameters );
                return _gridSetStyleCollection?.FirstOrDefault( s => s.Key == key );
            }
            set => QuestionCommandDefinition.SetStyleKey( Command.Model.Parameters, value.Key );
        }

        private AccessibleMessageBoxButtons Buttons
        {
            get => QuestionCommandDefinition.GetMessageBoxButtons( Command.Model.Parameters );
            set
            {
                QuestionCommandDefinition.SetMessageBoxButtons( Command.Model.Parameters, value );
                // Visibility of the no-list items is updated on every change of button set.
                // YesCommandNames depends on Buttons, so its header switches between Yes and Ok.
                UpdateCommandParametersItems();
                NotifyOfPropertyChange( () => Buttons );
            }
        }

        private async void EditYesCommands()
        {
            await EditCommands(
                () => YesCommands,
                c => YesCommands = c,
                YesOrNoButtonsEnabled ? _yesCommandsText : _okCommandsText );
        }

        private async void EditNoCommands()
        {
            await EditCommands(
                () => NoCommands,
                c => NoCommands = c,
                _noCommandsText );
        }

        private async Task EditCommands( Func<CommandCollection> getCmds, Action<CommandCollection> setCmds, string tabTitle )
        {
            // The current last action is remembered so a cancelled edit can undo everything done
            // inside the pop-out editor back to this point.
            var editAction = _editingContext.PeekLastAction();
            // The editor works on a new collection built from the stored list, so the parameters
            // stay unchanged until OK.
            var commands = new CommandCollection( getCmds() );
            // The window's parent is the grid editor's parent when a grid editor exists, and the
            // command's own parent otherwise.
            var parent = _gridEditor != null ? _gridEditor.Parent : Command.Parent;

            if( await PopoutCommandsEditorTabViewModel.ShowBrowserWindowViewModel( w => CreateCommandEditingContext( commands, w ), _commandBrowserState, parent, null, tabTitle ) )
            {
                // On OK, the edited list is applied as a single ChangeSettingAction through the
                // editing context. The action uses the getter and setter, so it can be undone as
                // one step.
                _editingContext.DoAction( new ChangeSettingAction<CommandCollection>( getCmds, setCmds, commands ) );
            }
            else
            {
                // On cancel, actions are undone one at a time until the remembered action is last
                // again. For example, if the editor added three actions, three undos run.
                while( _editingContext.PeekLastAction() != editAction )
                {
                    _editingContext.UndoLastAction();
                }
            }
        }

        [DependsOn( nameof( YesCommands ), nameof( Buttons ) )]
        public string YesCommandNames => ( YesOrNoButtonsEnabled ? _yesCommandsText : _okCommandsText ) + Environment.NewLine + ListCommandNames( YesCommands, Command.EditingContext );

        [DependsOn( nameof( NoCommands ) )]
        public string NoCommandNames => _noCommandsText + Environment.NewLine + ListCommandNames( NoCommands, Command.EditingContext );

        private CommandCollection YesCommands
        {
            // A missing list reads as an empty collection, so the editors and ListCommandNames
            // never get null.
            get => QuestionCommandDefinition.GetYesCommands( Command.Model.Parameters ) ?? new CommandCollection();
            set
            {
                QuestionCommandDefinition.SetYesCommands( Command.Model.Parameters, value );
                NotifyOfPropertyChange( () => YesCommands );
            }
        }

        private CommandCollection NoCommands
        {
            get => QuestionCommandDefinition.GetNoCommands( Command.Model.Parameters ) ?? new CommandCollection();
            set
            {
                QuestionCommandDefinition.SetNoCommands( Command.Model.Parameters, value );
                NotifyOfPropertyChange( () => NoCommands );
            }
        }

        /// <summary>
        /// With a grid editor, the context is built from that editor; otherwise from the current
        /// context's text processor and locale. Both mark the list as owned by an accessible
        /// message box command.
        /// </summary>
        private CommandEditingContext CreateCommandEditingContext( CommandCollection commands, BrowserWindowViewModelBase window )
        {
            if( _gridEditor != null )
            {
                return new CommandEditingContext( _gridEditor, commands, CommandListOwners.AccessibleMessageBoxCommand, window );
            }

            return new CommandEditingContext( Command.EditingContext.TextProcessor, Command.EditingContext.Locale, commands, CommandListOwners.AccessibleMessageBoxCommand, window );
        }

        /// <summary>
        /// An empty list gives a single " • No commands" line. Otherwise each summary becomes its
        /// own bulleted line; two commands A and B give " • A\n • B".
        /// </summary>
        private static string ListCommandNames( CommandCollection commands, CommandEditingContext editingContext )
        {
            if( commands.Any() == false )
            {
                return " • No commands";
            }

            return commands
                .Select( c => GetCommandSummary( c, editingContext ) )
                .Select( n => " • " + n )
                .Aggregate( ( c1, c2 ) => c1 + "\n" + c2 );
        }

        /// <summary>
        /// A temporary command view model and its parameters view model are created only to read
        /// Summary. Both are disposed as soon as it returns.
        /// </summary>
        private static string GetCommandSummary( Command command, CommandEditingContext editingContext )
        {
            using var cmd = new CommandViewModel( editingContext, command );
            using var vm = CommandParametersFactory.CreateViewModel( command.CommandDefinition, cmd );
            return vm.Summary;
        }
    }
}
