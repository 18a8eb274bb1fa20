/*
 * Abstract base for the rest toggle commands. Each subclass names the device types it rests, while
 * the shared on/off option labels, the rule that the command does not close itself, and the
 * browser visibility come from here.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public abstract class RestCommandDefinition : ToggleCommandDefinition
    {
        public abstract Grid3.ComputerSettings.AccessDeviceType[] AccessDeviceTypes { get; }

        public override bool PreventSelfClosing
        {
            get { return true; }
        }

        public override string OnOptionText
        {
            get
            {
                return StringTranslator.T("Rest on", "Settings");
            }
        }

        public override string OffOptionText
        {
            get
            {
                return StringTranslator.T("Rest off", "Settings");
            }
        }

        public override bool IsDisplayedInBrowser
        {
            // Read afresh each time, so the command appears in the browser only while the platform
            // is Windows.
            get { return PlatformUtility.PlatformType == PlatformType.Windows; }
        }

        protected RestCommandDefinition()
        {
        }
    }
}
