/*
 * Abstract welcome-window tab that invites the user to connect to Dropbox. It supplies translated
 * labels and a connect command, and subclasses provide the command's action.
 */
using System.Linq;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.ConfigData;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class WelcomeDropboxSelectionViewModelBase : BrowserTabViewModelBase
	{
		public WelcomeDropboxSelectionViewModelBase(BrowserWindowViewModelBase window) : base(window) { }

		/// <summary>
		/// The translated title has the platform's app name put in place of {0}.
		/// </summary>
		public override string Name => string.Format(StringTranslator.T("{0} can connect to Dropbox", "Welcome Window"), PlatformUtility.AppName);

		public override bool IsBackButtonVisible => true;

		private ICommand _connectCommand;

		public ICommand ConnectCommand
		{
			get
			{
				// Created on first access and cached, so every binding gets the same command
				// instance.
				return _connectCommand ?? (_connectCommand = new RelayCommand(Connect));
			}
		}
		/// <summary>
		/// Run by ConnectCommand; derived tabs carry out the connection.
		/// </summary>
		protected abstract void Connect();

		public string ConnectButtonLabel => StringTranslator.T("Connect", "Welcome Window");
	
		public string DescriptionLabel => StringTranslator.T("Dropbox stores your grid sets in the cloud so you can restore them and remotely edit them from another device", "Welcome Window");

		public string DropboxAccountSubHeaderLabel => StringTranslator.T("You can create a Dropbox account on the next page, or connect in Settings later", "Welcome Window");
	}
}
