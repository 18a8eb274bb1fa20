/*
 * Defines the single "rest all" toggle command, which rests every access device type except
 * joystick. RestCommandDefinition supplies the on/off labels, the Windows-only browser visibility
 * and the rule against closing itself. This class adds its ID, category, translated texts, device
 * list and symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class RestAllCommandDefinition : RestCommandDefinition
    {
        private static RestAllCommandDefinition _instance;

        /// <summary>
        /// Creates the one instance on first read and returns that same object afterwards; the
        /// private constructor makes this the only way to get one.
        /// </summary>
        public static RestAllCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RestAllCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.RestAll"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Access; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Rest", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Disable all access methods for all cells but this one.", "Settings"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour while resting.", "Settings"); }
        }

        public override AccessDeviceType[] AccessDeviceTypes
        {
            get
            {
                // Rebuilt on each read from every AccessDeviceType value minus Joystick, so enum
                // members added later are included with no change here. Except also drops repeated
                // values, so each device type appears once.
                return Enum.GetValues(typeof (AccessDeviceType)).OfType<AccessDeviceType>().Except(new[]
                {
                    AccessDeviceType.Joystick
                }).ToArray();
            }
        }

        /// <summary>
        /// Ignores the language and yields only the rest symbol.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest.wmf";
        }

        private RestAllCommandDefinition()
        {
        }
    }
}
