/*
 * Abstract first welcome tab that offers sign-up and sign-in. It exposes translated labels and two
 * lazily created commands, each of which calls an abstract method that subclasses implement.
 */
using System;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public abstract class WelcomeInitialViewModelBase : BrowserTabViewModelBase
	{
		public WelcomeInitialViewModelBase(BrowserWindowViewModelBase window) : base(window) { }

		/// <summary>
		/// Two translated lines joined with Environment.NewLine; the first has the app name put in
		/// place of {0}.
		/// </summary>
		public string WelcomeText => string.Format(StringTranslator.T("Discover the possibilities of {0}", "Welcome Window"), PlatformUtility.AppName)
															+ Environment.NewLine + StringTranslator.T("A wide range of AAC resources at your fingertips", "Welcome Window");

		/// <summary>
		/// SignInDescription is added as a second line under the translated question.
		/// </summary>
		public string AlreadyUsingLabel => string.Format(StringTranslator.T("Already using Grid 3?", "Welcome Window"), PlatformUtility.AppName)
														+ Environment.NewLine + SignInDescription;

		public string SignInDescription => StringTranslator.T("Sign in with your Lorladex account", "Welcome Window");

		public string SignUpLabel => StringTranslator.T("Get started", "Welcome Window");

		public string SignInLabel => StringTranslator.T("Sign in", "Welcome Window");

		private ICommand _signUpCommand;
		private ICommand _signInCommand;

		/// <summary>
		/// Created on first access and reused afterwards, as is SignInCommand.
		/// </summary>
		public ICommand SignUpCommand
		{
			get
			{
				return _signUpCommand ?? (_signUpCommand = new RelayCommand(SignUp));
			}
		}

		public ICommand SignInCommand
		{
			get
			{
				return _signInCommand ?? (_signInCommand = new RelayCommand(SignIn));
			}
		}

		/// <summary>
		/// Subclasses supply the actions run by SignUpCommand and SignInCommand.
		/// </summary>
		protected abstract void SignUp();
		protected abstract void SignIn();
	}
}
