/*
 * Defines the single toggle command that rests the mouse pointer alone, listed under the pointer
 * access category. Labels, browser visibility and the rule against closing itself are inherited
 * from RestCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class RestPointerCommandDefinition : RestCommandDefinition
    {
        private static RestPointerCommandDefinition _instance;

        /// <summary>
        /// The first read creates the instance and later reads return it; the private constructor
        /// keeps this the sole source.
        /// </summary>
        public static RestPointerCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RestPointerCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.RestPointer"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessPointer; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Rest pointer", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Disable pointer access for all cells but this one.", "Settings"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour while resting pointer.", "Settings"); }
        }

        /// <summary>
        /// Only MousePointer is listed, unlike the rest-all command, which covers every type but
        /// joystick. The array is new on each read.
        /// </summary>
        public override AccessDeviceType[] AccessDeviceTypes
        {
            get
            {
                return new [] { AccessDeviceType.MousePointer };
            }
        }

        /// <summary>
        /// Yields one symbol, the same for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest_pointer.wmf";
        }

        private RestPointerCommandDefinition()
        {
        }
    }
}
