/*
 * Builds input managers on the UI thread, and each new instance becomes Current and disposes the
 * one it replaces. Each instance owns two disabling token sources, a general one and one for edge
 * gestures. GetDisablingToken raises DisablingTokenCreated, then takes a token from the general
 * source and, if asked, one from the edge gesture source. It bundles them so a single Dispose
 * releases both. Disposal gives up focus if this instance still holds it, disposes the input
 * profile, and runs the registered action that stops the power saving timers.
 */
using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Windows;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input
{
	public class InputManager : DisposableBase, IInputManager
	{
		public static event EventHandler<ValueChangedEventArgs<InputManager>> FocusedChanged;
		
		/// <summary>
		/// Static, so a single focused instance is shared by every InputManager.
		/// </summary>
		private static InputManager _focusedInstance;

		private readonly DisablingTokenSource _edgeGestureEnablingTokenSource;
		private readonly ITargetProvider _targetProvider;
		private readonly InputProfile _inputProfile;

		public static InputManager FocusedInstance
		{
			get => _focusedInstance;
			set
			{
				var oldValue = _focusedInstance;

				_focusedInstance = value;

				// Raised on every set, even when the value is unchanged; the sender is the new
				// value, which may be null.
				FocusedChanged?.Invoke(_focusedInstance, new ValueChangedEventArgs<InputManager>(oldValue, value));
			}
		}

		public static InputManager Current { get; private set; }

		public event EventHandler<DisablingTokenCreatedEventArgs> DisablingTokenCreated;

		public DisablingTokenSource DisablingTokenSource { get; }

		public InputRedirection InputRedirection { get; }

		public bool IsEdgeGestureDisabled => _edgeGestureEnablingTokenSource.IsEnabled;

		public bool IsEnabled => DisablingTokenSource.IsEnabled;

		public bool IsFocused => FocusedInstance == this && !_targetProvider.IsWindowMinimised;
		
		public UserAccessMethodType LastActivationMethod { get; private set; } =   UserAccessMethodType.None;

		public static InputManager CreateInputManager(ITargetProvider targetProvider, AccessDevicesSettings accessDevicesSettings, Func<InputProfile> createInputProfile, bool startPowerSavingTimers = true)
		{
			// The constructor runs through the dispatcher on the UI thread, and its result is
			// handed back to the caller.
			return ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
				() => new InputManager(targetProvider, accessDevicesSettings, createInputProfile, startPowerSavingTimers),
				InvokePriority.Normal,
				null);
		}

		private InputManager(ITargetProvider targetProvider, AccessDevicesSettings accessDevicesSettings, Func<InputProfile> createInputProfile, bool startPowerSavingTimers = true)
		{
			_edgeGestureEnablingTokenSource = AddDisposable(new DisablingTokenSource());
			DisablingTokenSource = AddDisposable(new DisablingTokenSource());

			_targetProvider = targetProvider;
			InputRedirection = new InputRedirection();
			_inputProfile = createInputProfile.Invoke();

			// Focus is set before the profile initialises, so the profile already sees this
			// instance as FocusedInstance.
			Focus();

			_inputProfile?.Initialise(this);

			var oldCurrent = Current;
			Current = this;

			// The old instance is disposed after Focus has moved, so its OnDispose leaves
			// FocusedInstance pointing at this one.
			oldCurrent?.Dispose();

			if (startPowerSavingTimers)
				PowerSavingTimers.Start(accessDevicesSettings, DisablingTokenSource);

			// Stop is registered even when startPowerSavingTimers is false.
			AddDisposeAction(() => { PowerSavingTimers.Stop();});
		}

		public void Focus()
		{
			FocusedInstance = this;
		}

		public void OnActivate(UserAccessMethodType accessMethodType)
		{
			// The token is held only while the method is recorded, so its main visible effect is
			// raising DisablingTokenCreated with this access method.
			using (GetDisablingToken(false, accessMethodType))
			{
				LastActivationMethod = accessMethodType;
			}
		}

		public IDisposable GetDisablingToken(bool enableEdgeGestures = true, UserAccessMethodType? accessToIgnoreCancellation = null)
		{
			DisablingTokenCreated?.Invoke(this, new DisablingTokenCreatedEventArgs(accessToIgnoreCancellation));

			var tokenContainer = new TokenContainer();

			if (enableEdgeGestures)
				tokenContainer.Tokens.Add(_edgeGestureEnablingTokenSource.GetDisablingToken());

			tokenContainer.Tokens.Add(DisablingTokenSource.GetDisablingToken());

			return tokenContainer;
		}

		protected override void OnDispose()
		{
			if (FocusedInstance == this)
				FocusedInstance = null;

			_inputProfile?.Dispose();
			
			base.OnDispose();
		}

		public static IDisposable GetCurrentDisablingToken(bool enableEdgeGestures = true)
		{
			// Returns null when no instance exists, and a using block accepts a null resource.
			return Current?.GetDisablingToken(enableEdgeGestures);
		}

		private class TokenContainer : IDisposable
		{
			public List<IDisposable> Tokens { get; }

			public TokenContainer()
			{
				Tokens = new List<IDisposable>();
			}

			public void Dispose()
			{
				// Tokens are released in the order they were added, so the edge gesture token goes
				// before the general one.
				foreach (var token in Tokens)
					token.Dispose();
			}
		}
	}
}
