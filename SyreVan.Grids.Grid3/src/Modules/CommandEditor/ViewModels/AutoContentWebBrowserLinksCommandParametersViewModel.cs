/*
 * Presents the editor rows for a web-browser-links auto content command and keeps them in step
 * with the grid's chosen links source. The links source and JavaScript query are read from and
 * written to the grid model, not the command's parameters. The constructor builds a source
 * selector and, depending on the platform, either a single browse button or a label plus a Browse
 * button for the query. After construction, a handler on LinksSource adds or removes those query
 * rows as the source moves to or from JavaScript. Browse opens a modal picker and applies the
 * chosen preset through the grid editor's editing context, so the change can be undone.
 */
namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	using SyreVan.ComponentModel;
	using SyreVan.Common;
	using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
	using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
	using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
	using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
	using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
	using SyreVan.Grids.Storage.Grid3.Grids;
	using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
	using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services;
	using SyreVan.Grids.Storage;
	using SyreVan.Settings;
	using SyreVan.Services;
	using SyreVan.Translation;
	using System;
	using System.Linq;
	using System.Linq.Expressions;


    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces",
        Justification = "Class naming conventions dictate they should be this way")]
    public class AutoContentWebBrowserLinksCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// The label and this button are created only on non-iPad platforms, and the iOS button
        /// only on iPad, so the fields for the other platform stay null; they are kept so
        /// OnLinksSourceChanged can re-add or remove the same instances.
        /// </summary>
        private readonly CommandParameterViewModel _editJavaScriptQueryParameterLabelViewModel;
        private readonly CommandParameterViewModel _editJavaScriptQueryParameterViewModel;
        private readonly CommandParameterViewModel _iosEditJavaScriptQueryParameterViewModel;


        /// <summary>
        /// Marked as depending on JavaScriptQuery and shown by the label row, so it reflects the
        /// query id passed through AccessibleAppsCommand.GetTranslatedId.
        /// </summary>
        [DependsOn(nameof(JavaScriptQuery))]
        public string TranslatedJavaScriptQuery => AccessibleAppsCommand.GetTranslatedId(JavaScriptQuery);


        /// <summary>
        /// Stored on the grid model, so the value applies to the whole grid rather than to this one
        /// command; the setter raises change notification so bound rows refresh.
        /// </summary>
        public string JavaScriptQuery
        {
            get
            {
                return this.Command.EditingContext.GridEditor.Grid.Model.Grid.WebBrowserLinksJavaScriptQuery;
            }
            set
            {
                this.Command.EditingContext.GridEditor.Grid.Model.Grid.WebBrowserLinksJavaScriptQuery = value;
                this.NotifyOfPropertyChange("JavaScriptQuery");
            }
        }


        /// <summary>
        /// Also lives on the grid model; changes to it drive OnLinksSourceChanged through the
        /// handler registered in the constructor.
        /// </summary>
        public WebBrowserLinksSource LinksSource
        {
            get
            {
                return this.Command.EditingContext.GridEditor.Grid.Model.Grid.WebBrowserLinksSource;
            }
            set
            {
                this.Command.EditingContext.GridEditor.Grid.Model.Grid.WebBrowserLinksSource = value;
                this.NotifyOfPropertyChange("LinksSource");
            }
        }




		public AutoContentWebBrowserLinksCommandParametersViewModel(CommandViewModel command)
			: base(command)
        {
			var viewModel = this;

            AddItem(new WebBrowserLinksSourceCommandParameterEditorViewModel(() => LinksSource), 0);

            // On iPad one button does both jobs, with the translated query as its caption and a
            // separate label argument; elsewhere a text block shows the query and a Browse button
            // sits beside it.
            if (PlatformUtility.PlatformType == PlatformType.iPad)
            {
                _iosEditJavaScriptQueryParameterViewModel
                    = AddItem(new ButtonCommandParameterEditorViewModel(
                          () => Browse(
                            () => {
                                return JavaScriptQuery;
                            },
                            (js) => {
                                JavaScriptQuery = js;
                            }),
                      TranslatedJavaScriptQuery, 
                      ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), StringTranslator.T("Command", "Web Browser Accessible Websites"), 1);
            }
            else
            {
                   _editJavaScriptQueryParameterLabelViewModel   = AddItem(new TextBlockCommandParameterEditorViewModel(() => TranslatedJavaScriptQuery), 1);
                   _editJavaScriptQueryParameterViewModel
                        = AddItem(new ButtonCommandParameterEditorViewModel(
                              () => Browse(
                                    () => {
                                        return JavaScriptQuery;
                                    },
                                    (js) => {
                                        JavaScriptQuery = js;
                                    }),
                                  StringTranslator.T("Browse", "Web Browser Accessible Websites"), 
                                  ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), 2);
            }

            // Registering the handler last means it sees the query rows already built; it runs on
            // later LinksSource changes, including ones that come from undo.
            AddRemotelyUndoablePropertyChangedEventHandler(() => viewModel.LinksSource, OnLinksSourceChanged);
        }




        /// <summary>
        /// Shows the query rows only when the source is JavaScript, for example switching from
        /// JavaScript to another source removes the label and Browse button on desktop, or the
        /// single button on iPad.
        /// </summary>
        private void OnLinksSourceChanged(object sender, WebBrowserLinksSource e)
        {
            if (LinksSource == WebBrowserLinksSource.JavaScript)
            {
                // The Contains check stops a second copy being appended, and the platform checks
                // keep the null fields of the other platform out of Items.
                if (!Items.Contains(_editJavaScriptQueryParameterViewModel) &&
                     PlatformUtility.PlatformType != PlatformType.iPad)
                {
                    Items.Add(_editJavaScriptQueryParameterLabelViewModel);
                    Items.Add(_editJavaScriptQueryParameterViewModel);
                }
                else 
                    if (!Items.Contains(_iosEditJavaScriptQueryParameterViewModel) && 
                        PlatformUtility.PlatformType == PlatformType.iPad)
                    {
                        Items.Add(_iosEditJavaScriptQueryParameterViewModel);
                    }
            }
            else
            {
                // Removal mirrors the add branch, so label and button always leave together on
                // non-iPad platforms.
                if (Items.Contains(_editJavaScriptQueryParameterViewModel) && 
                    PlatformUtility.PlatformType != PlatformType.iPad)
                {
                    Items.Remove(_editJavaScriptQueryParameterLabelViewModel);
                    Items.Remove(_editJavaScriptQueryParameterViewModel);
                }
                else 
                    if (Items.Contains(_iosEditJavaScriptQueryParameterViewModel) && 
                        PlatformUtility.PlatformType == PlatformType.iPad)
                {
                    Items.Remove(_iosEditJavaScriptQueryParameterViewModel);
                }
            }
        }




        /// <summary>
        /// Returns void so it can be passed straight to a button as its click action; callers
        /// cannot await it. The getter and setter delegates let the same routine serve either
        /// button.
        /// </summary>
        protected async void Browse(Func<string> getValue, Action<string> setValue)
        {
            var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
            
            var createAccessibleWindowPickerTab = new Func<BrowserWindowViewModelBase, BrowserTabViewModelBase>(w =>
            {
                return new SelectJavaScriptCommandTabViewModel(w, 
                                                               StringTranslator.T("Select preset link", "Web Browser Accessible Websites"),
                                                               CommandType.LinkCommand);
            });

            // The window view model is disposed only after the modal dialog closes and its result
            // has been read.
            using (var browserWindowViewModel = new SingleTabBrowserWindowViewModel(createAccessibleWindowPickerTab))
            {
                /*
                 *  Show it as a modal dialog
                 */
                await windowManager.ShowSingleTabBrowserWindowAsync(browserWindowViewModel, 
                                                                    this.Command.EditingContext.GridEditor.Parent);


                /*
                 *  Did they hit the OK button?
                 */
                var accessibleAppResult = browserWindowViewModel.DialogResult as SearchResultViewModel<AccessibleAppsCommand>;
                // Cancelling leaves DialogResult as something other than a SearchResultViewModel,
                // so nothing is changed.
                if (accessibleAppResult != null)
                {
                    var commandViewModel = this.Command.EditingContext.GridEditor.EditingContext;
                    // Going through DoAction with a ChangeSettingAction makes the new query
                    // undoable; the setter delegate routes back through JavaScriptQuery, so
                    // notifications fire on both do and undo.
                    commandViewModel.DoAction(new ChangeSettingAction<string>(() => getValue(), 
                                                                              val => setValue(val),
                                                                              accessibleAppResult.Model.Id,
                                                                              Enumerable.Empty<string>()));
                }
            }
        }
    }
}
