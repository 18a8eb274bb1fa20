using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	/// <summary>
	/// Abstract base class for a target implementation's workspace window content (i.e. textbox 
	/// control) that can find and update content within a 'send keys'-based target input implementation
	/// </summary>
	/// <remarks>
	/// <para>
	/// Instances of this class are never constructed - rather, the class defines useful base 
	/// properties, methods and events to be inherited (or re-implemented) by concrete subclasses.
	/// </para>
	/// </remarks>
	public abstract class SendKeysWorkspaceContent : DisposableBase
	{
		/// <summary>
		/// Raised when the text of a target workspace control changes. 
		/// <para>
		/// This is used by speak-as-you-type to know when to check for changes in the text control 
		/// content and speak the changed words audibly, as they're are typed.
		/// </para>
		/// </summary>
		public event EventHandler TextChanged;

		private readonly IGridViewer _gridViewer;

		protected abstract IKeySender KeySender { get; }
		public abstract TextContext TextContext { get; }

		public event EventHandler CapsLockStateChanged
		{
			add { KeySender.CapsLockStateChanged += value; }
			remove { KeySender.CapsLockStateChanged -= value; }
		}

		public IndicatorStatus ControlState
		{
			get { return _gridViewer.GetIndicatorStatus((IndicatorCommandDefinition)ToggleControlCommandDefinition.Instance); }
			set { _gridViewer.SetIndicatorStatus((IndicatorCommandDefinition)ToggleControlCommandDefinition.Instance, value); }
		}

		public IndicatorStatus AltState
		{
			get { return _gridViewer.GetIndicatorStatus((IndicatorCommandDefinition)ToggleAltCommandDefinition.Instance); }
			set { _gridViewer.SetIndicatorStatus((IndicatorCommandDefinition)ToggleAltCommandDefinition.Instance, value); }
		}

		public bool CapsLockState
		{
			get { return KeySender.CapsLockState; }
		}

		/// <summary>
		/// Initialises a new instance of the SendKeysWorkspaceContent class
		/// </summary>
		/// <param name="gridViewer">The GridViewer for which to construct the content</param>
		public SendKeysWorkspaceContent(IGridViewer gridViewer)
		{
			_gridViewer = gridViewer;
		}

		/// <summary>
		/// Send a string containing representations of one ore more special keystroke inputs in
		/// a workspace text input control 
		/// </summary>
		/// <param name="keyString">A Windows SendKeys compatible specification of keystrokes to 
		/// send to a target workspace text input control</param>
		public virtual void SendKeys(string keyString)
		{
			keyString = ApplyModifiersToSendKeysString(keyString);

			KeySender.SendKeys(keyString, UseBatchedKeyboardInput);
		}

		protected virtual bool UseBatchedKeyboardInput
		{
			get { return true; }
		}

		public string EscapeString(string text)
		{
			return KeySender.EscapeString(text);
		}

		public virtual void KeyDown(int virtualKeyCode, bool extendedKey = false)
		{
			KeySender.KeyDown(virtualKeyCode, extendedKey);
		}

		public virtual void KeyUp(int virtualKeyCode, bool extendedKey = false)
		{
			KeySender.KeyUp(virtualKeyCode, extendedKey);
		}

		public virtual void KeyPress(int virtualKeyCode, bool extendedKey = false)
		{
			KeySender.KeyDown(virtualKeyCode, extendedKey);
			KeySender.KeyUp(virtualKeyCode, extendedKey);
		}

		protected string ApplyModifiersToSendKeysString(string keyString)
		{
			keyString = ApplyModifierToSendKeysString(keyString, "{shift}", _gridViewer.ShiftState, value => _gridViewer.ShiftState = value);
			keyString = ApplyModifierToSendKeysString(keyString, "{alt}", AltState, value => AltState = value);
			keyString = ApplyModifierToSendKeysString(keyString, "{control}", ControlState, value => ControlState = value);
			return keyString;
		}

		private string ApplyModifierToSendKeysString(string keyString, string modifierString, IndicatorStatus indicatorState, Action<IndicatorStatus> setIndicatorState)
		{
			switch (indicatorState)
			{
				case IndicatorStatus.Off:
					// No modifier.
					return keyString;

				case IndicatorStatus.Momentary:
					// Momentary. Apply modifier once, then turn it off.
					setIndicatorState(IndicatorStatus.Off);
					return modifierString + keyString;

				case IndicatorStatus.On:
					// Always on. Apply modifier.
					return modifierString + keyString;

				default:
					throw new ArgumentOutOfRangeException("indicatorState", "Unexpected indicator status for modifier.");
			}
		}

		internal void NudgeControlState(ToggleAction toggleAction)
		{
			ToggleCommandUtility.NudgeToggle(ControlState, (state => ControlState = state), toggleAction);
		}

		internal void NudgeAltState(ToggleAction toggleAction)
		{
			ToggleCommandUtility.NudgeToggle(AltState, (state => AltState = state), toggleAction);
		}

		internal void SetCapsLockState(ToggleAction toggleAction)
		{
			bool toggleCapsLock;
			switch (toggleAction)
			{
				case ToggleAction.Toggle:
					toggleCapsLock = true;
					break;

				case ToggleAction.TurnOn:
					toggleCapsLock = !CapsLockState;
					break;

				case ToggleAction.TurnOff:
					toggleCapsLock = CapsLockState;
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			if (toggleCapsLock)
			{
				SendKeys("{CAPSLOCK}");
			}
		}

		/// <summary>
		/// Returns the content of the specified <paramref name="value"/> repeated the specified 
		/// number of <paramref name="repeats"/>.
		/// <para>
		/// For example - RepeatString("ABC", 2) returns "ABCABC".
		/// </para>
		/// </summary>
		/// <param name="value">The string to repeat</param>
		/// <param name="repeats">The number of times to repeat the specified string</param>
		/// <returns>The specified string concatenated with itself the required number of times</returns>
		private string RepeatString(string value, int repeats)
		{
			return string.Join("", Enumerable.Repeat(value, repeats));
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		protected void RaiseTextChanged()
		{
			TextChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
