/*
 * Provides an exception whose message names a missing language in readable form, plus helpers that
 * turn language codes into display names and cultures. Display names come first from a JSON table
 * embedded in the assembly. That table is keyed by the two-letter UI language and then by the code
 * being named. When it has no entry, the helpers fall back to .NET culture data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public class LocaleNotFoundException : Exception
    {
        /// <summary>
        /// Loaded once, when the type is first used. The outer key is the UI language and the inner
        /// key is the language code being named.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, string>> LocaleDictionary = InitialiseDictionary();

        public LocaleNotFoundException( string language )
            : base( string.Format( StringTranslator.T( "{0} is not installed.", "Grid Explorer", null, null ), GetLanguageDisplayName( language ) ) )
        {
        }

        public static string GetLanguageDisplayName( string languageCode )
        {
            // A blank code yields an empty name and never reaches the CultureInfo constructor.
            if( string.IsNullOrWhiteSpace( languageCode ) )
                return string.Empty;

            var uiLanguageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            IDictionary<string, string> localDictionary;
            string displayName;
            if( LocaleDictionary.TryGetValue( uiLanguageCode, out localDictionary )
                && localDictionary.TryGetValue( languageCode, out displayName ) )
            {
                return displayName;
            }

            // Used when the table lacks the UI language or the code. A code that .NET does not
            // recognise is returned unchanged.
            try
            {
                return new CultureInfo( languageCode ).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                return languageCode;
            }
        }

        public static CultureInfo GetSafeCultureInfo( string languageCode )
        {
            try
            {
                return new CultureInfo( languageCode );
            }
            catch (CultureNotFoundException)
            {
                Logger.Instance.Warn( "Invalid language code: " + languageCode );
                // Falling back to the invariant culture lets callers continue with culture-neutral
                // formatting instead of handling the exception.
                return CultureInfo.InvariantCulture;
            }
        }

        private static IDictionary<string, IDictionary<string, string>> InitialiseDictionary()
        {
            using( Stream stream = typeof( LocaleNotFoundException ).GetTypeInfo().Assembly.GetManifestResourceStream( "SyreVan.Grids.Grid3.Resources.localisations.json" ) )
            using( var reader = new StreamReader( stream ) )
            using( var jsonReader = new JsonTextReader( reader ) )
            {
                return new JsonSerializer()
                    .Deserialize< Dictionary<string, IDictionary<string, string>> >( jsonReader );
            }
        }
    }
}
