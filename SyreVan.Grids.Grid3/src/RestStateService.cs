/*
 * Tracks a rest state for each access device type and mirrors every change onto indicator
 * statuses. Each state starts false. All writes go through SetRestStates, which handles only
 * entries whose value actually changes. For each of those it sets the per-device indicator and
 * plays a cue when voice recognition leaves rest while enabled. It then recomputes the combined
 * rest-all indicator and raises RestStateChanged once per batch. UpdateRestState passes a getter
 * and a setter over a group of types to ToggleCommandUtility, which picks the new value from the
 * toggle action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Grid3
{
	public class RestStateService: IRestStateService
	{
		private readonly IAuditoryFeedback _auditoryFeedback;
		private readonly IndicatorStatusService _indicatorService;
		private readonly Func<bool> _isVoiceRecognitionAccessEnabled;

		private readonly Dictionary<AccessDeviceType, bool> _restStates;

		public event EventHandler<AccessTypeEventArgs> RestStateChanged;

		public RestStateService(IndicatorStatusService indicatorService, IAuditoryFeedback auditoryFeedback, Func<bool> isVoiceRecognitionAccessEnabled = null)
		{
			_indicatorService = indicatorService;
			_auditoryFeedback = auditoryFeedback;
			
			// A null delegate is replaced by one returning false, so the voice recognition cue
			// never plays unless a check is supplied.
			_isVoiceRecognitionAccessEnabled = isVoiceRecognitionAccessEnabled ?? (() => false);

			// Every AccessDeviceType value gets a false entry. Distinct drops repeated values from
			// enum aliases, which ToDictionary would otherwise reject as duplicate keys.
			_restStates = Enum.GetValues(typeof (AccessDeviceType))
				.OfType<AccessDeviceType>().Distinct()
				.ToDictionary(type => type, type => false);
		}

		public bool GetRestState(AccessDeviceType deviceType)
		{
			return _restStates[deviceType];
		}

		public void UpdateRestState(AccessDeviceType[] accessTypes, ToggleAction toggleActionType)
		{
			// The group counts as resting if any of its types rests; e.g. Pointer resting and
			// Touch not gives true for the pair.
			Func<bool> getRestState = () => accessTypes.Any(accessType => GetRestState(accessType));
			Action<bool> setRestStates = value => SetRestStates(accessTypes, value);

			ToggleCommandUtility.UpdateToggle(getRestState, setRestStates, toggleActionType);
		}

		public void ResetRestStates()
		{
			SetRestStates(_restStates.Keys.ToArray(), false);
		}

		public void SetRestState(AccessDeviceType accessType, bool restState)
		{
			SetRestStates(new[] { accessType }, restState);
		}

		private void SetRestStates(AccessDeviceType[] accessTypes, bool restState)
		{
			bool areChanges = false;
			foreach (AccessDeviceType accessType in accessTypes)
			{
				// Only changed entries trigger feedback and indicator writes, so setting the
				// current value again raises no event.
				if (_restStates[accessType] != restState)
				{
					_restStates[accessType] = restState;
					areChanges = true;
					if (accessType == AccessDeviceType.VoiceRecognition)
					{
						// if we are unresting and voice recognition is configured to work signal it audibly
						if (restState == false && _isVoiceRecognitionAccessEnabled())
						{
							_auditoryFeedback.PlayFeedback(AuditoryFeedbackType.StartedSpeechRecognition, null);
						}
					}

					IIndicatorStateKey key = GetRestCommandDefinition(accessType).ToIndicatorStateKey();
					_indicatorService.SetIndicatorStatus(key, restState ? IndicatorStatus.On : IndicatorStatus.Off, null, true);
				}
			}

			if (areChanges == true)
			{
				// Only types listed by the rest-all definition are combined: all true gives On,
				// some true gives Partial, none gives Off; e.g. two of three resting gives
				// Partial.
				List<bool> enabledStates = _restStates.Where(pair => RestAllCommandDefinition.Instance.AccessDeviceTypes.Contains(pair.Key))
					.Select(pair => pair.Value)
					.ToList();

				IndicatorStatus status = enabledStates.All(state => state)
					? IndicatorStatus.On
					: enabledStates.Any(state => state)
						? IndicatorStatus.Partial
						: IndicatorStatus.Off;

				_indicatorService.SetIndicatorStatus(RestAllCommandDefinition.Instance.ToIndicatorStateKey(), status, null, true);

				// The event carries the whole requested array, including types whose state did not
				// change.
				RestStateChanged?.Invoke(this, new AccessTypeEventArgs(accessTypes));
			}
		}

		private static IndicatorCommandDefinition GetRestCommandDefinition(AccessDeviceType accessType)
		{
			switch (accessType)
			{
				case AccessDeviceType.Pointer:
					return RestPointerCommandDefinition.Instance;
				case AccessDeviceType.Touch:
					return RestTouchCommandDefinition.Instance;
				case AccessDeviceType.Switch:
					return RestSwitchCommandDefinition.Instance;
				case AccessDeviceType.EyeGaze:
					return RestEyeGazeCommandDefinition.Instance;
				case AccessDeviceType.VoiceRecognition:
					return RestVoiceRecognitionCommandDefinition.Instance;
				default:
					// Any value not listed throws here, after its dictionary entry has already
					// been changed by the caller.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
