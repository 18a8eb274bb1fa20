/*
 * Address-bar text core that reports the box's current text through AddressEntered when Enter is
 * pressed.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.PageSettingsPlugInStates;
using SyreVan.Text.TextProcessing;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress
{
	public class WebAddressWorkspaceCore :
		SymbolWorkspaceCore
	{
		public event EventHandler<ValueEventArgs<string>> AddressEntered;

		public WebAddressWorkspaceCore (TextProcessor textProcessor)
			: base (textProcessor)
		{
		}

		public override Action OnEnterKeyDown
		{
			get
			{
				// A new delegate is built on each read, and it reads the text at the moment Enter
				// fires.
				return () =>
				{
					AddressEntered?.Invoke(this, new ValueEventArgs<string>(SymbolTextBox.Document.Text));
				};
			}
		}

		/// <summary>
		/// Any settings change forces symbols and spell-check back off, and the base handler is not
		/// called.
		/// </summary>
		protected override void OnUserSettingsChanged(object sender, EventArgs e)
		{
			SymbolTextBox.ShowSymbols = false;
			SymbolTextBox.SpellCheck = false;
		}
	}
}
