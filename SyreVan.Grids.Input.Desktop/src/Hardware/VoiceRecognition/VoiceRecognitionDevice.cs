using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SpeechLib;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Hardware.VoiceRecognition
{
    /// <summary>
    /// Voice access: the voice labels of the targets on offer are what the recogniser listens for, and a label
    /// heard activates its target. While voice access rests, the wake-up phrase wakes it; with auto rest on,
    /// it rests again once no target has been activated for the rest timeout.
    /// </summary>
    public class VoiceRecognitionDevice : DisposableBase, IVoiceRecognitionDevice, ITargetActivator
    {
        private readonly IRestStateService _restStateService;
        private readonly VoiceRecognitionAccessMethod _settings;
        private readonly VoiceRecogniser _recogniser;
        private readonly Timer _restTimer;
        private List<ITarget> _targets = new List<ITarget>();

        public VoiceRecognitionDevice(ITargetProvider targetProvider, IRestStateService restStateService, VoiceRecognitionAccessMethod settings)
        {
            _restStateService = restStateService;
            _settings = settings;
            _recogniser = VoiceRecogniser.Create(GetCulture(targetProvider.Language));
            if (_recogniser == null)
            {
                Logger.Instance.Warn("No speech recogniser: voice access hears nothing");
                return;
            }
            AddDisposable(_recogniser);
            AddDisposableEventHandler<_ISpeechRecoContextEvents_RecognitionEventHandler>(h => _recogniser.Recognition += h, h => _recogniser.Recognition -= h, OnRecognition);
            AddDisposableEventHandler<EventHandler<AccessTypeEventArgs>>(h => _restStateService.RestStateChanged += h, h => _restStateService.RestStateChanged -= h,
                (s, e) => OnRestStateChanged());
            if (_settings.IsAutoRestEnabled)
            {
                _restTimer = AddDisposable(new Timer(_ => Rest()));
                OnRestStateChanged();
            }
        }

        public event EventHandler<ActivateTargetEventArgs> ActivateTarget;

        public IEnumerable<IInputBehaviour> Behaviours
        {
            get { yield return this; }
        }

        private bool IsRested => _restStateService.GetRestState(AccessDeviceType.VoiceRecognition);

        public void UpdateTargets(IEnumerable<ITarget> targets)
        {
            _targets = targets?.ToList() ?? new List<ITarget>();
            UpdateRecogniser();
        }

        private void UpdateRecogniser()
        {
            _recogniser?.UpdateTargets(_targets.Select(t => t.VoiceLabel), IsRested, _settings.WakeUpPhrase);
        }

        private void OnRestStateChanged()
        {
            UpdateRecogniser();
            RestartRestTimer();
        }

        private void RestartRestTimer()
        {
            _restTimer?.Change(IsRested ? Timeout.InfiniteTimeSpan : _settings.RestTimeout, Timeout.InfiniteTimeSpan);
        }

        private void OnRecognition(int streamNumber, object streamPosition, SpeechRecognitionType recognitionType, ISpeechRecoResult result)
        {
            string phrase = result.PhraseInfo.GetText();
            if (IsRested && IsSaid(_settings.WakeUpPhrase, phrase))
            {
                _restStateService.SetRestState(AccessDeviceType.VoiceRecognition, false);
                return;
            }

            var target = _targets.FirstOrDefault(t => IsSaid(t.VoiceLabel, phrase));
            if (target == null)
            {
                return;
            }
            RestartRestTimer();
            ActivateTarget?.Invoke(this, new ActivateTargetEventArgs(target, DateTime.Now));
        }

        private void Rest()
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
            {
                if (!IsDisposed && !IsRested)
                {
                    _restStateService.SetRestState(AccessDeviceType.VoiceRecognition, true);
                }
            });
        }

        // The recogniser hears a label without the characters it can't take ('/').
        private static bool IsSaid(string label, string phrase)
        {
            return !string.IsNullOrWhiteSpace(label) && string.Equals(label.Replace("/", string.Empty).Trim(), phrase?.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        private static CultureInfo GetCulture(UserLanguage language)
        {
            try
            {
                return string.IsNullOrEmpty(language?.Language) ? CultureInfo.CurrentUICulture : new CultureInfo(language.Language);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.CurrentUICulture;
            }
        }
    }
}
