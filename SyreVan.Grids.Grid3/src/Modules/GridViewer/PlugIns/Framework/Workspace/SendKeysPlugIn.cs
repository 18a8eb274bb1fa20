using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Services;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	/// <summary>
	/// An abstract base class for all 'send keys' implementations
	/// </summary>
	public abstract class SendKeysPlugIn : WorkspacePlugIn
	{
		protected readonly IComputerControlImplementation _computerControl;
		private readonly SendKeysWorkspaceContent _workspaceContent;

		protected abstract SendKeysWorkspaceContent CreateWorkspaceContent();

		internal SendKeysWorkspaceContent WorkspaceContent
		{
			get { return _workspaceContent; }
		}

		public override TextContext Context
		{
			get { return WorkspaceContent.TextContext; }
		}

		public override IEnumerable<TextBase> GetSuggestions(int maxSuggestions, IEnumerable<string> except, bool alwaysKeepFirstSuggestion, IEqualityComparer<string> comparer)
		{
			return TextProcessor.GetSuggestions(Context, CapitalisationHelper.GetCapitalisationStatus(GridViewer), maxSuggestions, except, alwaysKeepFirstSuggestion, comparer);
		}

		/// <summary>
		/// Gets the computer control plug-in implementation from the service container.
		/// </summary>
		/// <returns>The computer control plug-in..</returns>
		public static IComputerControlImplementation GetComputerControl()
		{
			return ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SendKeysPlugIn"/> class.
		/// </summary>
		/// <param name="definition">The definition.</param>
		/// <param name="gridViewer">The grid viewer.</param>
		public SendKeysPlugIn(IPlugInDefinition definition, GridViewer gridViewer)
			: base(definition, gridViewer)
		{
			_computerControl = GetComputerControl();

			_workspaceContent = AddDisposable(CreateWorkspaceContent());
			if (_workspaceContent != null)
			{
				//We want to know when the text changes so we can handle the speak as you type.
				AddDisposableEventHandler(h => _workspaceContent.TextChanged += h, h => _workspaceContent.TextChanged -= h, HandleTextChanged);
				AddDisposableEventHandler(h => _workspaceContent.CapsLockStateChanged += h, h => _workspaceContent.CapsLockStateChanged -= h, HandleCapsLockStateChanged);
			}

			ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => HandleCapsLockStateChanged(null, null));
		}

		internal void NextKeyboard()
		{
			_computerControl.Keyboards.NextKeyboardForActiveThread();
		}

		internal void SetKeyboard(int keyboardLayoutId)
		{
			var keyboard = _computerControl.Keyboards.All.SingleOrDefault(x => x == keyboardLayoutId);
			if (keyboard != 0)
			{
				_computerControl.Keyboards.KeyboardForActiveThread = keyboard;
			}
		}

		private void HandleCapsLockStateChanged(object sender, EventArgs e)
		{
			GridViewer.SetIndicatorStatus((IndicatorCommandDefinition)CapsLockCommandDefinition.Instance, _workspaceContent.CapsLockState ? IndicatorStatus.On : IndicatorStatus.Off);
		}

		///<summary>
		/// Raises the TextChanged event.
		///</summary>
		private void HandleTextChanged(object sender, EventArgs e)
		{
			RaiseTextChanged();
		}

		public override void Activated()
		{
			base.Activated();

			GridViewer.ShiftState = IndicatorStatus.Off;
			_workspaceContent.AltState = IndicatorStatus.Off;
			_workspaceContent.ControlState = IndicatorStatus.Off;
		}
	}
}
