/*
 * Holds an optional struct value for one TemporarySetting; the base constructor registers the
 * instance in the shared TemporarySettings list. Reset clears the value to null.
 */
namespace SyreVan.Grids.Input
{
    using System.Linq;
    using SyreVan.Grids.Storage.PlugIns.Access;

    public class TemporarySetting<T> : TemporarySettingWatcher
        where T : struct
    {
        public T? Value { get; private set; }

        /// <summary>
        /// Create new temporary setting
        /// </summary>
        /// <param name="settings">List to add setting to</param>
        /// <param name="setting">Setting this watcher is for</param>
        public TemporarySetting(TemporarySettings settings, TemporarySetting setting)
            : base(settings, setting)
        {
            // The base constructor has already added this instance, so an earlier entry for the
            // same setting is found first. If there is none, the search finds this instance, whose
            // Value is still null. The as cast yields null for an entry of another type.
            var existingValue = settings.FirstOrDefault(s => s.Setting == setting) as TemporarySetting<T>;
            if (existingValue != null)
            {
                Value = existingValue.Value;
            }
        }

        public override void Reset()
        {
            Value = null;
        }

        public void SetValue(T? value)
        {
            Value = value;
        }
    }
}
