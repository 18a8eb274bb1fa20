/*
 * Provides a browser tab for editing a list of commands in a pop-out window. The constructor wires
 * a command sidebar, a command for adding a new command, and a single search-result item. It also
 * recomputes IsOKEnabled whenever the sidebar's commands change. ShowBrowserWindowViewModel builds
 * a single-tab window whose tab is created from that window through createContext. It attaches an
 * optional close-validation handler for the window's lifetime, shows the window through the window
 * manager and reports whether a dialog result was set.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class PopoutCommandsEditorTabViewModel : BrowserTabViewModelBase
    {
        /// <summary>
        /// Subscribes the handler to RequestClose and unsubscribes it on dispose, so validation
        /// lasts exactly as long as the using block. A null handler subscribes nothing.
        /// </summary>
        private class OnRequestCloseResultValidationHandler : DisposableBase
        {
            public OnRequestCloseResultValidationHandler( ClosableViewModelBase viewModel, AsyncCancelEventHandler handler )
            {
                if( handler != null )
                {
                    viewModel.RequestClose += handler;
                    AddDisposeAction( () => viewModel.RequestClose -= handler );
                }
            }
        }

        private readonly string _tabTitle;
        private readonly bool _acceptEmptyCommandList;
        private readonly CommandListOwner _commandListOwner;
        private readonly IHasAudioDescription _audioDescriptionItem;

        public ICommand AddNewCommandCommand { get; }

        public override bool CanScroll => false;

        /// <summary>
        /// An empty list can be confirmed only when acceptEmptyCommandList is set; otherwise at
        /// least one sidebar command is needed.
        /// </summary>
        public override bool IsOKEnabled => _acceptEmptyCommandList || CommandSidebar.Commands.Any();

        public bool ShowAudioDescription => _audioDescriptionItem != null;

        public CommandSidebarViewModel CommandSidebar { get; }

        /// <summary>
        /// The base receives the parent closable cast as a browser window, which is null when the
        /// parent is another type.
        /// </summary>
        public PopoutCommandsEditorTabViewModel( CommandEditingContext context, CommandBrowserState state, SearchResultViewModelBase defaultResult = null, bool acceptEmptyCommandList = true, string tabTitle = null ) : base( context.ParentClosable as BrowserWindowViewModelBase )
        {
            _tabTitle = tabTitle ?? StringTranslator.T( "Edit Commands", "Miscellaneous" );
            _commandListOwner = context.CommandListOwner;
            _acceptEmptyCommandList = acceptEmptyCommandList;
            // Audio description editing exists only when the default result implements
            // IHasAudioDescription; otherwise ShowAudioDescription is false and AudioDescription
            // reads null.
            _audioDescriptionItem = defaultResult as IHasAudioDescription;

            // The sidebar is disposed with the tab. Choosing a command in it opens the command
            // browser, which shares the given browser state.
            CommandSidebar = AddDisposable( new CommandSidebarViewModel( context, string.Empty, command => CreateSidebarViewModel.ShowCommandBrowser( context, state, command ) ) );
            AddNewCommandCommand = new RelayCommand( AddNewCommand );

            // Without a default result, an empty placeholder result is used, so the tab always has
            // one selected item.
            var tabItem = defaultResult ?? new SearchResultViewModel<ViewModelBase>( null, null );
            Items.Add( tabItem );
            SelectedItem = tabItem;

            // Each change to the sidebar's command collection re-raises IsOKEnabled; the handler
            // is removed when the tab is disposed.
            AddDisposableEventHandler( h => CommandSidebar.Commands.CollectionChanged += h, h => CommandSidebar.Commands.CollectionChanged -= h, ( s, e ) => NotifyOfPropertyChange( () => IsOKEnabled ) );
        }

        internal void AddNewCommand()
        {
            CommandSidebar.AddItem.Execute( null );
        }

        public override string Name
        {
            get
            {
                // The two known owners get fixed titles. Any other owner uses the caller's title,
                // which defaults to "Edit Commands".
                if( _commandListOwner == CommandListOwners.AutoRepeatCommand )
                {
                    return StringTranslator.T( "Repeated commands", "Command List Window" );
                }

                if( _commandListOwner == CommandListOwners.Grid )
                {
                    return StringTranslator.T( "Grid commands", "Command List Window" );
                }

                return _tabTitle;
            }
        }

        public string AudioDescription
        {
            get => _audioDescriptionItem?.AudioDescription;
            set
            {
                if( _audioDescriptionItem != null )
                {
                    _audioDescriptionItem.AudioDescription = value;
                }
                // The change is raised even when there is no item to write to.
                NotifyOfPropertyChange( () => AudioDescription );
            }
        }

        public static async Task<bool> ShowBrowserWindowViewModel( Func<BrowserWindowViewModelBase, CommandEditingContext> createContext, CommandBrowserState state, ClosableViewModelBase parent, SearchResultViewModelBase defaultResult = null, string title = null, AsyncCancelEventHandler resultValidation = null )
        {
            // acceptEmptyCommandList is always true here, so OK is allowed with an empty list.
            using( var viewModel = new SingleTabBrowserWindowViewModel( w => new PopoutCommandsEditorTabViewModel( createContext( w ), state, defaultResult, true, title ), "\\Resources\\WindowIcons\\edit.png", new Size?(), null ) )
            using( new OnRequestCloseResultValidationHandler( viewModel, resultValidation ) )
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync( viewModel, parent, 600 );
                // Any non-null DialogResult counts as accepted. The window view model and the
                // validation handler are both disposed once this returns.
                return viewModel.DialogResult != null;
            }
        }
    }
}
