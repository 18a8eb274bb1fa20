/*
 * Lists a creation function for every speech engine in a fixed order. Each function takes the
 * sensory folder and returns an engine, or null when that engine is not available. File-based
 * engines look for their own folder under Common/Speech in the sensory folder, one engine checks a
 * COM registration, and the rest are always created. Some creators log construction failures and
 * return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using SyreVan.ComponentModel;
using static SyreVan.Logger;

namespace SyreVan.Speech.SpeechEngines
{
    internal static class SpeechEngineFactory
    {
        /// <summary>
        /// The functions are yielded lazily in this fixed order and are only returned here, not
        /// called.
        /// </summary>
        public static IEnumerable<Func<string, ISpeechEngine>> SpeechEngineConstructors
        {
            get
            {
                yield return CreateNoSpeechEngine;
                yield return CreateWelderiaSpeechEngine;
                yield return CreateNuanceSpeechEngine;
                yield return CreateDburSpeechEngine;
                yield return CreateSapi5SpeechEngine;
                yield return CreateCereVoiceSpeechEngine;
                yield return CreateMelmeDexSpeechEngine;
            }
        }

        private static ISpeechEngine CreateNoSpeechEngine(string sensoryFolder)
        {
            return new NoSpeechEngine();
        }

        private static ISpeechEngine CreateWelderiaSpeechEngine(string sensoryFolder)
        {
            // A null sensoryFolder is treated as empty, which makes the path relative. A missing
            // folder returns null before construction is tried.
            var welderiaPath = Path.Combine(sensoryFolder ?? "", "Common", "Speech", "Welderia9");
            if (!Directory.Exists(welderiaPath))
                return null;

            try
            {
                return new WelderiaSpeechEngine(welderiaPath);
            }
            catch (Exception e)
            {
                // Construction errors are logged and turned into null rather than propagated.
                Instance.Error($"Error occurred creating WelderiaSpeechEngine: {e}");
                return null;
            }
        }

        private static ISpeechEngine CreateNuanceSpeechEngine(string sensoryFolder)
        {
            var nuancePath = Path.Combine(sensoryFolder ?? "", "Common", "Speech", "Nuance3.0");
            if (!Directory.Exists(nuancePath))
                return null;

            // The static path must be set before the engine's GetVoices first runs. Construction
            // here is not wrapped in a try.
            NuanceSpeechEngine.NuancePath = nuancePath;
            return new NuanceSpeechEngine();
        }

        private static ISpeechEngine CreateDburSpeechEngine(string sensoryFolder)
        {
            // This engine is available only when the COM type Dbur.IAPI is registered.
            if (!ComComponentHelper.IsRegistered(typeof(Dbur.IAPI)))
                return null;

            return new DburSpeechEngine();
        }

        private static ISpeechEngine CreateSapi5SpeechEngine(string sensoryFolder)
        {
            // Always created, with no availability check.
            return new Sapi5SpeechEngine();
        }

        private static ISpeechEngine CreateCereVoiceSpeechEngine(string sensoryFolder)
        {
            var cerevoicePath = Path.Combine(sensoryFolder ?? "", "Common", "Speech", "CereVoice5.0");
            if (!Directory.Exists(cerevoicePath))
                return null;

            // A missing folder or a failed construction gives null, and the failure is logged.
            try
            {
                return new CereVoiceSpeechEngine(cerevoicePath);
            }
            catch (Exception e)
            {
                Instance.Error($"Failed to create CereVoice speech engine: {e}");
                return null;
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private static ISpeechEngine CreateMelmeDexSpeechEngine(string _)
        {
            // The folder argument is ignored, and voicesPath stays null for the engine's
            // VoiceCache.
            return new MelmeDexSpeechEngine();
        }
    }
}
