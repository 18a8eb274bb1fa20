/*
 * Abstract root of all access methods. Subclasses fix the device and method type and may add
 * switch-to-action links, which the base method here leaves empty.
 */
using System.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public abstract class UserAccessMethod : SettingsWithDefaults
    {
        public bool IsEnabled { get; set; }

        [DefaultValue(false)]
        public bool PlaySoundWhenCellSelected { get; set; }

        public abstract AccessDeviceType DeviceType { get; }

        public abstract UserAccessMethodType Type { get; }

        [DefaultValue("#E14938FF")]
        public virtual Color ComputerControlPointerColour { get; set; }

        public virtual void PopulateSwitchActionLinks(SwitchActionDictionary links, bool isLongHold)
        {
        }

        /// <summary>
        /// Sets A on the object returned by Clone rather than writing to the color argument.
        /// </summary>
        protected static Color ModifyAlphaValue(Color color, byte alpha)
        {
            var newColor = color.Clone();
            newColor.A = alpha;
            return newColor;
        }
    }
}
