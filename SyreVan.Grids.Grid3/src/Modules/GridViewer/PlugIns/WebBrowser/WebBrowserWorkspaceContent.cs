/*
 * Keyboard workspace content for the embedded browser. Keys go to the computer control's web
 * browser key sender, and text context is read from, or cleared in, the browser. Setting
 * WebBrowserContainer moves the event subscriptions and the key sender to the new container.
 * Hot-spot and text-context changes from the browser raise TextChanged.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.PageSettingsPlugInStates;
using SyreVan.Services;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
	internal class WebBrowserWorkspaceContent : SendKeysWorkspaceContent
	{
		readonly IWebBrowserKeySender _keySender;

		WebBrowserContainer _webBrowserContainer;
		public WebBrowserContainer WebBrowserContainer
		{
			get { return _webBrowserContainer; }
			set
			{
				// Unhooks the old container before hooking the new one, so events from a replaced
				// browser stop arriving. A null value detaches everything and also points the key
				// sender at null.
				if (_webBrowserContainer != null)
				{
					_webBrowserContainer.HotSpotChanged -= HandleBrowserHotSpotChanged;
					_webBrowserContainer.TextContextChanged -= HandleBrowserTextContextChanged;
				}
				_webBrowserContainer = value;
				if (_webBrowserContainer != null)
				{
					_webBrowserContainer.HotSpotChanged += HandleBrowserHotSpotChanged;
					_webBrowserContainer.TextContextChanged += HandleBrowserTextContextChanged;
				}
				_keySender.WebBrowser = _webBrowserContainer;
			}
		}

		protected override IKeySender KeySender
		{
			get { return _keySender; }
		}

		public override TextContext TextContext
		{
			// Blocks the calling thread until the browser returns its text context, and refuses to
			// run on the UI thread. It returns null when there is no container and on any browser
			// error.
			get
			{
				if(_webBrowserContainer == null)
				{
					return null;
				}

				if(ServiceContainer.GlobalInstance.GetService<IDispatcher>().CurrentlyOnUIThread)
				{
					throw new Exception("WebBrowserWorkspaceContent.TextContext should never be called from UI thread.");
				}

				return Task.Run(async () =>
				{
					try
					{
						return await _webBrowserContainer.Browser.GetTextContextAsync();
					}
					catch
					{
						return null;
					}
				}).Result;
			}
		}

		protected override bool UseBatchedKeyboardInput
		{
			get { return false; }
		}

		public WebBrowserWorkspaceContent (IComputerControlImplementation computerControl, IGridViewer gridViewer)
			: base (gridViewer)
		{
			_keySender = computerControl.WebBrowserKeySender;
		}

		void HandleBrowserTextContextChanged(object sender, EventArgs e)
		{
			// After TextChanged is raised, a low-priority check on the UI thread refreshes the
			// Caps Lock state.
			RaiseTextChanged();

			// Update Caps Lock indicator.
			ServiceContainer.GlobalInstance.GetService<IDispatcher>()
				.InvokeOnUIThread(KeySender.CheckForCapsLockChanged, true, InvokePriority.Low);
		}

		void HandleBrowserHotSpotChanged (object sender, HotSpot e)
		{
			RaiseTextChanged();
		}

		public void ClearTextContent ()
		{
			// Fire-and-forget: the clear runs on a background task, and any error is ignored,
			// including a missing container. On iOS this method may not be called from the UI
			// thread.
			if (PlatformUtility.PlatformType == PlatformType.IOS && ServiceContainer.GlobalInstance.GetService<IDispatcher>().CurrentlyOnUIThread)
			{
				throw new Exception("WebBrowserWorkspaceContent.TextContext should never be called from UI thread.");
			}

			_ = Task.Run(async () =>
			{
				try
				{
					await _webBrowserContainer.Browser.ClearTextContextAsync();
				}
				catch
				{
					// ignored
				}
			});
		}

		public override void SendKeys (string keyString)
		{
			// Modifiers are folded into the key string, which is then sent unbatched because
			// UseBatchedKeyboardInput is false.
			keyString = ApplyModifiersToSendKeysString (keyString);

			_keySender.SendKeys (keyString, UseBatchedKeyboardInput);
		}

		public override void KeyDown(int virtualKeyCode, bool extendedKey = false)
		{
			_keySender.KeyDown(virtualKeyCode, extendedKey);
		}

		public override void KeyUp(int virtualKeyCode, bool extendedKey = false)
		{
			_keySender.KeyUp(virtualKeyCode, extendedKey);
		}

		public override void KeyPress(int virtualKeyCode, bool extendedKey = false)
		{
			_keySender.KeyPress(virtualKeyCode);
		}
	}
}
