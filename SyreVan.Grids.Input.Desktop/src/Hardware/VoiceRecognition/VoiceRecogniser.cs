/*
 * Wraps a SAPI in-process speech recogniser for one culture that listens to a dynamic grammar of
 * target phrases. Create shares one instance per culture through a static list and a reference
 * count. Each Dispose decrements the count, and the last one turns off events and dictation and
 * removes the instance from the list. UpdateTargets rebuilds the single top-level rule from the
 * current phrases and reactivates it. Recognition events are forwarded from the COM context only
 * while a subscriber exists, and the COM subscription is changed through the UI-thread dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using SpeechLib;

using SyreVan.ComponentModel;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Threading;

namespace  SyreVan.Grids.Input.Hardware.VoiceRecognition
{
    public class VoiceRecogniser : DisposableBase
    {
        /// <summary>
        /// Counts the Create callers sharing this instance. It is changed only under the lock on
        /// the static list.
        /// </summary>
        private int _refCount;
        
        private readonly SpInProcRecoContext _context;
        private readonly ISpeechRecoGrammar _grammar;
        private readonly ISpeechGrammarRule _rule;

        private bool _attachedRecognitionEvent;

        /// <summary>
        /// Holds the live instances and also serves as the lock for creation and disposal.
        /// </summary>
        private static readonly List<VoiceRecogniser> _recognisers = new List<VoiceRecogniser>();

        public static VoiceRecogniser Create(CultureInfo culture)
        {
            lock (_recognisers)
            {
                // An existing instance for an equal culture is reused and its count is raised, so
                // each Create must be matched by a Dispose.
                var r = _recognisers.FirstOrDefault(r => r.Culture.Equals(culture));
                if (r != null)
                {
                    r._refCount++;
                    return r;
                }
				
                var context = GetContext(culture);
                // Returns null when no context can be created. A new instance adds itself to the
                // list in the constructor, which still runs under the lock.
                return context != null ? new VoiceRecogniser(culture, context) : null;
            }
        }

        private IDispatcher Dispatcher
        {
            get { return ServiceContainer.GlobalInstance.GetService<IDispatcher>(); }
        }
				
        public CultureInfo Culture { get; }

        private VoiceRecogniser(CultureInfo culture, SpInProcRecoContext context)
        {
            _refCount = 1;
            
            Culture = culture;

            // Stores the context and tries to set the default audio input. A false result from
            // that attempt is ignored here.
            SetDefaultAudioDevice(_context = context);            	
			// Only recognition events are requested from the engine.
			_context.EventInterests = SpeechRecoEvents.SRERecognition;
			
			_grammar = _context.CreateGrammar(10);
			// The rule is top-level and dynamic, so UpdateTargets can clear and recommit it at
			// runtime.
			_rule = _grammar.Rules.Add("ListItemsRule", SpeechRuleAttributes.SRATopLevel | SpeechRuleAttributes.SRADynamic);

			_recognisers.Add(this);
        }

        public void UpdateTargets(IEnumerable<string> targets, bool isRested, string wakeUpPhrase)
        {
            // Each update replaces the whole word list, so targets from earlier calls do not
            // remain.
            _rule.Clear();
            foreach (string target in targets)
            {
                if (!string.IsNullOrWhiteSpace(target))
                {
                    TryAddWordTransition(target);
                }
            }

            // The wake-up phrase is added only while rested, and unlike the targets it is not
            // checked for blank text.
            if (isRested)
            {
                TryAddWordTransition(wakeUpPhrase);

            }
            // The commit must come before the rule is activated. Dictation is also switched on
            // with each update.
            _grammar.Rules.Commit();
            _grammar.CmdSetRuleState("ListItemsRule", SpeechRuleState.SGDSActive);
            _grammar.DictationSetState(SpeechRuleState.SGDSActive);
        }

        private void TryAddWordTransition(string target)
        {
            try
            {
                // Slashes are stripped before the phrase is added. A phrase the engine rejects is
                // logged and skipped, so the remaining phrases are still added.
                var tl = RemoveInvalidCharacters(target);
                object propertyValue = "";
                _rule.InitialState.AddWordTransition(null, tl, " ", SpeechGrammarWordType.SGLexical, "", 0, ref propertyValue, 1.0f);
            }
            catch (COMException exception)
            {
                Logger.Instance.Error($"Failed to add word to recognizer. {exception}");
            }
        }

        private static string RemoveInvalidCharacters(string targetLabel)
        {
            return targetLabel.Replace("/", string.Empty);
        }

        public event _ISpeechRecoContextEvents_RecognitionEventHandler Recognition
        {
            add { _recognition += value; UpdateRecognitionEvent(); }
            remove { _recognition -= value;  UpdateRecognitionEvent(); }
        }
    
        private event _ISpeechRecoContextEvents_RecognitionEventHandler _recognition;

        /// <summary>
        /// The flag records whether the COM event is hooked. Changes to the hook are posted to the
        /// UI thread, and the flag is set inside that callback.
        /// </summary>
        private void UpdateRecognitionEvent()
        {
            if (_recognition != null && !_attachedRecognitionEvent)
            {
                Dispatcher.InvokeOnUIThread(() =>
                {
                    _context.Recognition += OnRecognition;
                    _attachedRecognitionEvent = true;
                });          
            }
            else if (_recognition == null && _attachedRecognitionEvent)
            {
                Dispatcher.InvokeOnUIThread(() =>
                {
                    _context.Recognition -= OnRecognition;
                    _attachedRecognitionEvent = false;
                });
            }
        }

        private void OnRecognition(int streamNumber, object streamPosition, SpeechRecognitionType recognitionType, ISpeechRecoResult result)
        {
            _recognition?.Invoke(streamNumber, streamPosition, recognitionType, result);
        }

        protected override void OnDispose()
        {
            lock (_recognisers)
            {
                // Only the release that brings the count to zero tears down events and dictation.
                if (--_refCount <= 0)
                {
                    _context.EventInterests = 0;
                    _grammar.DictationSetState(SpeechRuleState.SGDSInactive);

                    _recognisers.Remove(this);
                }
            }
        }

        public static bool DefaultAudioDeviceDetected
        {
            get
            {
                var ctx = GetContext();
                // Returns true when no context can be created at all. Otherwise it reports whether
                // setting the default audio input succeeded.
                return ctx == null ? true : SetDefaultAudioDevice(ctx);

            }
        }
        internal static bool HasVoiceRecogniserInstalled(CultureInfo cultureInfo)
        {
            // Requires a recogniser token for this exact culture, with no fallback to the first
            // available one.
            return GetContext(cultureInfo, exactMatchOnly: true) != null;
        }

        private static SpInProcRecoContext GetContext(CultureInfo cultureInfo=null, bool exactMatchOnly=false)
        {
            try
            {
                SpObjectToken tok = null;

                // Get the Recognizer Id token.
                var cat = new SpObjectTokenCategory();
                cat.SetId("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Speech\\Recognizers");

                // If a culture has been specified, search for a recognizer that matches
                // the culture.
                if (cultureInfo != null)
                {
                    // The first token whose primary language matches wins. Tokens with a missing
                    // or unparsable attribute are skipped silently.
                    foreach (SpObjectToken t in cat.EnumerateTokens())
                    {
                        SpObjectToken reco = t;
                        try
                        {
                            // The Language attribute can contain a semi-colon delimited list of 
                            // culture identifiers indicating which languages are supported by the engine.
                            // Only the first culture in the list is considered.
                            var cultureId = int.Parse(reco.GetAttribute("Language").Split(';')[0].Trim(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                            // For example, a Language value of "409;809" takes "409", which parses
                            // as hex to 1033, giving the culture built from that identifier.
                            var currentCulture = new CultureInfo(cultureId);
                            if (cultureInfo.Equals(currentCulture))
                            {
                                tok = reco;
                                break;
                            }
                        }
                        catch(System.Exception) {} 
                    }
                }

                // With exactMatchOnly and no match, the method stops before creating any
                // recogniser.
                if (tok == null & exactMatchOnly) return null;

                // If we have found a token, it will be used by the recognizer. If no
                // token is found, the recognizer will try to use the first one 
                // available.                
                var r = new SpInprocRecognizer();
                if (tok != null)
                {
                    r.Recognizer = tok;
                }


                // Any failure while enumerating or creating the context is logged and turns into
                // null.
                return (SpInProcRecoContext)r.CreateRecoContext();
            }
			catch (System.Exception e)
			{
				Logger.Instance.ErrorFormat("Failed to create voice recogniser: {0}", e);
                return null;
			}
        }

        private static bool SetDefaultAudioDevice(SpInProcRecoContext context)
        {
            try
            {
                var speechTokenCategory = new SpObjectTokenCategory();
                speechTokenCategory.SetId("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Speech\\AudioInput", false);

                var speechObjectToken = new SpObjectToken();
                // The category's Default is the identifier of the system's default audio input
                // token, and it is applied to this context's recogniser.
                speechObjectToken.SetId(speechTokenCategory.Default);

                context.Recognizer.AudioInput = speechObjectToken;
            }
            catch (System.Exception e)
            {
                Logger.Instance.Info("Failed to set default audio device for speech engine - " + e?.ToString());
                return false;
            }

            return true;
        }
    }
}
