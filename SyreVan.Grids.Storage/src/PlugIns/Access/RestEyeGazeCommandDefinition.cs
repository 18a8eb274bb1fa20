/*
 * Defines the single toggle command that rests eye gaze alone, filed under the eye gaze access
 * category. The base RestCommandDefinition provides the option labels, the browser visibility and
 * the rule against closing itself.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class RestEyeGazeCommandDefinition : RestCommandDefinition
    {
        private static RestEyeGazeCommandDefinition _instance;

        /// <summary>
        /// Lazily builds the one instance on first access; the constructor is private, so callers
        /// always go through here.
        /// </summary>
        public static RestEyeGazeCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RestEyeGazeCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.RestEyeGaze"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessEyeGaze; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Rest eye gaze", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Disable eye gaze access for all cells but this one.", "Settings"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour while resting eye gaze.", "Settings"); }
        }

        /// <summary>
        /// Returns a fresh one-element array on each read, so a caller that changes it cannot alter
        /// what the next caller gets.
        /// </summary>
        public override AccessDeviceType[] AccessDeviceTypes
        {
            get
            {
                return new [] { AccessDeviceType.EyeGaze };
            }
        }

        /// <summary>
        /// Ignores the language and yields only the eye gaze rest symbol; sealed, so it cannot be
        /// overridden further.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest_eyegaze.wmf";
        }

        private RestEyeGazeCommandDefinition()
        {
        }
    }
}
