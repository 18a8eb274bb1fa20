/*
 * Address-bar plug-in that mirrors the browser's URL into a symbol text box and navigates when an
 * address is entered or Go To Address runs. It also offers search suggestions for the typed text.
 * It relies on the WebBrowserPlugIn that AllPlugInsLoaded looks up, so navigation and suggestions
 * need that call to have run first. Each text change starts a suggestion request, and its result
 * raises a base text-changed event without asking again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.PageSettingsPlugInStates;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Threading;
using SyreVan.ComponentModel;
using SyreVan.Services;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress
{
	public class WebAddressPlugIn :
		SymbolWorkspacePlugIn<WebAddressWorkspaceCore>
	{
		WebBrowserPlugIn _webBrowserPlugIn;

		readonly SearchSuggestionsService _searchSuggestionsService;
		IEnumerable<TextBase> _suggestions;

		protected override AutomaticCapitalisation AutomaticCapitalisation
		{
			get { return AutomaticCapitalisation.Off; }
		}

		protected override bool _canSpeakAsYouType
		{
			get { return false; }
		}

		public WebAddressPlugIn (WebAddressPlugInDefinition definition, GridViewer gridViewer, WebAddressPlugInState plugInState)
			: base (definition, gridViewer)
		{
			// State is optional, and null leaves the defaults.
			plugInState?.ApplyTo(this);

			_searchSuggestionsService = new SearchSuggestionsService();
		}

		public override IEnumerable<TextBase> GetSuggestions (int maxSuggestions, IEnumerable<string> except, bool alwaysKeepFirstSuggestion, IEqualityComparer<string> comparer)
		{
			// Returns the latest suggestions whatever the arguments, or none before the first
			// result arrives.
			return _suggestions ?? Enumerable.Empty<TextBase>();
		}

		public override void AllPlugInsLoaded (IPlugInManager plugInManager)
		{
			_webBrowserPlugIn = plugInManager.GetPlugIn<WebBrowserPlugIn> ();

			// Subscription and removal are registered as a pair, so the URL handler can later be
			// detached from the browser plug-in.
			AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<string>>>(
				handler =>
				{
					_webBrowserPlugIn.UrlChanged += handler;
				},
				handler =>
				{
					_webBrowserPlugIn.UrlChanged -= handler;
				},
				HandleBrowserUrlChanged);
		}

		protected override WebAddressWorkspaceCore CreateCore ()
		{
			var result = base.CreateCore();
			result.AddressEntered += HandleAddressEntered;

			return result;
		}

		void HandleBrowserUrlChanged(object sender, ValueChangedEventArgs<string> e)
		{
			// Null and about: URLs, such as about:blank, show as an empty box.
			var url = e.NewValue == null || e.NewValue.StartsWith ("about:") ? string.Empty : e.NewValue;
			Task.Run(() =>
			{
				Core.SymbolTextBox.Document = DocumentController.CreateDocument(url);

				RaiseTextChanged();
			});
		}

		internal void GoToAddress ()
		{
			_webBrowserPlugIn.NavigateTo (Core.SymbolTextBox.Document.Text);
		}

		void HandleAddressEntered (object sender, ValueEventArgs<string> e)
		{
			_webBrowserPlugIn.NavigateTo (e.Value);
		}

		internal override void RaiseTextChanged()
		{
			base.RaiseTextChanged();

			// After the base event, asks for suggestions for the new text.
			UpdateSearchSuggestions(GetText().Text);
		}

		internal void UpdateSearchSuggestions (string text)
		{
			var languageCode = _webBrowserPlugIn.GridViewer.GridSet.Locale.Name;
			_searchSuggestionsService.UpdateSuggestions(
				text, 
				languageCode, 
				suggestions => 
				{
					ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
						() =>
						{
							// Stored lazily: the conversion to TextBase runs each time the
							// sequence is enumerated.
							_suggestions = suggestions.Select(TextBase.FromString);
							Task.Run(() =>
							{
								// Calls base rather than this override, so refreshed suggestions
								// don't start another request.
								base.RaiseTextChanged();
							});
						},
						false,
						InvokePriority.Low);
				});
		}

		protected override IWorkspacePlugInState CreatePlugInState ()
		{
			return new WebAddressPlugInState ();
		}
	}
}
